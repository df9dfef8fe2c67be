/*
 * Shows a floating "+N" total for obstacles pulled in by the black hole. Start registers the
 * object with BlackHoleEffect and hides it. obstacleSucked adds points, refreshes the text and, if
 * the object is hidden, shows it at the given position. Update grows the text along a sine curve,
 * holds it, then fades it out and hides it. totalPoints and the timer are static and are reset in
 * Start.
 */
using UnityEngine;
using TMPro;

public class BlackHolePointsLogic : MonoBehaviour {
    public static int totalPoints = 0;

    TextMeshProUGUI text;
    private float alpha = 1f;
    const float NORMAL_SCALE = 4.75f;
    const float SCALE_SPEED = 0.05f;

    float extraScale = 1f;
    private bool isLarger = false;
    private bool paused = false;
    private float dt = 0f;

    public static float timeSinceLastObstacleSucked = 0f;

    // Use this for initialization
    void Start() {
        // Setting the object inactive here means Update cannot run until obstacleSucked has
        // assigned text.
        BlackHoleEffect.blackHolePoints = this;
        totalPoints = 0;
        timeSinceLastObstacleSucked = 0f;
        gameObject.SetActive(false);
    }
    public void obstacleSucked(Vector3 pos, int points) {
        timeSinceLastObstacleSucked = 0f;
        totalPoints += points;
        text = GetComponent<TextMeshProUGUI>();
        text.text = "+" + totalPoints.ToString();
        text.color = new Color(1f, 1f, 1f, 1f);
        text.alignment = TextAlignmentOptions.Center;
        alpha = 1f;

        // The total is clamped to 1..100 before mapping, so 50 points gives a growth factor
        // partway between 1.0 and 1.75, and any total above 100 gives the same factor as 100.
        float newExtra = totalPoints; 
        if (newExtra < 1)  {
            newExtra = 1;
        }
        if (newExtra > 100) {
            newExtra = 100;
        }

        extraScale = newExtra.convertToRange(1, 100, 1.0f, 1.75f);

        // If the popup is already showing, only the text, opacity and scale factor are refreshed;
        // the position and animation keep running.
        if (gameObject.activeInHierarchy == true) {
            return;
        }
        gameObject.SetActive(true);
        transform.position = new Vector3(0, 0, 0); // hack fix for starting
        transform.position = pos;
        bool useLargerSize = true;
        text.raycastTarget = false;

        isLarger = useLargerSize;

        if (useLargerSize == true) {
            transform.localScale = new Vector3(4.5f, 4.5f, 1f);
        }
        else {
            transform.localScale = new Vector3(2.75f, 2.75f, 1f);
        }

        if (useLargerSize == true) {
            // The popup restarts the grow animation from near zero scale.
            transform.localScale = new Vector2(0.01f, 0.01f);
            dt = 0;
            paused = false;
        }
    }

    void OnDisable() {
        timeSinceLastObstacleSucked = 0;
    }

    // Update is called once per frame
    void Update() {
        if (alpha > 0) {
            if (isLarger == true) {
                float newScale = 0;
                if (paused == false) {
                    // dt grows 0.05 per 60 fps frame, so sin(dt) peaks at π/2 and then eases back
                    // to sin(2) ≈ 0.91. With the default factor the scale overshoots to 4.75 and
                    // settles near 4.3.
                    newScale = Mathf.Sin(dt) * NORMAL_SCALE * extraScale;
                    transform.localScale = new Vector3(newScale, newScale, 1);
                    dt += SCALE_SPEED * Time.deltaTime * 60f;
                }
                else {
                    // paused
                    if (text.color.a > 0) {
                        // The fade is 0.02 per frame regardless of time scale, so it takes about
                        // 50 frames.
                        text.color = new Color(1f, 1f, 1f, text.color.a - 0.02f);
                        if (text.color.a <= 0) {
                            gameObject.SetActive(false);
                        }
                    }

                }
                // Past dt = 2, after about 40 frames at 60 fps, the scale freezes and the fade
                // begins. Later calls restore opacity but do not restart growth.
                if (dt > 2f) {
                    paused = true;
                }
            }
            else {
                // This fade-and-drift path runs only when isLarger is false, and obstacleSucked
                // always sets it to true.
                alpha -= 0.015f * Time.deltaTime * 60f;
                if (alpha < 0) {
                    alpha = 0;
                    gameObject.SetActive(false);
                }
                text.color = new Color(1f, 1f, 1f, alpha);

                transform.position += new Vector3(0, 0.02f * Time.deltaTime * 60f, 0);
            }
        }
    }
}
