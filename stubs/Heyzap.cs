// Stand-in for the Heyzap ad SDK: it shows no ads, and writes one line to standard output for each
// thing a player would see instead.
using System;

namespace Heyzap
{
    public static class HeyzapAds
    {
        // Starts the ad service afresh: no rewarded ad is loaded yet.
        public static void Start(string publisherId, int options)
        {
            HZIncentivizedAd.available = false;
            Console.WriteLine("ads: service started");
        }

        public static void ShowMediationTestSuite() => Console.WriteLine("ads: mediation test suite");
    }

    public class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener l) => listener = l;

        public static void Show()
        {
            Console.WriteLine("ads: interstitial");
            listener?.Invoke("show", "");
            listener?.Invoke("hide", "");
        }
    }

    public class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static AdDisplayListener listener;
        internal static bool available;

        public static void SetDisplayListener(AdDisplayListener l) => listener = l;
        public static void Fetch() => available = true;
        public static bool IsAvailable() => available;

        // Uses up the available ad and tells the listener it was watched to the end.
        public static void Show()
        {
            if (!available) return;
            available = false;
            Console.WriteLine("ads: rewarded ad");
            listener?.Invoke("show", "");
            listener?.Invoke("incentivized_result_complete", "");
            listener?.Invoke("hide", "");
        }
    }

    public class HZBannerShowOptions
    {
        public string Position;
    }

    public static class HZBannerAd
    {
        public static void ShowWithOptions(HZBannerShowOptions options) => Console.WriteLine("ads: banner at the " + options.Position);
    }
}
