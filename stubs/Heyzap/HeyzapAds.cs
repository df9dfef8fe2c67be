// Stand-in for the ad network SDK's entry point: starting it fetches an interstitial at once.
using System;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        static bool started = false;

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

        public static void Reset()
        {
            started = false;
        }

        internal static bool IsStarted
        {
            get { return started; }
        }
    }
}
