using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Menu scene controller; it shows one panel at a time and stores the chosen car, map and settings
/// in PlayerPrefs for the Game scene.
/// </summary>
public class MenuManager : MonoBehaviour
{



    /// <summary>
    /// Main menu panel
    /// </summary>
    public MainPanel mainPanel;

    /// <summary>
    /// Main menu panel
    /// </summary>
    [System.Serializable]
    public class MainPanel
    {
        /// <summary>
		/// Main menu panel prefab
		/// </summary>
        public GameObject mainPanelprefab;
    }

    /// <summary>
    /// The exit panel
    /// </summary>
    public GameObject exitPanel;


    /// <summary>
    /// The settings panel
    /// </summary>
    public SettingsPanel settingsPanel;


    /// <summary>
    /// The settings panel
    /// </summary>
    [System.Serializable]
    public class SettingsPanel
    {
        /// <summary>
		/// Settings panel prefab
		/// </summary>
        public GameObject settingPanelPrefab;
        /// <summary>
		/// Sound toggle
		/// </summary>
        public Toggle soundToggle;
        /// <summary>
		/// Music toggle
		/// </summary>
        public Toggle musicToggle;
        /// <summary>
		/// Quality text
		/// </summary>
        public Text qualityText;
        /// <summary>
		/// Quality slider
		/// </summary>
        public Slider qualitySlider;
        /// <summary>
		/// Quality toggles
		/// </summary>
        public Toggle[] qualityToggles;
        /// <summary>
		/// Difficulty text
		/// </summary>
        public Text diffText;
        /// <summary>
		/// Difficulty slider
		/// </summary>
        public Slider diffSlider;
        /// <summary>
		/// Difficulty toggles
		/// </summary>
        public Toggle[] diffToggles;
        /// <summary>
		/// Control toggle
		/// </summary>
        public Toggle control1;
        /// <summary>
		/// Control toggle
		/// </summary>
        public Toggle control2;
        /// <summary>
		/// Auto gas toggle
		/// </summary>
        public Toggle autoGas;
    }

    /// <summary>
    /// The results panel
    /// </summary>
    public ResultsPanel resultsPanel;

    /// <summary>
    /// The results panel
    /// </summary>
    [System.Serializable]
    public class ResultsPanel
    {
        /// <summary>
		/// Results panel prefab
		/// </summary>
        public GameObject resultsPanelprefab;
    }

    /// <summary>
    /// The select car panel
    /// </summary>
    public SelectCarPanel selectCarPanel;

    /// <summary>
    /// The select car panel
    /// </summary>
    [System.Serializable]
    public class SelectCarPanel
    {
        /// <summary>
		/// Car select panel prefab
		/// </summary>
        public GameObject selectCarPanelprefab;
        /// <summary>
		/// First car prefab
		/// </summary>
        public GameObject car1;
        /// <summary>
		/// First car lock prefab
		/// </summary>
        public GameObject car1Lock;
        /// <summary>
		/// first car lock text
		/// </summary>
        public Text car1LockText;
        /// <summary>
		/// Second car prefab
		/// </summary>
        public GameObject car2;
        /// <summary>
		/// Second car lock prefab
		/// </summary>
        public GameObject car2Lock;
        /// <summary>
		/// Second car lock text
		/// </summary>
        public Text car2LockText;
        /// <summary>
		/// Third car prefab
		/// </summary>
        public GameObject car3;
        /// <summary>
		/// Third car lock prefab
		/// </summary>
        public GameObject car3Lock;
        /// <summary>
		/// Third car lock text
		/// </summary>
        public Text car3LockText;
    }

    /// <summary>
    /// The select map panel
    /// </summary>
    public SelectMapPanel selectMapPanel;

    /// <summary>
    /// The select map panel
    /// </summary>
    [System.Serializable]
    public class SelectMapPanel
    {
        /// <summary>
		/// Map select panel prefab
		/// </summary>
        public GameObject selectMapPanelprefab;
        public GameObject map1;
        /// <summary>
		/// Map1 lock prefab
		/// </summary>
        public GameObject map1Lock;
        /// <summary>
		/// Map1 lock text
		/// </summary>
        public Text map1LockText;

    }

    /// <summary>
    /// The loading panel
    /// </summary>
    public GameObject loadingPanel;

    /// <summary>
    /// The prev status.
    /// </summary>
    int prevStatus;
    /// <summary>
    /// The distance.
    /// </summary>
    private int distance;
    /// <summary>
    /// Lock1 car value
    /// </summary>
    private int lock1Car = 10000;
    /// <summary>
    /// Lock2 car value
    /// </summary>
    private int lock2Car = 20000;
    /// <summary>
    /// Lock3 car value
    /// </summary>
    private int lock3Car = 30000;
    /// <summary>
    /// The lock1 map value
    /// </summary>
    private int lock1Map = 50000;

    // Use this for initialization
    void Start()
    {
        AudioListener.volume = 1; 
        Time.timeScale = 1;

        ChangeStatus(0);

		// A missing key is created as 0 so later reads find it set.
		if (!PlayerPrefs.HasKey ("Distance")) {
			PlayerPrefs.SetInt ("Distance", 0);
			distance = 0;
		}
		else
		distance = PlayerPrefs.GetInt("Distance", 0);

    }

    // Update is called once per frame
    void Update()
    {


        // The back key on the main menu opens the exit panel; on any other panel it returns to the
        // main menu.
        if (mainPanel.mainPanelprefab.activeSelf && Input.GetKeyDown(KeyCode.Escape))
        {
            exitPanel.SetActive(true);
        }

        if (mainPanel.mainPanelprefab.activeSelf == false && Input.GetKeyDown(KeyCode.Escape))
        {
            settingsPanel.settingPanelPrefab.SetActive(false);
            selectCarPanel.selectCarPanelprefab.SetActive(false);
            selectMapPanel.selectMapPanelprefab.SetActive(false);
            loadingPanel.SetActive(false);
            exitPanel.SetActive(false);
            mainPanel.mainPanelprefab.SetActive(true);
        }

    }

    /// <summary>
    /// Function works when exit button or back key clicked
    /// </summary>
    public void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Function works when reset button clicked
    /// </summary>
    public void ResetGame()
    {
        // This deletes every stored key, including distance, choices and rate dialog state, then
        // reloads scene 0.
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// To the select car.
    /// </summary>
    void ToSelectCar()
    {
        // A car unlocks when the saved distance reaches its threshold; for example 12500 shows
        // car1 as "Open" and car2 as "12500 /  20000".
        if (distance < lock1Car)
        {
            selectCarPanel.car1Lock.SetActive(true);

            selectCarPanel.car1LockText.text = distance.ToString() + " /  " + lock1Car.ToString();
            selectCarPanel.car1.gameObject.GetComponent<Button>().interactable = false;

        }
        else
        {
            selectCarPanel.car1Lock.SetActive(false);
            selectCarPanel.car1LockText.text = "Open";
            selectCarPanel.car1.gameObject.GetComponent<Button>().interactable = true;
        }

        if (distance < lock2Car)
        {
            selectCarPanel.car2Lock.SetActive(true);
            selectCarPanel.car2LockText.text = distance.ToString() + " /  " + lock2Car.ToString();
            selectCarPanel.car2.gameObject.GetComponent<Button>().interactable = false;

        }
        else
        {
            selectCarPanel.car2Lock.SetActive(false);
            selectCarPanel.car2LockText.text = "Open";
            selectCarPanel.car2.gameObject.GetComponent<Button>().interactable = true;
        }

        if (distance < lock3Car)
        {
            selectCarPanel.car3Lock.SetActive(true);
            selectCarPanel.car3LockText.text = distance.ToString() + " /  " + lock3Car.ToString();
            selectCarPanel.car3.gameObject.GetComponent<Button>().interactable = false;

        }
        else
        {
            selectCarPanel.car3Lock.SetActive(false);
            selectCarPanel.car3LockText.text = "Open";
            selectCarPanel.car3.gameObject.GetComponent<Button>().interactable = true;
        }

    }

    /// <summary>
    /// To the map select.
    /// </summary>
    void ToMapSelect()
    {
        // The map1 lock works the same way as the car locks, with a 50000 threshold.
        if (distance < lock1Map)
        {
            selectMapPanel.map1Lock.SetActive(true);
            selectMapPanel.map1LockText.text = distance.ToString() + " / " + lock1Map.ToString();
            selectMapPanel.map1.gameObject.GetComponent<Button>().interactable = false;
        }else
        {
            selectMapPanel.map1Lock.SetActive(false);
            selectMapPanel.map1LockText.text = "Open";
            selectMapPanel.map1.gameObject.GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// Select car
    /// </summary>
    /// <param name="num">car numbers</param>
    public void SelectCar(int num)
    {
        switch (num)
        {
            case 0:
                PlayerPrefs.SetInt("Car", 0);
                Debug.Log("Car : 0 Selected");
                break;
            case 1:
                PlayerPrefs.SetInt("Car", 1);
                Debug.Log("Car : 1 Selected");
                break;
            case 2:
                PlayerPrefs.SetInt("Car", 2);
                Debug.Log("Car : 2 Selected");
                break;
            case 3:
                PlayerPrefs.SetInt("Car", 3);
                Debug.Log("Car : 3 Selected");
                break;
            default:
                break;
        }

        // After a car is picked the map panel opens next; the car choice is stored whatever the
        // number.
        ChangeStatus(3);

    }

    /// <summary>
    /// /Select map
    /// </summary>
    /// <param name="num">Map numbers</param>
    public void SelectMap(int num)
    {
        switch (num)
        {
            case 0:
                PlayerPrefs.SetInt("Map", 0);
                Debug.Log("Map : 0 Selected");
                break;
            case 1:
                PlayerPrefs.SetInt("Map", 1);
                Debug.Log("Map : 1 Selected");
                break;
            default:
                break;
        }
        
        // The loading panel is shown before the scene load starts so it stays visible during
        // loading.
        ChangeStatus(4);
        Ads.GetInstance().ShowInterstitialFirst();
        SceneManager.LoadScene("Game");


    }

    /// <summary>
    /// Change current menu
    /// </summary>
    /// <param name="num">Menu numbers</param>
    public void ChangeStatus(int num)
    {

        switch (num)
        {
            //Main menu
            case 0:

                // Only the first three menus record prevStatus; map select and loading do not.
                prevStatus = num;

                mainPanel.mainPanelprefab.SetActive(true);
                settingsPanel.settingPanelPrefab.SetActive(false);
                selectCarPanel.selectCarPanelprefab.SetActive(false);
                selectMapPanel.selectMapPanelprefab.SetActive(false);
                loadingPanel.SetActive(false);

                break;

            //Settings menu
            case 1:

                prevStatus = num;

                mainPanel.mainPanelprefab.SetActive(false);
                settingsPanel.settingPanelPrefab.SetActive(true);
                selectCarPanel.selectCarPanelprefab.SetActive(false);
                selectMapPanel.selectMapPanelprefab.SetActive(false);
                loadingPanel.SetActive(false);

                SettingWarmUp();

                break;

            //Car select menu
            case 2:

                prevStatus = num;

                mainPanel.mainPanelprefab.SetActive(false);
                settingsPanel.settingPanelPrefab.SetActive(false);
                selectCarPanel.selectCarPanelprefab.SetActive(true);
                selectMapPanel.selectMapPanelprefab.SetActive(false);
                loadingPanel.SetActive(false);
         
                ToSelectCar();

                break;

            //Map select menu
            case 3:

                mainPanel.mainPanelprefab.SetActive(false);
                settingsPanel.settingPanelPrefab.SetActive(false);
                selectCarPanel.selectCarPanelprefab.SetActive(false);
                selectMapPanel.selectMapPanelprefab.SetActive(true);
                loadingPanel.SetActive(false);

                ToMapSelect();

                break;
            //Open level
            case 4:

                mainPanel.mainPanelprefab.SetActive(false);
                settingsPanel.settingPanelPrefab.SetActive(false);
                selectCarPanel.selectCarPanelprefab.SetActive(false);
                selectMapPanel.selectMapPanelprefab.SetActive(false);
                loadingPanel.SetActive(true);

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Set warm up values for settings
    /// </summary>
    private void SettingWarmUp()
    {
       

        // Stored quality is 1 to 4 while the toggle index and Unity quality level are 0 to 3; for
        // example a stored 3 picks toggle 2 and level 2.
        if (PlayerPrefs.GetInt("Quality", 1) == 1)
        {
            // Calling QualityToggle here also calls QualitySettings.SetQualityLevel again each
            // time the settings panel opens.
            QualityToggle(0);
        }
        else if (PlayerPrefs.GetInt("Quality", 1) == 2)
        {
            QualityToggle(1);
        }
        else if (PlayerPrefs.GetInt("Quality", 1) == 3)
        {
            QualityToggle(2);
        }
        else if (PlayerPrefs.GetInt("Quality", 1) == 4)
        {
            QualityToggle(3);
        }

        // Any stored value other than 1 is shown as the second control.
        if (PlayerPrefs.GetInt("Control", 1) == 1)
        {
            settingsPanel.control1.isOn = true;
            settingsPanel.control2.isOn = false;
        }
        else
        {
            settingsPanel.control1.isOn = false;
            settingsPanel.control2.isOn = true;
        }

        if (PlayerPrefs.GetInt("AutoGas", 0) == 0)
        {
            settingsPanel.autoGas.isOn = false;
        }
        else
        {
            settingsPanel.autoGas.isOn = true;
        }

    }

    /// <summary>
    /// Select quality
    /// </summary>
    /// <param name="num">Quality numbers</param>
    public void QualityToggle(int num)

    {
        switch (num)
        {
            case 0:
                settingsPanel.qualityToggles[0].isOn = true;
                settingsPanel.qualityToggles[1].isOn = false;
                settingsPanel.qualityToggles[2].isOn = false;
                settingsPanel.qualityToggles[3].isOn = false;
                PlayerPrefs.SetInt("Quality", 1);
                QualitySettings.SetQualityLevel(0);
                Debug.Log("Quality : 0");
                break;

            case 1:
                settingsPanel.qualityToggles[0].isOn = false;
                settingsPanel.qualityToggles[1].isOn = true;
                settingsPanel.qualityToggles[2].isOn = false;
                settingsPanel.qualityToggles[3].isOn = false;
                PlayerPrefs.SetInt("Quality", 2);
                QualitySettings.SetQualityLevel(1);
                Debug.Log("Quality : 1");
                break;

            case 2:
                settingsPanel.qualityToggles[0].isOn = false;
                settingsPanel.qualityToggles[1].isOn = false;
                settingsPanel.qualityToggles[2].isOn = true;
                settingsPanel.qualityToggles[3].isOn = false;
                PlayerPrefs.SetInt("Quality", 3);
                QualitySettings.SetQualityLevel(2);
                Debug.Log("Quality : 2");
                break;

            case 3:
                settingsPanel.qualityToggles[0].isOn = false;
                settingsPanel.qualityToggles[1].isOn = false;
                settingsPanel.qualityToggles[2].isOn = false;
                settingsPanel.qualityToggles[3].isOn = true;
                PlayerPrefs.SetInt("Quality", 4);
                QualitySettings.SetQualityLevel(3);
                Debug.Log("Quality : 3");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Select control1
    /// </summary>
    public void SelectControl1()
    {
        settingsPanel.control1.isOn = true;
        settingsPanel.control2.isOn = false;
        PlayerPrefs.SetInt("Control", 1);
        Debug.Log("Control : 1");
    }

    /// <summary>
    /// Select control2
    /// </summary>
    public void SelectControl2()
    {
        settingsPanel.control1.isOn = false;
        settingsPanel.control2.isOn = true;
        PlayerPrefs.SetInt("Control", 2);
        Debug.Log("Control : 2");
    }

    /// <summary>
    /// Auto gas
    /// </summary>
    /// <param name="toggle">If set to <c>true</c> toggle.</param>
    public void AutoGas(bool toggle)
    {
        if (toggle)
        {
            PlayerPrefs.SetInt("AutoGas", 1);
            Debug.Log("AutoGas : On");
        }
        else
        {
            PlayerPrefs.SetInt("AutoGas", 0);
            Debug.Log("AutoGas : Off");
        }
    }

}
