// Stand-in for the device rating plugin: the scores come from the DEVICE_RATING environment variable.
using System;
using System.Globalization;

namespace eageramoeba.DeviceRating
{
    public static class DeviceRating
    {
        public const float DefaultAverageScore = 3.0f;

        // Read on every use, so a test can change the variable between reads.
        public static float AverageScore
        {
            get
            {
                string text = Environment.GetEnvironmentVariable("DEVICE_RATING");
                float score;
                if (text != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out score))
                {
                    return score;
                }
                return DefaultAverageScore;
            }
        }

        public static float TotalScore
        {
            get { return AverageScore * 4.0f; }
        }
    }
}
