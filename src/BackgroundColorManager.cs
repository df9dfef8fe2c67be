/*
 * Drives the camera's background color and a light-gradient sprite from level and loop events.
 * Start takes the first palette entry, or TestIndex when testing, and subscribes to EventManager.
 * A new level advances colorIndex cyclically, and Update blends the camera color toward the new
 * entry. A completed loop sets lightAlpha to 1. Update then decays it, whitening the light and
 * enlarging the gradient object as it fades. In the main menu the camera shows MainMenuColor
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;


public class BackgroundColorManager : MonoBehaviour {
    private Camera myCamera;

    public SpriteRenderer light;
    public GameObject BokehPrefab;
    private float lightUp;
    const float NORM_LIGHT_ALPHA = 0.75f;
    private int colorIndex;

    private Color newBGColor;
    private Color oldBGColor;
    private Color currentBGColor;
    float t = 1f;

    private float pointsSinceLastColorChange;
    private float lightAlpha = NORM_LIGHT_ALPHA;
    private Player player;
    [SerializeField]
    public Image GameOverPanelBG;
    public Color MainMenuColor;
    public Color[] BackgroundColors;
    public Color[] LightGradientColors;

    public bool TestColorPair = false;
    public int TestIndex = 0;

    public GameObject backgroundLightGradientObject;
    void Start() {
        colorIndex = 0;
        if (TestColorPair == true) {
            colorIndex = TestIndex;
        }
        lightAlpha = 0;

        pointsSinceLastColorChange = 0f;
        myCamera = GameObject.Find("Main Camera").GetComponent<Camera>();

        EventManager.Instance.AddListener<GameEventType.NewLevelReached>(OnNewLevelReached);
        EventManager.Instance.AddListener<GameEventType.CompletedLoopEvent>(OnCompletedLoop);


        player = GameObject.Find("Player").GetComponent<Player>();

        // All three color slots start equal, so no blend runs until a level change resets t to 0.
        newBGColor = oldBGColor = currentBGColor = myCamera.backgroundColor = BackgroundColors[colorIndex];
        setLightWhiteness(0);

        player.setOutlineColor(currentBGColor);
    }

    private void OnCompletedLoop(GameEventType.CompletedLoopEvent e) {
        lightAlpha = 1f;
    }
    /// <summary>
    /// This is an in-place Fisher–Yates shuffle: each slot swaps with a random slot at or after it.
    /// </summary>
    private void reshuffle(int[] rgb) {
        for (int t = 0; t < rgb.Length; t++) {
            int tmp = rgb[t];
            int r = Random.Range(t, rgb.Length);
            rgb[t] = rgb[r];
            rgb[r] = tmp;
        }
    }

    private void OnNewLevelReached(GameEventType.NewLevelReached e) {
        pointsSinceLastColorChange = 0f;
        colorIndex++;
        // The index wraps to 0 after the last palette entry. LightGradientColors must be at least
        // as long, since setLightWhiteness indexes it with the same value.
        if (colorIndex >= BackgroundColors.Length) {
            colorIndex = 0;
        }
        newBGColor = BackgroundColors[colorIndex];

        GameOverPanelBG.color = newBGColor;
        setLightWhiteness(0);

        t = 0f;
        lightUp = 1f;
        player.setOutlineColor(newBGColor);
    }

    private void setLightWhiteness(float lightness) {
        if (lightness < 0) {
            lightness = 0;
        }
        else if (lightness > 1.0f) {
            lightness = 1.0f;
        }
        // This is a linear blend toward white, so a lightness of 0.25 gives 75% of the gradient
        // color plus 25% white.
        light.material.color = LightGradientColors[colorIndex] * (1f - lightness) + Color.white * lightness;
    }

    void Update() {
        if (lightAlpha > 0f) {
            // The fade drops 0.01 per 60 fps frame in unscaled time, so a flash from 1 fades out
            // in about 1.7 s.
            lightAlpha -= 0.01f * Time.unscaledDeltaTime * 60f;
            if (lightAlpha < 0f) {
                lightAlpha = 0f;
            }
            setLightWhiteness(lightAlpha);
            // The gradient object's scale is set from lightAlpha through convertToRange(0, 1, 75,
            // 300), each time the fade steps.
            float scaleMod = lightAlpha.convertToRange(0f, 1f, 75f, 300f);
            backgroundLightGradientObject.transform.localScale = new Vector3(scaleMod, scaleMod, scaleMod);
        }
        if (GameManager.inMainMenu() == true) {
            myCamera.backgroundColor = MainMenuColor;
        }
        else {
            if (lightUp > 0) {
                lightUp *= 0.95f;
                if (lightUp < 0.01f) {
                    lightUp = 0;
                }
            }

            if (t < 1.0f) {
                // At three units per second the color blend finishes in about a third of a second.
                // On the final step the new color is committed as both old and current, ready for
                // the next change.
                t += Time.deltaTime * 3.0f;
                if (t >= 1.0f) {
                    t = 1.0f;
                    myCamera.backgroundColor = newBGColor;
                    currentBGColor = newBGColor;
                    oldBGColor = newBGColor;
                    return;
                }
                myCamera.backgroundColor = currentBGColor = (oldBGColor * (1.0f - t)) + (newBGColor * t);
            }
        }
    }
}
