// Stand-in for the ad network SDK's rewarded video: fetched only by Fetch(), used up by Show().
using System;

namespace Heyzap
{
    public static class HZIncentivizedAd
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
            Console.WriteLine("HZIncentivizedAd: showing rewarded video");
            Tell("show");
            Tell("incentivized_result_complete");
            Tell("hide");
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
