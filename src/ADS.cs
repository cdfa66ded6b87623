/*
 * Wraps the Heyzap SDK for the game. It starts the SDK, shows a bottom banner and keeps the
 * rewarded ad loaded. A time gate, checkTime, limits interstitials: checkT closes the gate and
 * schedules checkTimeActivate to reopen it, and showAd shows an ad only while the gate is open. A
 * finished rewarded ad reaches onIncentivizedAdSuccess through the display listener. That method
 * reopens the gate, runs and clears the one-shot adSuccess callback, and fetches the next rewarded
 * ad.
 */
using UnityEngine;
using System;

public class ADS : MonoBehaviour
{
	[HideInInspector]
	public static ADS instance;

    int delayAfterRewarded = 0;

    [HideInInspector]
    public bool showAds = true;

	void Awake(){
		instance = this;
	}

    int startDelay = 60;

    int delayForNext = 60;

    public bool checkTime = false;

	void Start()
	{
        Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);        
        // The first interstitial can appear only startDelay, 60 seconds, after startup.
        checkT(startDelay);

        Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
        {
            // Only the completed state counts; every other reported state is ignored, so no reward
            // runs for it.
            if (adState == "incentivized_result_complete") onIncentivizedAdSuccess();
            return;
        };
        Heyzap.HZInterstitialAd.AdDisplayListener listener2 = delegate (string adState, string adTag)
        {

            return;
        };
        Heyzap.HZInterstitialAd.SetDisplayListener(listener2);
        Heyzap.HZIncentivizedAd.SetDisplayListener(listener);
        fetchIncentivizedAd();
        lastAdWatchDateTime = DateTime.MaxValue;
        showBanner();

    }

    /// <summary>
    /// Cancelling before scheduling keeps a single pending reopen, so a second call within the
    /// delay restarts the wait instead of stacking timers.
    /// </summary>
    public void checkT(int delayTime)
    {
        checkTime = false;
        CancelInvoke("checkTimeActivate");
        Invoke("checkTimeActivate", delayTime);
    }


    void checkTimeActivate()
    {
        checkTime = true;
    }

    void checkTimeActivateForIncentivized()
    {

    }


    /// <summary>
    /// One-shot reward action: ShowRewardedForRevive sets it, and onIncentivizedAdSuccess runs it
    /// once and sets it back to null.
    /// </summary>
    Action adSuccess = null;

    public void showAd()
    {
        // Shows at most one interstitial per window. Each showing closes the gate again for
        // delayForNext, 60 seconds.
        if (checkTime == true)
        {
            Heyzap.HZInterstitialAd.Show();
            checkT(delayForNext);
        }        
    }

    public void fetchIncentivizedAd()
    {
        // Requests a fetch only when no rewarded ad is loaded.
        if (Heyzap.HZIncentivizedAd.IsAvailable() == false)
        {
            Heyzap.HZIncentivizedAd.Fetch();
        }
    }

    public bool isIncentivizedAvailable()
    {
        return Heyzap.HZIncentivizedAd.IsAvailable();
    }

    public void showIncentivizedAd()
    {
        if (Heyzap.HZIncentivizedAd.IsAvailable())
        {
            Heyzap.HZIncentivizedAd.Show();
        }
    }

    public void onIncentivizedAdSuccess()
    {
        // delayAfterRewarded is 0, so a completed rewarded ad reopens the interstitial gate on
        // the next frame.
        checkT(delayAfterRewarded);

        if (adSuccess != null)
        {
            adSuccess.Invoke();
            // Clearing it means a later completion with no new request runs nothing.
            adSuccess = null;
        }

        // Loads the next rewarded ad so one can be ready for the following request.
        Heyzap.HZIncentivizedAd.Fetch();
    }

    public DateTime lastAdWatchDateTime = DateTime.MaxValue;

    public void ShowRewardedForRevive()
    {
        // Returns before setting the callback when nothing is loaded, so adSuccess keeps its
        // previous value.
        if (isIncentivizedAvailable() == false) return;
        adSuccess = () =>
        {
            // Replaces the DateTime.MaxValue set in Start with the time the rewarded ad finished.
            lastAdWatchDateTime = DateTime.Now;
        };
        showIncentivizedAd();
    }

    public void TestHeyzap()
    {
        Heyzap.HeyzapAds.ShowMediationTestSuite();
    }
    
	public void showBanner()
	{


        Heyzap.HZBannerShowOptions op = new Heyzap.HZBannerShowOptions
        {
            Position = "bottom"
        };


        Heyzap.HZBannerAd.ShowWithOptions(op);
    }

    static Heyzap.HZIncentivizedAd.AdDisplayListener r;

    static Heyzap.HZInterstitialAd.AdDisplayListener t;

}
