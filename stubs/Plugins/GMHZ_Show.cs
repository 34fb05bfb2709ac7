// Stand-in for the ads service's GMHZ_Show, written from the game's calls only; not the service's
// code. No ad network here: an interstitial only prints, and a rewarded ad is always ready, "plays"
// at once and reports completion.
using System;
using UnityEngine;

public class GMHZ_Show
{
    private static GMHZ_Show _instance;

    public static GMHZ_Show Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GMHZ_Show();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Raised when a rewarded ad has been watched to the end.
    /// </summary>
    public static event Action IncentivizedComplited;

    /// <summary>
    /// A rewarded ad is ready to show.
    /// </summary>
    public static bool IncentivizedAvailable
    {
        get { return true; }
    }

    public void ShowNow()
    {
        Debug.Log("Ad: interstitial shown");
    }

    public void ShowIncentivized()
    {
        Debug.Log("Ad: rewarded ad shown");
        if (IncentivizedComplited != null)
        {
            IncentivizedComplited();
        }
    }
}
