/*
 * Decides on each launch whether to show a rating panel, using two saved PlayerPrefs values:
 * "RateNumber" counts launches and "RateDialog" holds the last choice (0 none, 1 yes, 2 no, 3
 * later). Awake also saves the package and developer names under the keys that GameManager reads
 * for its share and store links. The three click handlers store the choice that the next Awake
 * checks.
 */
using UnityEngine;

public class RateDialog : MonoBehaviour
{
    
    public string packageName;
    public string developerName;
    
    public GameObject RatePanel;

    private void Awake()
    {
        // Read before the increment, so the first launch sees 0 and shows nothing, while the
        // second launch sees 1 and shows the panel if no choice is saved yet.
        int rateNumber = PlayerPrefs.GetInt("RateNumber", 0);

        RatePanel.SetActive(false);
        if ((PlayerPrefs.GetInt("RateNumber", 0) >= 1) && (PlayerPrefs.GetInt("RateDialog", 0) == 0))
            RatePanel.SetActive(true);

        rateNumber = rateNumber + 1;
        PlayerPrefs.SetInt("RateNumber", rateNumber);

        if (packageName != null)
        {
            PlayerPrefs.SetString("packagename",packageName);
        }
        else
        {
            // A null name is saved as a single space, so the key still exists for later reads.
            PlayerPrefs.SetString("packagename", " ");
        }

        if (developerName != null)
        {
            PlayerPrefs.SetString("developername", developerName);
        }
        else
        {
            PlayerPrefs.SetString("developername", " ");
        }

        // Checked after the increment. A saved 2 reopens the panel once the count reaches 10, and
        // a saved 3 once it reaches 4. Each reopening sets the count back to 1 and clears the
        // choice to 0.
        if (PlayerPrefs.GetInt("RateDialog", 0) == 1)
            RatePanel.SetActive(false);

        else if ((PlayerPrefs.GetInt("RateNumber", 0) >= 10) && (PlayerPrefs.GetInt("RateDialog", 0) != 1) && (PlayerPrefs.GetInt("RateDialog", 0) == 2))
        {
            RatePanel.SetActive(true);
            PlayerPrefs.SetInt("RateNumber", 1);
            PlayerPrefs.SetInt("RateDialog", 0);
        }
        else if ((PlayerPrefs.GetInt("RateNumber", 0) >= 4) && (PlayerPrefs.GetInt("RateDialog", 0) != 1) && (PlayerPrefs.GetInt("RateDialog", 0) == 3))
        {
            RatePanel.SetActive(true);
            PlayerPrefs.SetInt("RateNumber", 1);
            PlayerPrefs.SetInt("RateDialog", 0);
        }

    }

    public void ClickYes()
    {
        RateUs();
        RatePanel.SetActive(false);
        // A choice of 1 makes every later Awake hide the panel.
        PlayerPrefs.SetInt("RateDialog", 1);
    }

    public void ClickNo()
    {
        RatePanel.SetActive(false);
        PlayerPrefs.SetInt("RateDialog", 2);
    }

    public void ClickRemindMeLater()
    {
        RatePanel.SetActive(false);
        PlayerPrefs.SetInt("RateDialog", 3);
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
}
