/*
 * Counts app sessions and finished runs in PlayerPrefs, the session count being raised by the
 * static constructor on first use.
 */
using UnityEngine;

public static class AnalyticsManager
{
    private const string SESSIONS_KEY = "num_sessions";
    private const string RUNS_KEY = "num_runs";

    // Runs on first use, once per app start: that counts the session.
    static AnalyticsManager()
    {
        PlayerPrefs.SetInt(SESSIONS_KEY, PlayerPrefs.GetInt(SESSIONS_KEY, 0) + 1);
    }

    public static int NumSessionsAllTime
    {
        get { return PlayerPrefs.GetInt(SESSIONS_KEY, 0); }
    }

    public static int NumRunsAllTime
    {
        get { return PlayerPrefs.GetInt(RUNS_KEY, 0); }
    }

    public static void LogGameOverEvent()
    {
        // The count is read back after the write, so the log shows the new run number, e.g. 4
        // becomes "run 5".
        PlayerPrefs.SetInt(RUNS_KEY, NumRunsAllTime + 1);
        Debug.Log("Game over, run " + NumRunsAllTime + ", session " + NumSessionsAllTime);
    }
}
