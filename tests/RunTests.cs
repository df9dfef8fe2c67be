/*
 * Plays runs through the start's scene and checks what each part of play does to the player, the
 * camera, the UI, sounds, saved prefs and recorded events. Hit, Survive, Collect and BlackAtPlayer
 * put things in the player's path so each test controls what happens. Survive keeps the player
 * alive by spawning a white obstacle under it while it falls, so tests can wait through long
 * effects. Get reads private fields through reflection to check state that has no public member.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>
/// One test a job of a run, played through the start's scene: starting, steering, bouncing and
/// scoring, black obstacles, death, power-ups, sound and music, levels, and feedback and decor.
/// </summary>
public class RunTests : GameTest
{
    static T Get<T>(object o, string field)
    {
        // Only non-public instance fields of the object's runtime type are searched; an unknown
        // name makes GetField return null, and the call then throws.
        return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }

    static TextMeshProUGUI MultiplierText
    {
        get { return Find<InnerCircleLogic>("InnerCircle").multiplierText.GetComponent<TextMeshProUGUI>(); }
    }

    /// <summary>Lands the player on a white obstacle put where it is, and waits until it has exploded.</summary>
    static Obstacle Hit()
    {
        // The test waits up to a second for the landing to explode the obstacle, then runs four
        // more frames before returning.
        Obstacle obs = SpawnAtPlayer();
        Assert.True(RunUntil(() => !obs.gameObject.activeSelf, 1f));
        Engine.RunFrames(4);
        return obs;
    }

    /// <summary>Plays on, with an obstacle under the player whenever it falls near the ring, as a player steers onto one.</summary>
    static bool Survive(Func<bool> condition, float seconds = 10f)
    {
        return RunUntil(() =>
        {
            Player p = Player;
            // An obstacle is spawned on every frame where the player is alive, not blasting,
            // falling and has a jump modifier below 1.5. The condition is checked after spawning.
            if (!p.playerDied && !p.isBlasting && p.jumpVel < 0f && p.jumpModifier < 1.5f)
            {
                SpawnAtPlayer();
            }
            return condition();
        }, seconds);
    }

    /// <summary>
    /// Grows a pickup of the pool away from the player, then puts it where the player is, so that the
    /// player touching it collects it; with a black obstacle, still fading in, put there too.
    /// </summary>
    static Obstacle Collect(Pickup.EffectType type, bool withBlack = false)
    {
        GameObject obj;
        // The pickup grows at (50, 50, 50), far from the player, so it is not touched before it is
        // ready. It is then moved onto the player and must be collected within 0.1 s, which is six
        // frames.
        Assert.True(PoolManager.pickupPool.TryGetNextObject(Vector3.one * 50f, Quaternion.identity, out obj, true));
        Pickup pickup = obj.GetComponent<Pickup>();
        pickup.type = type;
        Assert.True(RunUntil(pickup.isReady, 1f));
        // The fading black obstacle is placed before the pickup moves, so it is already at the
        // spot when a black hole opens there.
        Obstacle black = withBlack ? SpawnAtPlayer(true, faded: true) : null;
        obj.transform.position = Player.transform.position;
        Assert.True(RunUntil(() => !obj.activeSelf, 0.1f));
        return black;
    }

    [Fact]
    public void PlayStartsTheRun()
    {
        Load();
        Player p = Player;
        CameraMotionBlur blur = Find<CameraMotionBlur>("Main Camera");
        // Blur is turned on and music stopped first, so the test sees Play turn blur off and start
        // the music.
        blur.enabled = true;
        Music.Stop();
        Assert.False(p.leftEye.activeSelf);
        Assert.NotNull(GameObject.Find("BackgroundPlayerBall"));

        TapPlay();

        Assert.True(p.leftEye.activeSelf && p.rightEye.activeSelf && p.playerSpriteGO.activeSelf);
        Assert.True(MultiplierText.gameObject.activeSelf);
        Assert.Equal("x1", MultiplierText.text);
        Assert.True(Music.isPlaying);
        Assert.False(blur.enabled);
        Assert.Null(GameObject.Find("BackgroundPlayerBall"));
        Assert.Single(Events<GameEventType.GameStartedEvent>());
    }

    [Fact]
    public void HoldingSteersAndLoopsRaiseTheMultiplier()
    {
        Load();
        TapPlay();
        Player p = Player;
        Input.touchHeld = true;
        Engine.RunFrames(10);
        // Ten held frames build the angular velocity above 2, and ten released frames bring it
        // below half of that.
        float held = p.playerAngleVel;
        Assert.True(held > 2f);
        Input.touchHeld = false;
        Engine.RunFrames(10);
        Assert.True(p.playerAngleVel < held / 2f);

        Input.touchHeld = true;
        // Holding while Survive keeps the player bouncing completes a loop, which doubles the
        // multiplier and saves it.
        Assert.True(Survive(() => Events<GameEventType.CompletedLoopEvent>().Any()));
        Assert.False(p.playerDied);
        Assert.Equal(2, p.getScoreMultiplier());
        Assert.Equal("x2", MultiplierText.text);
        Assert.True(Played("multiplier"));
        Assert.True(Find<BackgroundColorManager>("Background").backgroundLightGradientObject.transform.localScale.x > 250f);
        Assert.Equal(2, EncryptedPlayerPrefs.GetInt("multiplier", 1));
    }

    [Fact]
    public void LandingOnWhiteObstaclesScoresBouncesAndBuildsCombos()
    {
        Load();
        TapPlay();
        Player p = Player;
        Assert.True(RunUntil(() => PoolManager.obstaclePool.objects.Count(o => o.activeSelf) > 3, 2f));

        float before = p.jumpModifier;
        Hit();
        Assert.True(p.jumpVel > 0f && p.jumpModifier > before);
        Assert.Equal(1, p.getScore());
        // The camera shake is read from its private field.
        Assert.True(Get<float>(Find<CameraLogic>("Main Camera"), "mShake") > 0f);
        Assert.Contains(PoolManager.pointsTextPool.objects, o => o.activeSelf && o.GetComponent<TextMeshProUGUI>().text == "+1");
        Assert.Null(GameObject.Find("JumpComboText"));
        Hit();
        Assert.Equal("Double Jump", Find<TextMeshProUGUI>("JumpComboText").text);
        Hit();
        Assert.Equal("Triple Jump", Find<TextMeshProUGUI>("JumpComboText").text);

        // Past 10 points, some circles come with the bonus inner circle: 5 points times the multiplier.
        while (p.getScore() < 10)
        {
            Hit();
        }
        GameEventType.ScoreIncreasedEvent bonus = null;
        // Up to 100 obstacles are spawned until one carries the bonus inner circle. Each landing's
        // event must agree with the obstacle on extraPoints, and a bonus gives 5 times the
        // multiplier, for example 10 at x2.
        for (int i = 0; i < 100 && bonus == null; i++)
        {
            Obstacle obs = SpawnAtPlayer();
            bool inner = obs.transform.childCount == 1 && Get<bool>(obs, "extraPoints");
            int multiplier = p.getScoreMultiplier();
            Assert.True(RunUntil(() => !obs.gameObject.activeSelf, 1f));
            GameEventType.ScoreIncreasedEvent e = Events<GameEventType.ScoreIncreasedEvent>().Last();
            Assert.Equal(inner, e.extraPoints);
            if (inner)
            {
                bonus = e;
                Assert.Equal(5 * multiplier, e.points);
            }
        }
        Assert.NotNull(bonus);
        Assert.Contains(PoolManager.pointsTextPool.objects, o => o.activeSelf && o.GetComponent<TextMeshProUGUI>().text == "+" + bonus.points);

        // A bonus circle that fades out gives its inner circle back at once, and leaves it to the obstacle that takes it next.
        Vector3 away = new Vector3(25f, 25f, 0f);
        // Spawning 25 units away keeps the player from landing on it. Obstacles without the bonus
        // are reset and spawned again.
        Obstacle fading = SpawnAtPlayer(offset: away);
        while (!Get<bool>(fading, "extraPoints"))
        {
            fading.init();
            fading = SpawnAtPlayer(offset: away);
        }
        GameObject circle = Get<GameObject>(fading, "innerCircle");
        // Setting suckedIn starts the fade-out; one frame later the inner circle is inactive.
        fading.suckedIn = true;
        Engine.RunFrame();
        Assert.False(circle.activeSelf);
        Obstacle next = SpawnAtPlayer(offset: away);
        // Obstacles are spawned until one takes the freed circle. Only those without a bonus are
        // reset; the others keep their own circles.
        while (Get<GameObject>(next, "innerCircle") != circle)
        {
            if (!Get<bool>(next, "extraPoints"))
            {
                next.init();
            }
            next = SpawnAtPlayer(offset: away);
        }
        Engine.RunFrame();
        // The fading obstacle is still active while its circle now belongs to the next one.
        Assert.True(fading.gameObject.activeSelf && circle.activeSelf);
        Assert.Equal(next.transform, circle.transform.parent);
    }

    /// <summary>A black obstacle, aged past its first half second far off, that the player then meets (from above if under > 0).</summary>
    static Obstacle BlackAtPlayer(Func<bool> when, float under = 0f)
    {
        // The obstacle spawns far off and ages 0.7 s under Survive, so it is past its first half
        // second before it is moved.
        Obstacle obs = SpawnAtPlayer(true, new Vector3(25f, 25f, 0f));
        Survive(() => false, 0.7f);
        Assert.True(Survive(when));
        // The obstacle is moved to the player's position, shifted by under along the line to the
        // centre.
        obs.transform.position = Player.transform.position - Player.transform.position.normalized * under;
        return obs;
    }

    [Fact]
    public void BlackObstaclesExplodeFromBelowOrWithPowerAndKillFromAbove()
    {
        Load();
        TapPlay();
        Player p = Player;

        // Meeting a black obstacle while rising explodes it, and the score event marks a black
        // explosion.
        Obstacle rising = BlackAtPlayer(() => p.jumpVel > 0.1f);
        Assert.True(RunUntil(() => !rising.gameObject.activeSelf, 0.5f));
        Assert.True(Events<GameEventType.ScoreIncreasedEvent>().Last().blackExplosion);

        // With a thunderbolt, a hard fall onto a black obstacle explodes it and spends the power,
        // so thunderbolt is back to 1. The same fall without it kills the player and leaves the
        // obstacle.
        Collect(Pickup.EffectType.Thunderbolt);
        Obstacle powered = BlackAtPlayer(() => p.jumpVel < -0.1f && p.jumpModifier > 2f, 0.9f);
        Assert.True(RunUntil(() => !powered.gameObject.activeSelf, 0.5f));
        Assert.False(p.playerDied);
        Assert.Equal(1f, p.thunderbolt);

        Obstacle above = BlackAtPlayer(() => p.jumpVel < -0.1f && p.jumpModifier > 2f, 0.9f);
        Assert.True(RunUntil(() => p.playerDied, 1f));
        Assert.True(above.gameObject.activeSelf);
    }

    [Fact]
    public void FallingIntoTheCentreEndsTheRunAndSavesTheBests()
    {
        Load();
        TapPlay();
        Player p = Player;
        Hit();
        Engine.RunFrames(30);
        Camera camera = Find<Camera>("Main Camera");

        FallToDeath();

        Assert.True(Find<ParticleSystem>("PlayerExplosion").isPlaying);
        Assert.True(Played("diedSound"));
        // After death the camera zooms in.
        float size = camera.orthographicSize;
        Engine.RunFrames(10);
        Assert.True(camera.orthographicSize < size);
        Assert.Equal(1, p.getScore());
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("score", 0));
        Assert.True(p.getHighestDistanceCurrentSession() > 2);
        Assert.Equal(p.getHighestDistanceCurrentSession(), EncryptedPlayerPrefs.GetInt("distance", 0));
        // The score is saved only under encryption; plain PlayerPrefs has no "score" key.
        Assert.Equal(-1, PlayerPrefs.GetInt("score", -1));
        Assert.Equal(1L, Social.scores["SCORE_LEADERBOARD_ID"]);
        Assert.Equal(p.getHighestDistanceCurrentSession(), (int)Social.scores["HIGHEST_LEAP_LEADERBOARD_ID"]);
        Assert.Equal(1, AnalyticsManager.NumRunsAllTime);
        Assert.Equal(p.getCurrentRunTimeSeconds(), EncryptedPlayerPrefs.GetInt("playtime", -1));
        Assert.True(p.getCurrentRunTimeSeconds() >= 1);
    }

    [Theory]
    [InlineData(Pickup.EffectType.Explosion, "explosionPowerupSound")]
    [InlineData(Pickup.EffectType.Star, "starSound")]
    [InlineData(Pickup.EffectType.Mushroom, "mushroomSound")]
    [InlineData(Pickup.EffectType.Gravity, "gravityEffect")]
    [InlineData(Pickup.EffectType.MegaJump, "megaJump")]
    [InlineData(Pickup.EffectType.Thunderbolt, "thunderbolt")]
    [InlineData(Pickup.EffectType.BlackHole, "blackHole")]
    [InlineData(Pickup.EffectType.SlowMotion, null)]
    public void EachPowerUpAppliesItsEffectAndEndsByItself(Pickup.EffectType type, string sound)
    {
        Load();
        TapPlay();
        Player p = Player;
        // Indexing by (int)type assumes each condition sits at its type's enum value, from
        // Explosion at 0 to SlowMotion at 7.
        Func<bool> on = new Func<bool>[]
        {
            () => Spike.spikesInScene > 0, () => p.isBlasting, () => p.mushroomActive, () => Player.magnetEnabled,
            () => p.megaJumping, () => p.thunderbolt > 1f, () => Player.blackHole, () => Time.timeScale < 1f
        }[(int)type];
        Assert.False(on());

        // Only the black hole case gets a black obstacle. It is sucked in, giving the multiplier's
        // 1 point at x1.
        Obstacle black = Collect(type, type == Pickup.EffectType.BlackHole);

        Assert.True(on());
        // A black hole sucks in the black obstacle where it opened, for the multiplier's points.
        Assert.True(black == null || RunUntil(() => !black.gameObject.activeSelf && p.getScore() == 1, 0.5f));
        Assert.Equal(type, Events<GameEventType.PowerupCollectedEvent>().Single().type);
        Assert.True(sound == null || Played(sound));
        // Each effect must end within 12 s while Survive keeps the player alive, and time scale
        // and thunderbolt must then be back at 1.
        Assert.True(Survive(() => !on(), 12f));
        Assert.False(p.playerDied);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, p.thunderbolt);
    }

    /// <summary>Starts the app again (same saved prefs), as the next launch does.</summary>
    void Relaunch()
    {
        // Script errors are checked before the engine reset, and the prefs path is kept so saved
        // switches carry over to the next launch.
        Assert.Empty(Engine.Exceptions);
        string prefs = PlayerPrefs.FilePath;
        Engine.Reset();
        PlayerPrefs.FilePath = prefs;
        Load();
    }

    static AudioSource Music
    {
        // Single requires exactly one source playing the music clip.
        get { return Sounds.Single(s => s.clip && s.clip.name == "musicClip"); }
    }

    [Fact]
    public void SoundAndMusicSwitchesAreKeptAndEffectsPlayOnTheirEvents()
    {
        Load();
        TapPlay();
        Engine.RunFrames(10);
        Hit();
        Hit();
        // Across two landings the new-best sound plays only once.
        Assert.Single(Sounds.SelectMany(s => s.played), c => c.name == "newHighScore");
        Assert.True(Played("jumpSound"));
        EventManager.Instance.TriggerEvent(new GameEventType.ShieldStatusChanged(true));
        Assert.True(Played("shieldActivated"));

        Relaunch();
        MainMenuLogic menu = Find<MainMenuLogic>("MainMenu");
        // Turning sound and music off stops the music, and it stays off after the next launch.
        menu.SoundClicked();
        menu.MusicClicked();
        Assert.False(Music.isPlaying);

        Relaunch();
        Assert.False(Music.isPlaying);
        // Music turned back on plays again, but sound stays off, so landings play no effect on any
        // other source.
        Find<MainMenuLogic>("MainMenu").MusicClicked();
        Assert.True(Music.isPlaying);
        TapPlay();
        Engine.RunFrames(10);
        Hit();
        Hit();
        Assert.Empty(Sounds.Where(s => s != Music).SelectMany(s => s.played));
    }

    [Fact]
    public void ANewLevelChangesTheColoursAndIsSaved()
    {
        Load();
        TapPlay();
        Player p = Player;
        BackgroundColorManager colors = Find<BackgroundColorManager>("Background");
        Camera camera = Find<Camera>("Main Camera");
        // Up to 30 landings are tried until a level is reached.
        for (int i = 0; i < 30 && !Events<GameEventType.NewLevelReached>().Any(); i++)
        {
            Hit();
        }

        Assert.Equal(2, Events<GameEventType.NewLevelReached>().Single().levelNumber);
        Engine.RunFrames(30);
        // Thirty frames after reaching level 2, the camera, the game-over panel and the player's
        // outline use the second background colour, with the outline at 0.8 times that colour.
        Assert.Equal(colors.BackgroundColors[1], camera.backgroundColor);
        Assert.Equal(colors.BackgroundColors[1] * 0.8f, p.playerOutline.GetComponent<SpriteRenderer>().color);
        Assert.Equal(colors.BackgroundColors[1], colors.GameOverPanelBG.color);
        Assert.Equal(2, EncryptedPlayerPrefs.GetInt("phase", 1));
    }

    [Fact]
    public void TheMenuDecorMoves()
    {
        Load();
        Engine.RunFrames(30);
        Camera camera = Find<Camera>("Main Camera");
        Assert.Equal(16f, camera.orthographicSize);
        Assert.Equal(Find<BackgroundColorManager>("Background").MainMenuColor, camera.backgroundColor);
        Transform ball = GameObject.Find("BackgroundPlayerBall").transform;
        Transform bokeh = GameObject.Find("Bokeh").transform;
        LineRenderer line = Find<LineRenderer>("BlackLine");
        // The ball first rises and then falls below where it started within 5 s; the black line's
        // far end moves and stays 99999 units from the origin.
        Vector3 ballAt = ball.position, lineEnd = line.GetPosition(1);
        Engine.RunFrames(5);
        Assert.True(ball.position.y > ballAt.y);
        Assert.True(RunUntil(() => ball.position.y < ballAt.y, 5f));
        Assert.InRange(bokeh.position.magnitude, 5f, 50f);
        Assert.InRange(bokeh.GetComponent<SpriteRenderer>().color.a, 0.03f, 0.075f);
        Assert.True(Vector3.Distance(line.GetPosition(1), lineEnd) > 1f);
        Assert.Equal(99999f, line.GetPosition(1).magnitude, 0);

        // Init(36, 2.25) gives 37 points, one more than the 36 given, all at radius 2.25, with the
        // first at the top.
        Find<CircleRenderer>("RingOutline").Init(36, 2.25f);
        LineRenderer ring = Find<LineRenderer>("RingOutline");
        Assert.Equal(37, ring.positionCount);
        Assert.All(Enumerable.Range(0, 37), i => Assert.Equal(2.25f, ring.GetPosition(i).magnitude, 3));
        Assert.Equal(2.25f, ring.GetPosition(0).y, 3);
    }

    [Fact]
    public void TheRunDecorFollowsThePlay()
    {
        Load();
        TapPlay();
        Player p = Player;
        Transform camera = GameObject.Find("Main Camera").transform;
        Engine.RunFrames(5);
        // The camera lies along the player's direction, between 40% and 100% of its distance, and
        // zooms out past 6.5 × 16/9 + 2, about 13.56.
        Vector2 at = camera.position, player = p.actualPlayerPos;
        Assert.True(Vector3.Distance(at.normalized, player.normalized) < 0.01f);
        Assert.InRange(at.magnitude, player.magnitude * 0.4f, player.magnitude);
        Assert.True(camera.GetComponent<Camera>().orthographicSize > 6.5f * 16f / 9f + 2f);

        Hit();
        // After a landing the camera falls off the player's direction within 0.2 s, and the
        // explosions end within 3 s.
        Assert.True(RunUntil(() => Vector3.Distance(((Vector2)camera.position).normalized, p.actualPlayerPos.normalized) > 0.01f, 0.2f));
        Assert.Contains(PoolManager.obstacleExplosionPool.objects, o => o.activeSelf);
        Assert.True(Survive(() => PoolManager.obstacleExplosionPool.objects.All(o => !o.activeSelf), 3f));

        Transform inner = GameObject.Find("InnerCircle").transform;
        float angle = inner.rotation.eulerAngles.z;
        Engine.RunFrame();
        Assert.NotEqual(angle, inner.rotation.eulerAngles.z);
        EventManager.Instance.TriggerEvent(new GameEventType.CollectedCoin());
        // A coin event sets the inner circle's scale to 0.001 at once.
        Assert.Equal(0.001f, inner.localScale.x);

        Assert.Null(GameObject.Find("InnerCircleRed"));
        // A spike alert shows the red circle, which turns with the inner circle and changes its
        // alpha. It is gone after more than 1.25 s.
        EventManager.Instance.TriggerEvent(new GameEventType.SpawnSpikesAlert(0.5f));
        SpriteRenderer red = Find<SpriteRenderer>("InnerCircleRed");
        float alerted = Time.time;
        Engine.RunFrames(10);
        Assert.Equal(inner.rotation.eulerAngles.z, red.transform.rotation.eulerAngles.z);
        float alpha = red.color.a;
        Engine.RunFrames(10);
        Assert.NotEqual(alpha, red.color.a);
        Assert.True(Survive(() => !red.gameObject.activeSelf, 2f));
        Assert.True(Time.time - alerted > 1.25f);

        Assert.False(p.HandsAndFeet.activeSelf);
        // With mushroom and thunderbolt active, the outline spinner turns, at least one hand
        // leaves its neutral spot and at least one foot rotates.
        Collect(Pickup.EffectType.Mushroom);
        Collect(Pickup.EffectType.Thunderbolt);
        Transform spinner = p.outlineSpinner.transform;
        angle = spinner.localRotation.eulerAngles.z;
        Engine.RunFrames(2);
        Assert.NotEqual(angle, spinner.localRotation.eulerAngles.z);
        HandFeetLogic[] limbs = Enumerable.Range(0, 4).Select(i => p.HandsAndFeet.transform.GetChild(i).GetComponent<HandFeetLogic>()).ToArray();
        Assert.Contains(limbs, l => !l.foot && !((Vector2)l.transform.localPosition).Equals(l.neutralPos));
        Assert.Contains(limbs, l => l.foot && l.transform.localRotation.eulerAngles.z != 0f);
    }
}
