/*
 * Runs the game headless for a set number of runs and logs what happens. Main loads the scene from
 * SceneBuilder.Build, then for each run lets 60 frames pass, taps play and hands over to Play.
 * Every frame goes through Frame, which re-registers the loggers from Listen whenever
 * EventManager.Instance changes. Play sets the touch from WantsToHold before each frame and
 * answers whichever dialog is up. The exit code is 0 only if Engine recorded no script exceptions.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;

/// <summary>
/// The start: does the engine's part and no more. It loads the scene, taps play in the main menu,
/// holds and releases a touch as a player would, presses the buttons that come up, and writes
/// what happens. Usage: example [runs] [--fresh] (--fresh starts from a new install).
/// </summary>
public static class Program
{
    static EventManager listening;
    /// <summary>
    /// Counts revive offers over all runs, so the answers alternate starting with the video: offer
    /// 0 video, offer 1 skull, offer 2 video.
    /// </summary>
    static int offers;

    public static int Main(string[] args)
    {
        // A missing or non-numeric first argument gives 4 runs, so "example --fresh" runs 4 times,
        // while "example 0" runs none.
        int runs = args.Length > 0 && int.TryParse(args[0], out int n) ? n : 4;
        if (Array.IndexOf(args, "--fresh") >= 0)
        {
            File.Delete(PlayerPrefs.FilePath);
        }
        Console.WriteLine("PlayerPrefs file: " + Path.GetFullPath(PlayerPrefs.FilePath));
        Engine.LoadScene(SceneBuilder.Build);
        for (int run = 1; run <= runs; run++)
        {
            Frames(60);
            Console.WriteLine("== run " + run + ": play tapped");
            GameObject.Find("MainMenu").GetComponent<MainMenuLogic>().PlayClicked();
            Play();
        }
        Console.WriteLine("== done: " + Engine.Exceptions.Count + " script errors");
        return Engine.Exceptions.Count == 0 ? 0 : 1;
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Frame();
        }
    }

    static void Frame()
    {
        Engine.RunFrame();
        // listening starts null, so the loggers are added on the first frame an instance exists
        // and again on any replacement instance; while Instance is null nothing is added.
        if (EventManager.Instance != listening)
        {
            listening = EventManager.Instance;
            Listen();
        }
    }

    // Plays until the run is over: the game-over menu is up (then restart), or the main menu is back.
    static void Play()
    {
        // At most 60 * 180 = 10800 frames per run; if no exit case comes up by then, Play returns
        // and the next run taps play regardless.
        for (int frame = 0; frame < 60 * 180; frame++)
        {
            Player player = GameObject.Find("Player").GetComponent<Player>();
            // Set before Frame so that frame reads it; there is no touch while dead or during the
            // run's first 61 frames (frame 0 to 60).
            Input.touchHeld = !player.playerDied && frame > 60 && WantsToHold(player);
            Frame();
            // Only one screen is answered per frame, in this order: revive dialog, granted-reward
            // dialog, game-over menu, main menu; each check relies on Find returning null while
            // that object is hidden.
            if (GameObject.Find("ReviveDialog") is GameObject revive)
            {
                bool video = offers++ % 2 == 0;
                Console.WriteLine("revive offered: the player chooses " + (video ? "the video" : "the skull"));
                if (video)
                {
                    revive.GetComponent<ReviveDialog>().VideoClicked();
                }
                else
                {
                    revive.GetComponent<ReviveDialog>().SkullClicked();
                }
            }
            else if (GameObject.Find("GrantedRewardDialog") is GameObject granted)
            {
                granted.GetComponent<GrantedRewardDialog>().OnComplete();
            }
            else if (GameObject.Find("GameOverMenu") is GameObject menu && menu.GetComponent<CanvasGroup>().alpha >= 1f)
            {
                GameOverMenuLogic logic = menu.GetComponent<GameOverMenuLogic>();
                string rows = "";
                foreach (GameObject row in new[] { logic.HighScoreStat, logic.HighLeapStat, logic.MultiplierStat, logic.AchievementStat })
                {
                    rows += row.activeSelf ? " [" + row.name + "]" : "";
                }
                Console.WriteLine("game-over menu: score " + logic.GameOverScore.text + ", best " + logic.GameOverHighestScore.text + rows);
                Console.WriteLine("restart tapped");
                logic.RestartClicked();
                Frame();
                return;
            }
            else if (GameObject.Find("MainMenu") != null)
            {
                Console.WriteLine("back in the main menu");
                return;
            }
        }
    }

    // As a player would: speed on toward the next white obstacle below and ahead, let go near it.
    static bool WantsToHold(Player player)
    {
        // 360 stands for no candidate and is above 10, so with no white obstacle inside the ring
        // the touch stays held.
        float nearest = 360f;
        foreach (GameObject o in PoolManager.obstaclePool.objects)
        {
            Vector3 pos = o.transform.position;
            if (o.activeSelf && !o.GetComponent<Obstacle>().isSuperBlack && pos.magnitude < player.playerDistance)
            {
                // Angle from +y toward +x minus the player's angle; adding 720 keeps it positive
                // before %, which keeps the sign of its left side. E.g. obstacle at 30°, player at
                // 350°: 30 - 350 + 720 = 400, and 400 % 360 = 40° ahead.
                float ahead = (Mathf.Atan2(pos.x, pos.y) * Mathf.Rad2Deg - player.playerAngle + 720f) % 360f;
                nearest = Mathf.Min(nearest, ahead);
            }
        }
        // Lets go within 10° of the nearest obstacle ahead: 40 keeps holding, 8 releases.
        return nearest > 10f;
    }

    /// <summary>
    /// describe returns null to skip a line; the time is padded to 6 characters with two decimals,
    /// e.g. "[  3.50s] level 2".
    /// </summary>
    static void On<T>(Func<T, string> describe) where T : GameEventType.GameEvent
    {
        EventManager.Instance.AddListener<T>(e =>
        {
            string line = describe(e);
            if (line != null)
            {
                Console.WriteLine(string.Format("[{0,6:F2}s] {1}", Time.time, line));
            }
        });
    }

    static Player Player()
    {
        return GameObject.Find("Player").GetComponent<Player>();
    }

    static void Listen()
    {
        On<GameEventType.GameStartedEvent>(e => "run started" + (GameManager.tutorialModeOn() ? " (tutorial)" : ""));
        On<GameEventType.ScoreIncreasedEvent>(e => "+" + e.points + (e.blackExplosion ? " black" : "") + (e.extraPoints ? " bonus" : "") + ", score " + Player().getScore());
        On<GameEventType.AddedComboEvent>(e => e.jumpCombo > 1 ? "combo: " + GameObject.Find("JumpComboText").GetComponent<TextMeshProUGUI>().text : null);
        On<GameEventType.CompletedLoopEvent>(e => "loop completed: multiplier x" + e.scoreMultiplier);
        On<GameEventType.NewLevelReached>(e => "level " + e.levelNumber);
        On<GameEventType.PowerupCollectedEvent>(e => "power-up: " + e.type);
        On<GameEventType.NewHighScoreReachedEvent>(e => "new best score");
        On<GameEventType.PlayerDiedEvent>(e => "player died: score " + Player().getScore() + (e.possibleRevival ? ", revival possible" : "") + (e.choseSkull ? ", chose the skull" : ""));
        On<GameEventType.VideoSuccess>(e => "rewarded video watched");
        On<GameEventType.EarnedExtraLife>(e => "extra life");
        On<GameEventType.AdShown>(e => (e.isRewardVideo ? "rewarded" : "interstitial") + " ad shown");
        On<GameEventType.NewAchievementEarned>(e => "achievement unlocked");
        On<GameEventType.ReviewDialogWillBeAttempted>(e => "review prompt");
        On<GameEventType.ScreenshotTaken>(e => "screenshot taken");
    }
}
