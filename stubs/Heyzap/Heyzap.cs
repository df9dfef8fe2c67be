// Stand-in for the ad network SDK: a fetched ad is available and shows at once. The rewarded video
// is fetched only by Fetch(); the interstitial when the SDK starts and again after each show.
using System;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        static bool started;

        public static void Start(string publisherId, int flags)
        {
            started = true;
            Console.WriteLine("HeyzapAds: started (publisher " + publisherId + ", flags " + flags + ")");
            HZInterstitialAd.Fetch();
        }

        public static void ShowMediationTestSuite()
        {
            Console.WriteLine("HeyzapAds: showing mediation test suite");
        }

        /// <summary>Back to an SDK that has not started, with no ads and no listeners.</summary>
        public static void Reset()
        {
            started = false;
            HZIncentivizedAd.unit = new AdUnit();
            HZInterstitialAd.unit = new AdUnit();
        }

        internal static bool IsStarted
        {
            get { return started; }
        }
    }

    // One ad unit: a fetched ad is available; showing it uses it up and tells the listener each state.
    class AdUnit
    {
        public Action<string> listener = state => { };
        public bool available;

        public void Fetch()
        {
            available = true;
            listener("available");
        }

        public bool Show(params string[] states)
        {
            if (!available)
            {
                listener("failed");
                return false;
            }
            available = false;
            Console.WriteLine("Heyzap: showing an ad");
            foreach (string state in states)
            {
                listener(state);
            }
            return true;
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        internal static AdUnit unit = new AdUnit();

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            unit.listener = state => displayListener(state, "");
        }

        public static void Fetch()
        {
            unit.Fetch();
        }

        public static bool IsAvailable()
        {
            return unit.available;
        }

        public static void Show()
        {
            unit.Show("show", "incentivized_result_complete", "hide");
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        internal static AdUnit unit = new AdUnit();

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            unit.listener = state => displayListener(state, "");
        }

        public static void Fetch()
        {
            unit.Fetch();
        }

        public static bool IsAvailable()
        {
            return unit.available;
        }

        public static void Show()
        {
            if (unit.Show("show", "hide") && HeyzapAds.IsStarted)
            {
                unit.Fetch();
            }
        }
    }
}
