/*
 * Builds the game's scene as named GameObjects; Build is what Main passes to Engine.LoadScene.
 * Make creates an object with the given components and, given a parent, parents it keeping its
 * local values; Prefab makes an inactive root for the pools; Text adds a RectTransform and one
 * component and returns that component. Build makes the camera, the player and its parts, the
 * effect objects, audio, the canvases and menus, the background, the Main object with the
 * managers, and the pool prefabs, filling public fields as it goes. Where one object's field
 * points at another, the target is made first.
 */
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Does the engine's part of loading the game's one scene: the objects by the names that the code
/// finds, their components, the public fields a scene sets, and the prefabs that the pools copy.
/// Art is blank.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Five colours: index 0 is the main-menu colour, and this same array object serves as both the
    /// background colours and the light-gradient colours.
    /// </summary>
    static readonly Color[] backgroundColors =
    {
        new Color(0.16f, 0.5f, 0.73f), new Color(0.56f, 0.27f, 0.68f), new Color(0.83f, 0.33f, 0f),
        new Color(0.1f, 0.63f, 0.52f), new Color(0.75f, 0.22f, 0.17f)
    };

    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null)
        {
            // false keeps local position, rotation and scale as they were, so a new child sits at
            // its parent's origin.
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = Make(name, null, components);
        // Deactivated at once, so the source object itself stays out of the running scene.
        go.SetActive(false);
        return go;
    }

    static T Text<T>(string name, GameObject parent) where T : Component
    {
        // Returns the component, not the object; callers that need the object take .gameObject.
        return Make(name, parent, typeof(RectTransform), typeof(T)).GetComponent<T>();
    }

    public static void Build()
    {
        GameObject camera = Make("Main Camera", null, typeof(Camera), typeof(CameraLogic), typeof(CameraMotionBlur));
        // The MainCamera tag marks it as the main camera; z = -10 puts it in front of the z = 0
        // plane.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        Make("BackgroundQuadPattern", null, typeof(SpriteRenderer));

        GameObject player = Make("Player", null, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(TrailRenderer), typeof(Player));
        Player p = player.GetComponent<Player>();
        p.leftEye = Make("LeftEye", player, typeof(SpriteRenderer), typeof(EyeMovement));
        p.rightEye = Make("RightEye", player, typeof(SpriteRenderer), typeof(EyeMovement));
        p.mouth = Make("Mouth", player, typeof(SpriteRenderer));
        p.playerSpriteGO = Make("PlayerSprite", player, typeof(SpriteRenderer));
        p.playerOutline = Make("PlayerOutline", player, typeof(SpriteRenderer));
        p.spikes = Make("Spikes", player, typeof(SpriteRenderer));
        // A child of Spikes, so the SetActive(false) below hides the outline with it.
        p.spikesOutline = Make("SpikesOutline", p.spikes, typeof(SpriteRenderer));
        p.spikes.SetActive(false);
        p.outlineSpinner = Make("OutlineSpinner", player, typeof(SpriteRenderer), typeof(AnimatedRotationButton));
        p.outlineSpinner.GetComponent<AnimatedRotationButton>().fullRotation = true;
        p.HandsAndFeet = Make("HandsAndFeet", player);
        // Two hands at y = 0 and two feet at y = -0.5; foot is set from the sign of y, so (0.25,
        // -0.5) is a foot and (0.5, 0) a hand.
        foreach (Vector2 limb in new[] { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f), new Vector2(-0.25f, -0.5f), new Vector2(0.25f, -0.5f) })
        {
            HandFeetLogic h = Make("Limb", p.HandsAndFeet, typeof(SpriteRenderer), typeof(HandFeetLogic)).GetComponent<HandFeetLogic>();
            h.player = p;
            h.neutralPos = limb;
            h.foot = limb.y < 0f;
        }
        // Hidden only after the four limbs have been added under it.
        p.HandsAndFeet.SetActive(false);
        p.comboSquare = Make("ComboSquare", player, typeof(ComboSquare)).GetComponent<ComboSquare>();
        Make("InvinciblePS", player, typeof(ParticleSystem));
        Make("PlayerExplosion", null, typeof(ParticleSystem));

        foreach (string name in new[] { "BlackHoleParticles", "MagnetParticles", "MegaJumpParticles" })
        {
            Make(name, null, typeof(ParticleSystem));
        }
        GameObject gravity = Make("GravityBoundingCircle", null, typeof(CircleCollider2D), typeof(GravityEffect));
        // Radii 9 and 12; both circles start with their collider and their effect disabled.
        gravity.GetComponent<CircleCollider2D>().radius = 9f;
        gravity.GetComponent<CircleCollider2D>().enabled = false;
        gravity.GetComponent<GravityEffect>().enabled = false;
        GameObject blackHole = Make("BlackHoleBoundingCircle", null, typeof(CircleCollider2D), typeof(BlackHoleEffect));
        blackHole.GetComponent<CircleCollider2D>().radius = 12f;
        blackHole.GetComponent<CircleCollider2D>().enabled = false;
        blackHole.GetComponent<BlackHoleEffect>().enabled = false;

        AudioManager audio = Make("AudioGameObject", null, typeof(AudioManager)).GetComponent<AudioManager>();
        // GetFields() with no flags lists only public fields, static ones included; each AudioClip
        // among them gets a blank clip named after the field.
        foreach (FieldInfo f in typeof(AudioManager).GetFields())
        {
            if (f.FieldType == typeof(AudioClip))
            {
                f.SetValue(audio, new AudioClip(f.Name));
            }
        }

        Make("CirclePath", null, typeof(SpriteRenderer), typeof(CirclePath));
        Make("RingOutline", null, typeof(LineRenderer), typeof(CircleRenderer));
        Make("BlackLine", null, typeof(LineRenderer), typeof(BlackLineLogic));
        GameObject innerCircle = Make("InnerCircle", null, typeof(SpriteRenderer), typeof(InnerCircleLogic));
        GameObject redCircle = Make("InnerCircleRed", null, typeof(SpriteRenderer), typeof(InnerCircleRedLogic));
        // innerCircle is made just above so the red circle can point at it.
        redCircle.GetComponent<InnerCircleRedLogic>().InnerCircle = innerCircle;
        // Big enough to reach into view from where it is put, 2 units past the menu view's edge.
        Make("BackgroundPlayerBall", null, typeof(Rigidbody2D), typeof(TrailRenderer), typeof(SpriteRenderer), typeof(BackgroundPlayerBall))
            .transform.localScale = Vector3.one * 5f;
        for (int i = 0; i < 5; i++)
        {
            Make("Bokeh", null, typeof(SpriteRenderer), typeof(Bokeh));
        }

        // Parent for text that lives in world space; it carries only a RectTransform.
        GameObject worldCanvas = Make("WorldSpaceCanvas", null, typeof(RectTransform));
        GameObject multiplier = Text<TextMeshProUGUI>("MultiplierText", worldCanvas).gameObject;
        // Starts as "x1" and is hidden next; InnerCircleLogic receives the object, not the text
        // component.
        multiplier.GetComponent<TextMeshProUGUI>().text = "x1";
        multiplier.SetActive(false);
        innerCircle.GetComponent<InnerCircleLogic>().multiplierText = multiplier;
        // Program reads this object's text by the name JumpComboText for its combo lines.
        p.comboText = Make("JumpComboText", worldCanvas, typeof(RectTransform), typeof(TextMeshProUGUI), typeof(JumpComboText));
        Make("BlackHolePoints", worldCanvas, typeof(RectTransform), typeof(TextMeshProUGUI), typeof(BlackHolePointsLogic));

        GameObject canvas = Make("Canvas", null, typeof(RectTransform));
        // Program finds MainMenu, ReviveDialog, GrantedRewardDialog and GameOverMenu by these
        // exact names.
        Make("MainMenu", canvas, typeof(RectTransform), typeof(MainMenuLogic));
        Make("HeyZapTestButton", canvas, typeof(RectTransform), typeof(HeyZapTestSuite));
        Make("ReviveDialog", canvas, typeof(RectTransform), typeof(ReviveDialog));
        Make("GrantedRewardDialog", canvas, typeof(RectTransform), typeof(GrantedRewardDialog));
        // Built before the background, whose GameOverPanelBG comes from this menu.
        GameOverMenuLogic menu = BuildGameOverMenu(canvas, p);

        GameObject background = Make("Background", null, typeof(BackgroundColorManager));
        BackgroundColorManager colors = background.GetComponent<BackgroundColorManager>();
        colors.light = Make("BackgroundLight", background, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // Both the light's SpriteRenderer and its GameObject are handed to the manager.
        colors.backgroundLightGradientObject = colors.light.gameObject;
        colors.GameOverPanelBG = menu.GameOverPanelBG;
        colors.MainMenuColor = backgroundColors[0];
        colors.BackgroundColors = backgroundColors;
        colors.LightGradientColors = backgroundColors;

        // All managers share one object, EventManager among them.
        GameObject main = Make("Main", null, typeof(EventManager), typeof(PoolManager), typeof(GameManager), typeof(ObstacleManager),
            typeof(PickupManager), typeof(AdManager), typeof(SharingManager), typeof(InAppPurchaseManager), typeof(AchievementManager),
            typeof(SpriteManager), typeof(ReviewDialog));
        main.GetComponent<AdManager>().player = p;
        // A blank sprite that carries only its name.
        main.GetComponent<SpriteManager>().NoAdsUniversal = new Sprite { name = "NoAdsUniversal" };

        PoolManager pools = main.GetComponent<PoolManager>();
        pools.spriteExplosionPrefab = Prefab("SpriteExplosion", typeof(SpriteRenderer), typeof(ExplosionSprite));
        pools.obstacleExplosionPrefab = Prefab("ObstacleExplosion", typeof(ParticleSystem), typeof(AutoDisableParticleSystem));
        pools.extraPointCirclePrefab = Prefab("ExtraPointCircle", typeof(SpriteRenderer));
        pools.lightPrefab = Prefab("LightExplosion", typeof(SpriteRenderer), typeof(LightExplosion));
        pools.spikePrefab = Prefab("Spike", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Spike));
        // One obstacle prefab carries every shape component and both a circle and a box collider.
        pools.obstaclePrefab = Prefab("Obstacle", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(BoxCollider2D),
            typeof(Obstacle), typeof(CircleObstacle), typeof(RectObstacle), typeof(TriangleObstacle), typeof(TubeObstacle));
        pools.obstaclePrefab.tag = "Obstacle";
        pools.pickupPrefab = Prefab("Pickup", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Pickup));
        pools.pickupPrefab.tag = "Pickup";
        pools.pointsTextPrefab = Prefab("PointsText", typeof(RectTransform), typeof(TextMeshProUGUI), typeof(PointsText));
    }

    /// <summary>
    /// Builds the game-over menu under the canvas and fills its component's fields, returning the
    /// component so Build can pass its GameOverPanelBG to the background manager. The root's
    /// CanvasGroup is the one whose alpha Program waits on.
    /// </summary>
    static GameOverMenuLogic BuildGameOverMenu(GameObject canvas, Player player)
    {
        GameObject root = Make("GameOverMenu", canvas, typeof(RectTransform), typeof(CanvasGroup), typeof(GameOverMenuLogic));
        GameOverMenuLogic menu = root.GetComponent<GameOverMenuLogic>();
        menu.player = player;
        // Text<Image> serves plain images as well: it only adds a RectTransform and the Image.
        menu.GameOverPanelBG = Text<Image>("GameOverPanelBG", root);
        menu.panel = Make("Panel", root, typeof(RectTransform));
        menu.GameOverScore = Make("GameOverScore", menu.panel, typeof(RectTransform), typeof(TextMeshProUGUI), typeof(AnimatedScaleButton)).GetComponent<TextMeshProUGUI>();
        menu.GameOverHighestScore = Text<TextMeshProUGUI>("GameOverHighestScore", menu.panel);
        menu.StatsPanel = Make("StatsPanel", root, typeof(RectTransform));
        // The four stat rows whose active flags Program lists on its game-over line.
        menu.HighScoreStat = Make("HighScoreStat", menu.StatsPanel, typeof(RectTransform));
        menu.HighLeapStat = Make("HighLeapStat", menu.StatsPanel, typeof(RectTransform));
        menu.highDistanceText = Text<TextMeshProUGUI>("HighDistanceText", menu.HighLeapStat);
        menu.MultiplierStat = Make("MultiplierStat", menu.StatsPanel, typeof(RectTransform));
        menu.multiplierText = Text<TextMeshProUGUI>("MultiplierText", menu.MultiplierStat);
        menu.AchievementStat = Make("AchievementStat", menu.StatsPanel, typeof(RectTransform));
        menu.NewAchievementButton = Make("NewAchievementButton", menu.AchievementStat, typeof(RectTransform));
        menu.buttons = Make("Buttons", root, typeof(RectTransform));
        menu.buttonImage = Text<Image>("ButtonImage", menu.buttons).gameObject;
        menu.restartButon = Make("RestartButton", menu.buttons, typeof(RectTransform), typeof(AnimatedScaleButton));
        menu.NoAdsButton = Make("NoAdsButton", menu.buttons, typeof(RectTransform), typeof(Image));
        // NoAdsImage is the Image on NoAdsButton itself, not a separate child.
        menu.NoAdsImage = menu.NoAdsButton.GetComponent<Image>();
        menu.shareButton = Make("ShareButton", menu.buttons, typeof(RectTransform));
        menu.loadingScreenshotIcon = Make("LoadingScreenshotIcon", menu.buttons, typeof(RectTransform), typeof(AnimatedRotationButton));
        // The screenshot loading spinner starts hidden.
        menu.loadingScreenshotIcon.SetActive(false);
        return menu;
    }
}
