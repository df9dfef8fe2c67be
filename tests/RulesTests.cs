/*
 * Checks the game's shared parts apart from a run: event dispatch and how it ends with the scene,
 * encrypted int prefs and how tampering is caught, object pool handout, when an achievement counts
 * as new, and the Play Games capture-capabilities response wrapper. Tests that need the scene call
 * Load first. After a reload they call Record again or add listeners again, since listeners belong
 * to the scene.
 */
using System;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.Cwrapper;
using GooglePlayGames.Native.PInvoke;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RulesTests : GameTest
{
    [Fact]
    public void EventsReachTheListenersOfTheirTypeInOrderAndGoWithTheScene()
    {
        Load();
        var heard = new System.Collections.Generic.List<string>();
        // Two listeners of the same type are called in the order they were added, and the
        // NewLevelReached listener hears nothing from a loop event.
        EventManager.Instance.AddListener<GameEventType.CompletedLoopEvent>(e => heard.Add("first " + e.scoreMultiplier));
        EventManager.Instance.AddListener<GameEventType.CompletedLoopEvent>(e => heard.Add("second " + e.scoreMultiplier));
        EventManager.Instance.AddListener<GameEventType.NewLevelReached>(e => heard.Add("level"));

        EventManager.Instance.TriggerEvent(new GameEventType.CompletedLoopEvent(3));
        Assert.Equal(new[] { "first 3", "second 3" }, heard);

        // Listeners added before the reload no longer hear anything, while the listeners of the
        // rebuilt scene do.
        SceneManager.LoadScene(0);
        Engine.RunFrames(2);
        EventManager.Instance.TriggerEvent(new GameEventType.CompletedLoopEvent(4));
        Assert.Equal(2, heard.Count);
        // The scene's own listeners are there again: the multiplier text hears the loop.
        Assert.Equal("x4", Find<InnerCircleLogic>("InnerCircle").multiplierText.GetComponent<TMPro.TextMeshProUGUI>().text);
    }

    [Fact]
    public void EncryptedPrefsKeepTheirIntsHiddenAndReadATamperedOneAsTheDefault()
    {
        EncryptedPlayerPrefs.SetInt("score", 1234);
        EncryptedPlayerPrefs.SetInt("distance", 56);
        Assert.Equal(1234, EncryptedPlayerPrefs.GetInt("score", 0));
        Assert.Equal(56, EncryptedPlayerPrefs.GetInt("distance", 0));
        // The saved file does not contain the plain value.
        Assert.DoesNotContain("1234", System.IO.File.ReadAllText(PlayerPrefs.FilePath));

        // Each prefs line is a key and a value split by a tab, written in the order they were set:
        // score first, then distance.
        string[] lines = System.IO.File.ReadAllLines(PlayerPrefs.FilePath);
        string[] score = lines[0].Split('\t');
        string[] distance = lines[1].Split('\t');
        // The distance's value copied under the score's key, and a changed character.
        PlayerPrefs.SetString(score[0], distance[1]);
        // A valid value moved under another key reads as the default, 7, not 56, so each value is
        // bound to its key.
        Assert.Equal(7, EncryptedPlayerPrefs.GetInt("score", 7));
        PlayerPrefs.SetString(distance[0], "x" + distance[1].Substring(1));
        Assert.Equal(7, EncryptedPlayerPrefs.GetInt("distance", 7));
    }

    [Fact]
    public void APoolHandsOutFreeObjectsPlacedAndActiveUntilItRunsOut()
    {
        Load();
        // A pool of two copies of an existing scene object.
        var pool = new ObjectPool(PoolManager.extraPointCirclePool.objects[0], 2);
        GameObject a, b, c;
        Assert.True(pool.TryGetNextObject(new Vector3(1f, 2f, 0f), Quaternion.identity, out a, false));
        Assert.True(pool.TryGetNextObject(Vector3.zero, Quaternion.identity, out b, false));
        Assert.NotSame(a, b);
        Assert.True(a.activeSelf && b.activeSelf);
        Assert.Equal(2f, a.transform.position.y);
        // With both copies active, a third request fails; after one is freed, that same object is
        // handed out again.
        Assert.False(pool.TryGetNextObject(Vector3.zero, Quaternion.identity, out c, false));

        b.SetActive(false);
        Assert.True(pool.TryGetNextObject(Vector3.zero, Quaternion.identity, out c, false));
        Assert.Same(b, c);
        // Passing true gets an object even though both are active.
        Assert.True(pool.TryGetNextObject(Vector3.zero, Quaternion.identity, out c, true));
    }

    [Fact]
    public void AnAchievementIsNewOnlyTheFirstTimeAndOnlyForTheRunThatEarnedIt()
    {
        Load();
        // A distance of 60 earns both the 25 and the 50 achievement, which raises two events.
        SocialManager.CheckForDistanceAchievement(60);
        Assert.True(SocialManager.newAchievement);
        Assert.Equal(2, Events<GameEventType.NewAchievementEarned>().Count);
        Assert.Equal(new[] { "DISTANCE_25_ACHIEVEMENT_ID", "DISTANCE_50_ACHIEVEMENT_ID" }, Social.achievements.Keys.Where(k => k.StartsWith("DISTANCE")).OrderBy(k => k));

        SceneManager.LoadScene(0);
        Engine.RunFrame();
        Record();
        // After a reload, checking an achievement already earned sets no new flag and raises no
        // event.
        SocialManager.checkForAchievement("DISTANCE_25_ACHIEVEMENT_ID");
        Assert.False(SocialManager.newAchievement);
        Assert.Empty(Events<GameEventType.NewAchievementEarned>().Skip(2));
    }

    [Fact]
    public void PlayGamesReadsACaptureCapabilitiesResponseAndDisposesIt()
    {
        // A stale success still counts as success, and a zero pointer gives no response object.
        Assert.True(CommonTypesUtil.StatusIsSuccess(ResponseStatus.SuccessWithStale));
        Assert.False(CommonTypesUtil.StatusIsSuccess(ResponseStatus.Timeout));
        Assert.Null(GetCaptureCapabilitiesResponse.FromPointer(IntPtr.Zero));

        IntPtr handle = VideoManager.MakeCaptureCapabilitiesResponse(CommonErrorStatus.ResponseStatus.VALID, true, false);
        GetCaptureCapabilitiesResponse response = GetCaptureCapabilitiesResponse.FromPointer(handle);
        Assert.True(response.RequestSucceeded());
        Assert.Equal(CommonErrorStatus.ResponseStatus.VALID, response.GetStatus());
        Assert.True(response.GetData().IsCameraSupported());
        Assert.False(response.GetData().IsMicSupported());
        response.Dispose();
        // Dispose releases the native handle.
        Assert.False(VideoManager.IsLive(handle));

        IntPtr failed = VideoManager.MakeCaptureCapabilitiesResponse(CommonErrorStatus.ResponseStatus.ERROR_TIMEOUT, false, false);
        Assert.False(GetCaptureCapabilitiesResponse.FromPointer(failed).RequestSucceeded());
    }
}
