using UnityEngine.Advertisements;

/// <summary>
/// Shows Unity Ads interstitials for the Menu and Game scenes.
/// </summary>
public class Ads
{
    /// <summary>
    /// The one instance
    /// </summary>
    private static Ads instance;

    /// <summary>
    /// Returns the one instance, made on first use
    /// </summary>
    public static Ads GetInstance()
    {
        if (instance == null)
        {
            instance = new Ads();
        }
        return instance;
    }

    /// <summary>
    /// Shows the interstitial video when one is ready
    /// </summary>
    public void ShowInterstitialFirst()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show("video", new ShowOptions());
        }
    }
}
