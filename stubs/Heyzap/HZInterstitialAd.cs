// Stand-in for the ad network SDK's interstitial: fetched when the SDK starts and again after each show.
using System;

namespace Heyzap
{
    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static AdDisplayListener listener;
        static bool available = false;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Fetch()
        {
            available = true;
            Tell("available");
        }

        public static bool IsAvailable()
        {
            return available;
        }

        public static void Show()
        {
            if (!available)
            {
                Tell("failed");
                return;
            }
            available = false;
            Console.WriteLine("HZInterstitialAd: showing interstitial");
            Tell("show");
            Tell("hide");
            if (HeyzapAds.IsStarted)
            {
                Fetch();
            }
        }

        public static void Reset()
        {
            listener = null;
            available = false;
        }

        static void Tell(string adState)
        {
            AdDisplayListener current = listener;
            if (current != null)
            {
                current(adState, "");
            }
        }
    }
}
