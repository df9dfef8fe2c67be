/*
 * Reports scores and achievements through Unity's Social API, signing in first when needed.
 * Achievements are also recorded in PlayerPrefs, so each one is announced with
 * NewAchievementEarned and reported only the first time on a device.
 */
using System;
using UnityEngine;

public static class SocialManager
{
    private const string SCORE_LEADERBOARD_ID = "SCORE_LEADERBOARD_ID";
    private const string LEAP_LEADERBOARD_ID = "HIGHEST_LEAP_LEADERBOARD_ID";
    private static readonly int[] DISTANCE_ACHIEVEMENTS = { 25, 50, 75, 100 };

    /// <summary>
    /// The EventManager that was current when an achievement was last newly earned.
    /// </summary>
    private static EventManager achievementScene;

    /// <summary>
    /// True while the scene (run) in which an achievement was first unlocked lives. A reload
    /// destroys that scene's EventManager, which then compares equal to null.
    /// </summary>
    public static bool newAchievement
    {
        get { return achievementScene != null; }
    }

    private static void whenSignedIn(Action action)
    {
        if (Social.localUser.authenticated)
        {
            action();
            return;
        }

        // If sign-in fails, the action is dropped and not retried.
        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                action();
            }
        });
    }

    public static void reportScore(int score)
    {
        // Whether the report succeeded is ignored.
        whenSignedIn(() => Social.ReportScore(score, SCORE_LEADERBOARD_ID, success => { }));
    }

    public static void reportHighestLeap(int distance)
    {
        whenSignedIn(() => Social.ReportScore(distance, LEAP_LEADERBOARD_ID, success => { }));
    }

    public static void CheckForDistanceAchievement(int distance)
    {
        foreach (int threshold in DISTANCE_ACHIEVEMENTS)
        {
            // Every threshold reached is checked, not only the highest: a distance of 60 checks 25
            // and 50, and those already earned return early.
            if (distance >= threshold)
            {
                checkForAchievement("DISTANCE_" + threshold + "_ACHIEVEMENT_ID");
            }
        }
    }

    public static void checkForAchievement(string id)
    {
        string key = "achievement_" + id;
        if (PlayerPrefsExt.GetBool(key, false))
        {
            return;
        }

        // The flag is written before reporting, so later calls with this id return early.
        PlayerPrefsExt.SetBool(key, true);
        achievementScene = EventManager.Instance;
        EventManager.Instance.TriggerEvent(new GameEventType.NewAchievementEarned());
        whenSignedIn(() => Social.ReportProgress(id, 100.0, success => { }));
    }

    public static void showAchievements()
    {
        whenSignedIn(() => Social.ShowAchievementsUI());
    }

    public static void showLeaderboards()
    {
        whenSignedIn(() => Social.ShowLeaderboardUI());
    }

    public static void StopActivityIndicator()
    {
        Handheld.StopActivityIndicator();
    }
}
