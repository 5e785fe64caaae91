// Stand-in for the game's ad services (an interstitial and the StartApp ad), which can't be had
// here: it shows no ad and prints what it was asked to show.
using UnityEngine;

namespace UnityEngine.Advertisements
{
}

public class AdsManager
{
    public static readonly AdsManager Instance = new AdsManager();
    public bool isinterstitialclicked;
    /// <summary>False as on a phone with no interstitial to show: nothing opens, so nothing is clicked.</summary>
    public bool interstitialLoaded = true;

    public void ShowInterstitial()
    {
        if (!interstitialLoaded)
            return;
        Debug.Log("Ad: interstitial shown");
        // No ad stays open here, so it counts as closed at once and the level's loading goes on.
        isinterstitialclicked = true;
    }

    public void ShowStartApp()
    {
        Debug.Log("Ad: StartApp shown");
    }
}
