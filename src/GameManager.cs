using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using EVP;

/// <summary>
/// This class manages whole of the game
/// </summary>
public class GameManager : MonoBehaviour
{
    [Header("Panels")]

    /// <summary>
    /// Control Panel components
    /// </summary>
    public ControlPanel controlPanel;
    /// <summary>
    /// Control Panel components
    /// </summary>
    [System.Serializable]
    public class ControlPanel
    {
        /// <summary>
		/// The control panel prefab
		/// </summary>
        public GameObject controlPanelPrefab;
        /// <summary>
		/// Arrow control prefab
		/// </summary>
        public GameObject arrowControl;
        /// <summary>
		/// Arrow control autogas prefab
		/// </summary>
        public GameObject arrowControlAG;
        /// <summary>
		/// Tilt control prefab
		/// </summary>
        public GameObject tiltControl;
        /// <summary>
		/// Tilt control autogas prefab
		/// </summary>
        public GameObject tiltControlAG;
        /// <summary>
		/// Distance text
		/// </summary>
        public Text distanceText;
        /// <summary>
		/// Fuel slider
		/// </summary>
        public Slider fuelSlider;
        /// <summary>
		/// Count down text
		/// </summary>
        public Text countDownText;
        /// <summary>
		/// Move panel prefab
		/// </summary>
        public GameObject movePanel;
    }

    /// <summary>
    /// Pause panel components
    /// </summary>
    public PausePanel pausePanel;
    /// <summary>
    /// Pause panel components
    /// </summary>
    [System.Serializable]
    public class PausePanel
    {
        /// <summary>
		/// Pause panel prefab
		/// </summary>
        public GameObject pausePanelPrefab;
        /// <summary>
		/// Menu button
		/// </summary>
        public GameObject menuButton;
        /// <summary>
		/// Resume button
		/// </summary>
        public GameObject resumeButton;
    }

    /// <summary>
    /// Out of the fuel panel components
    /// </summary>
    public OutOfFuelPanel outOfFuelPanel;
    /// <summary>
    /// Out of the fuel panel components
    /// </summary>
    [System.Serializable]
    public class OutOfFuelPanel
    {
        /// <summary>
		/// Out of fuel panel prefab
		/// </summary>
        public GameObject outOfFuelPanelPrefab;
        /// <summary>
		/// Refuel button
		/// </summary>
        public GameObject refuelButton;
        /// <summary>
		/// Menu button
		/// </summary>
        public GameObject menuButton;
        /// <summary>
		/// Title text
		/// </summary>
        public Text titleText;
    }

    /// <summary>
    /// Successed Refuel panel components
    /// </summary>
    public SuccessedTankPanel tankPanel;
    /// <summary>
    /// Successed Refuel panel components
    /// </summary>
    [System.Serializable]
    public class SuccessedTankPanel
    {
        /// <summary>
		/// Successed Tank panel prefab
		/// </summary>
        public GameObject tankPanelPrefab;
        /// <summary>
		/// Title text
		/// </summary>
        public Text titleText;
    }

    /// <summary>
    /// The first map
    /// </summary>
    public FirstMap firstMap;
    /// <summary>
    /// The first map
    /// </summary>
    [System.Serializable]
    public class FirstMap
    {
        /// <summary>
		/// First map prefab
		/// </summary>
        public GameObject firstMapPrefab;
        /// <summary>
		/// Spawn points for cars
		/// </summary>
        public Transform[] spawnPoints;
    }

    /// <summary>
    /// The second map
    /// </summary>
    public SecondMap secondMap;
    /// <summary>
    /// The second map
    /// </summary>
    [System.Serializable]
    public class SecondMap
    {
        /// <summary>
		/// Second map prefab
		/// </summary>
        public GameObject secondMapPrefab;
        /// <summary>
		/// Spawn points for cars
		/// </summary>
        public Transform[] spawnPoints;
    }

    /// <summary>
    /// When directly to map open this panel
    /// </summary>
    public GameObject loadingPanel;

    /// <summary>
    //Maps
    /// </summary>
    public GameObject[] maps;

    [Header("Prefabs")]

    /// <summary>
    /// Player car prefabs
    /// </summary>
    public GameObject[] carPrefabs;

    /// <summary>
    // Spawns in map
    /// </summary>
    public GameObject[] mapSpawns;

    /// <summary>
    /// The tap to start panel prefab
    /// </summary>
    public GameObject tapToStartPanel;
    /// <summary>
    /// The other settings.
    /// </summary>
    public Animator otherSettings;
    /// <summary>
    /// The car settings.
    /// </summary>
    public Animator carSettings;
    /// <summary>
    /// The pause button.
    /// </summary>
    public GameObject pauseButton;
    /// <summary>
    /// The Anti-Lock Braking System (ABS)
    /// </summary>
    public GameObject ABSToggle;
    /// <summary>
    /// The canvas controller
    /// </summary>
    public CanvasController canvasController;

    /// <summary>
    /// Package name for the rate and share buttons
    /// </summary>
    private string packageName;
    /// <summary>
    /// Developer name for the more games button
    /// </summary>
    private string developerName;
    /// <summary>
    /// The vehicle controller
    /// </summary>
    VehicleController vehicleController;
    /// <summary>
    /// Vehicle camera controller
    /// </summary>
    VehicleCameraController cameraController;
    /// <summary>
    /// The vehicle damage
    /// </summary>
    VehicleDamage vehicleDamage;
    /// <summary>
    /// The pop up open
    /// </summary>
    bool popUpOpen;
    /// <summary>
    /// The fuel
    /// </summary>
    float timeToReFuel = 150;
    /// <summary>
    /// The can reset on object
    /// </summary>
    bool canReset = true;
    /// <summary>
    /// The player
    /// </summary>
    GameObject player;
    /// <summary>
    /// The last vector for calculate distance 
    /// </summary>
    Vector3 lastVector;
    /// <summary>
    /// The distance for calculate distance
    /// </summary>
    float distance;
    /// <summary>
    /// The map number for spawns 
    /// </summary>
    private int mapNumber;



    // Use this for initialization
    void Awake()
    {
        //All panels false for start
        loadingPanel.SetActive(false);
        pausePanel.pausePanelPrefab.SetActive(false);
        // The control panel starts active while the other popups start hidden; SelectControl then
        // picks which of its four child layouts is visible.
        controlPanel.controlPanelPrefab.SetActive(true);
        outOfFuelPanel.outOfFuelPanelPrefab.SetActive(false);
        tankPanel.tankPanelPrefab.SetActive(false);


        // This runs in Awake so the right control layout is set before Start pauses time and shows
        // the tap to start panel.
        SelectControl();

        // The map index is stored by MenuManager.SelectMap; any value other than 0 falls through
        // to the second map, so an unknown index still loads something.
        mapNumber = PlayerPrefs.GetInt("Map", 0);
        // Random.Range with ints excludes the upper bound, so this picks 0 to 3 and each map's
        // spawnPoints array needs at least four entries or the lookup below throws.
        int spawnPoint = Random.Range(0, 4);

        //if with first map
        if (mapNumber == 0)
        {
            firstMap.firstMapPrefab.SetActive(true);
            secondMap.secondMapPrefab.SetActive(false);
            // The car index comes from MenuManager.SelectCar and is used directly, so carPrefabs
            // must have an entry for every index the menu can store (0 to 3).
            Instantiate(carPrefabs[PlayerPrefs.GetInt("Car", 0)], firstMap.spawnPoints[spawnPoint].transform.position, firstMap.spawnPoints[spawnPoint].transform.rotation);
        }
        else
        {
            firstMap.firstMapPrefab.SetActive(false);
            secondMap.secondMapPrefab.SetActive(true);
            Instantiate(carPrefabs[PlayerPrefs.GetInt("Car", 0)], secondMap.spawnPoints[spawnPoint].transform.position, secondMap.spawnPoints[spawnPoint].transform.rotation);
        }
       


        // These values are written by RateDialog.Awake; the defaults here are only used if that
        // has not run yet on this device.
        packageName = PlayerPrefs.GetString("packagename", "com.example.app");
        developerName = PlayerPrefs.GetString("developername", "Sample Studio");


    }

    /// <summary>
    /// Select input controls
    /// </summary>
    private void SelectControl()
    {
        //Arrow control
        if (PlayerPrefs.GetInt("Control", 1) == 1)
        {
            // AutoGas 0 means off and any other value means on, matching what MenuManager.AutoGas
            // writes (0 or 1).
            if (PlayerPrefs.GetInt("AutoGas", 0) == 0)
            {
                controlPanel.arrowControl.SetActive(true);
                controlPanel.arrowControlAG.SetActive(false);
                controlPanel.tiltControl.SetActive(false);
                controlPanel.tiltControlAG.SetActive(false);
            }
            else
            {
                controlPanel.arrowControl.SetActive(false);
                controlPanel.arrowControlAG.SetActive(true);
                controlPanel.tiltControl.SetActive(false);
                controlPanel.tiltControlAG.SetActive(false);
            }
        }
        //Tilt control
        else if (PlayerPrefs.GetInt("Control", 1) == 2)
        {
            // A Control value other than 1 or 2 matches neither branch, leaving the four layouts
            // in whatever state the scene saved.
            if (PlayerPrefs.GetInt("AutoGas", 0) == 0)
            {
                controlPanel.arrowControl.SetActive(false);
                controlPanel.arrowControlAG.SetActive(false);
                controlPanel.tiltControl.SetActive(true);
                controlPanel.tiltControlAG.SetActive(false);
            }
            else
            {
                controlPanel.arrowControl.SetActive(false);
                controlPanel.arrowControlAG.SetActive(false);
                controlPanel.tiltControl.SetActive(false);
                controlPanel.tiltControlAG.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Start runs after every Awake, so the car instantiated in Awake already exists when it is
    /// looked up by the "Player" tag.
    /// </summary>
    void Start()
    {
        //Open tap to start panel
        tapToStartPanel.SetActive(true);
        // The game stays frozen at time scale 0 until Resume sets it back to 1 from the tap to
        // start panel.
        Time.timeScale = 0;

        // Open car settings panel
        CarSettings();
        // Each panel is toggled open now and toggled again after 2 seconds. Invoke runs on scaled
        // time, so with time scale at 0 the second toggle only fires once the game resumes.
        Invoke("CarSettings",2f);
        // Open other settings panel
        OtherSettings();
        Invoke("OtherSettings",2f);

        //Find player
        player = GameObject.FindGameObjectWithTag("Player");

        //Coount for distance
        distance = PlayerPrefs.GetInt("Distance", 0);

        //Set vehicle damage in player
        vehicleDamage = player.GetComponent<VehicleDamage>();

        //Find front pivot for camera
        Transform driverFrontPivot = player.transform.FindChild("DriverFrontPivot");
        //Camera follow
        Camera.main.GetComponent<VehicleCameraController>().target = player.transform;
        //Camera target is frontpivot
        Camera.main.GetComponent<VehicleCameraController>().targetFixedPosition = driverFrontPivot;
        // The camera must be tagged MainCamera; Camera.main returns null otherwise and every later
        // camera call fails.
        cameraController = Camera.main.GetComponent<VehicleCameraController>();
        //Start distance for count
        lastVector = player.transform.position;

        //Set player for vehicleController
        vehicleController = player.GetComponent<VehicleController>();

    }


    /// <summary>
    /// Update still runs while time scale is 0, but Time.deltaTime is then 0, so fuel does not
    /// drain while paused.
    /// </summary>
    void Update()
    {
        //Play on update
        CalculateDistance(player.transform.position);
        controlPanel.distanceText.text = distance.ToString("N0");


        //Minus from fuel
        timeToReFuel -= Time.deltaTime;

        // popUpOpen keeps the out of fuel panel from being reopened and distance from being saved
        // again every frame once fuel is 0.
        if (timeToReFuel <= 0 && popUpOpen == false)
        {
            //When fuel time is 0
            controlPanel.controlPanelPrefab.SetActive(false);
            outOfFuelPanel.outOfFuelPanelPrefab.SetActive(true);
            popUpOpen = true;
            // Distance is stored as a whole number, so the fractional part of the running float is
            // lost each time it is saved.
            PlayerPrefs.SetInt("Distance", (int)distance);

            //OpenPanel if there no fuel
            AudioListener.volume = 0; // Turning off sounds
            Time.timeScale = 0;
        }

        else
        {
            // The slider gets whole seconds, so a full tank of 150 needs a maximum of at least 150
            // to show full; after refuelling above that the slider stays full.
            controlPanel.fuelSlider.value = (int)timeToReFuel;
            // The countdown text shows only in the last 3 seconds, for example "2.4"; Refuel and
            // DoubleFuel clear it.
            if (timeToReFuel <= 3f)
            {
                controlPanel.countDownText.text = timeToReFuel.ToString("N1");
            }
        }
    }

    /// <summary>
    /// Caclulate distance with distance function
    /// </summary>
    /// <param name="current">Current.</param>
    public void CalculateDistance(Vector3 current)
    {
        // The distance adds up the straight line between positions on consecutive frames, so it
        // grows with any movement, including a reset by Repair.
        distance += Vector3.Distance(current, lastVector);
        lastVector = current;
    }

    /// <summary>
    /// Pause Game
    /// </summary>
    public void PauseGame()
    {
        // This closes the settings panels and freezes time and sound, the same as running out of
        // fuel.
        controlPanel.controlPanelPrefab.SetActive(false);
        pausePanel.pausePanelPrefab.SetActive(true);

        //When game pause close car and other menus
        if (otherSettings.GetBool("isOpen"))
        {
            otherSettings.SetBool("isOpen", false);
        }
        if (carSettings.GetBool("isOpen"))
        {
            // The car settings panel is closed with a trigger while the other panel uses the bool,
            // so the two animators need different parameters.
            carSettings.SetTrigger("toIdle");
        }
        AudioListener.volume = 0; 
        Time.timeScale = 0;

        //Set distance count
        PlayerPrefs.SetInt("Distance", (int)distance);
    }

    /// <summary>
    /// Resume game
    /// </summary>
    public void Resume()
    {
        // Resume is also used by the tap to start panel and the refuel panel, so it hides all
        // three before restoring time and sound.
        tapToStartPanel.SetActive(false);
        pausePanel.pausePanelPrefab.SetActive(false);
        controlPanel.controlPanelPrefab.SetActive(true);
        tankPanel.tankPanelPrefab.SetActive(false);

        AudioListener.volume = 1;
        Time.timeScale = 1;

        //Reset car and other settings button position
        canvasController.ResetToDefault();
    }

    /// <summary>
    /// Go menu
    /// </summary>
    public void BackToMenu()
    {
        loadingPanel.SetActive(true);
        // The interstitial is requested before the scene load starts.
        Ads.GetInstance().ShowInterstitialFirst();
        Application.LoadLevel("Menu");
    }

    /// <summary>
    /// Refuel car with watching video or not
    /// </summary>
    public void Refuel()
    {
        // Fuel is added to what is left, not set; at the out of fuel popup the time left is near
        // 0, so this gives about 150 seconds.
        timeToReFuel += 150;
        Ads.GetInstance().ShowInterstitialFirst();

        // Clearing popUpOpen lets Update show the popup again when this new fuel runs out.
        popUpOpen = false;

        //When car filled close car and other menus
        if (otherSettings.GetBool("isOpen"))
        {
            otherSettings.SetBool("isOpen", false);
        }
        if (carSettings.GetBool("isOpen"))
        {
            carSettings.SetTrigger("toIdle");
        }

        outOfFuelPanel.outOfFuelPanelPrefab.SetActive(false);
        // Time scale is still 0 here; the game only runs again once Resume is called from the tank
        // panel.
        tankPanel.tankPanelPrefab.SetActive(true);
        controlPanel.countDownText.text = string.Empty;
    }

    /// <summary>
    /// Refuel for double amount with video
    /// </summary>
    public void DoubleFuel()
    {
        // When no ad is ready the player still gets the normal 150 refuel instead of nothing.
        if (Advertisement.IsReady())
        {
            Advertisement.Show("rewardedVideo", new ShowOptions
            {
                resultCallback = result =>
                {
                    switch (result)
                    {
                        case ShowResult.Finished:
                            {
                                // A fully watched ad gives 250 seconds instead of the 150 that
                                // Refuel adds.
                                timeToReFuel += 250;

                                popUpOpen = false;

                                outOfFuelPanel.outOfFuelPanelPrefab.SetActive(false);
                                tankPanel.tankPanelPrefab.SetActive(true);
                                controlPanel.countDownText.text = string.Empty;

                                break;
                            }
                        // A skipped or failed ad falls back to Refuel, which adds 150 and also
                        // asks for an interstitial.
                        default:
                            {
                                Refuel();
                                break;
                            }
                    }
                }
            });
        }
        else
        {
            //If it is not loaded load refuel button
            Refuel();
        }
    }

    /// <summary>
    /// Share button
    /// </summary>
    public void Share()
    {
        MobileNative.ShareMessage("Download this FREE game: \nhttps://play.google.com/store/apps/details?id=" + packageName);
    }

    /// <summary>
    /// Other game button
    /// </summary>
    public void MoreGames()
    {
        Application.OpenURL("market://search?q=pub:" + developerName);
    }

    /// <summary>
    /// Rate app button
    /// </summary>
    public void RateUs()
    {
        Application.OpenURL("market://details?id=" + packageName);
    }

    /// <summary>
    /// Should car stability
    /// </summary>
    /// <param name="toggle">If set to <c>true</c> toggle.</param>
    public void ESP(bool toggle)
    {
        if (toggle)
        {
            vehicleController.espEnabled = true;
        }
        else
        {
            vehicleController.espEnabled = false;
        }
    }

    /// <summary>
    /// Should car ABS
    /// </summary>
    /// <param name="toggle">If set to <c>true</c> toggle.</param>
    public void ABS(bool toggle)
    {
        if (toggle)
        {
            vehicleController.absEnabled = true;
        }
        else
        {
            vehicleController.absEnabled = false;
        }
    }

    /// <summary>
    /// Should car Traction Control (TC)
    /// </summary>
    /// <param name="toggle">If set to <c>true</c> toggle.</param>
    public void TC(bool toggle)
    {
        if (toggle)
        {
            vehicleController.tcEnabled = true;
        }
        else
        {
            vehicleController.tcEnabled = false;
        }
    }

    /// <summary>
    /// Change camera position
    /// </summary>
    public void ChangeCamera()
    {
        // The camera controller reads this flag to switch views; the mode checked below may still
        // be the mode from before the switch.
        cameraController.changeCamera = true;

        
        
        if (cameraController.mode == VehicleCameraController.Mode.SmoothFollow)
        {
            controlPanel.movePanel.SetActive(true);
        }
        else
        {
            controlPanel.movePanel.SetActive(false);
        }
    }

    /// <summary>
    /// Other car settings open or close
    /// </summary>
    public void OtherSettings()
    {
        if (otherSettings.GetBool("isOpen"))
        {
            otherSettings.SetBool("isOpen", false);
        }
        else
        {
            otherSettings.SetBool("isOpen", true);
        }
    }

    /// <summary>
    /// Other car settings open or close
    /// </summary>
    public void CarSettings()
    {
        if (carSettings.GetBool("isOpen"))
        {
            carSettings.SetBool("isOpen", false);
        }
        else
        {
            carSettings.SetBool("isOpen", true);
        }
    }

    /// <summary>
    /// If the car falls down this function reset car onto the road
    /// </summary>
    public void Repair()
    {
        // canReset limits reset to once every 2 seconds so repeated taps cannot keep lifting the
        // car.
        if (canReset)
        {
            vehicleDamage.Repair();
            Vector3 playerRotation = player.transform.localEulerAngles;
            Vector3 playerVector = player.transform.position;

            // Only the yaw is kept, so a car lying on its side or roof is set upright facing the
            // same way.
            player.GetComponent<Rigidbody>().MoveRotation(Quaternion.Euler(0.0f, playerRotation.y, 0.0f));
            // The car is lifted 1.6 units above where it is now; it is not moved back to a spawn
            // point.
            player.GetComponent<Rigidbody>().MovePosition(playerVector + Vector3.up * 1.6f);
            player.GetComponent<Rigidbody>().velocity = Vector3.zero;
            player.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

            canReset = false;
            // Invoke uses scaled time, so while the game is paused the lock is not released.
            Invoke("ResetReset", 2f);
        }
    }

    /// <summary>
    /// Reset reset boolean
    /// </summary>
    void ResetReset()
    {
        canReset = true;
    }
}
