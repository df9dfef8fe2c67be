/*
 * Launches a decorative ball upward from just below the screen, from the left or right side in
 * turn, while the menu is showing. Each launch teleports the ball and gives it a random upward
 * velocity. After the ball has been seen and then leaves view, it waits 1–2 s before the next
 * launch. The game start event deactivates it.
 */
using UnityEngine;

public class BackgroundPlayerBall : MonoBehaviour {
    bool readyForReset = false;
    /// <summary>
    /// Static, so the alternation between sides is shared by every instance.
    /// </summary>
    private static bool left = true;
    private Rigidbody2D rb;
    float timeSinceLastReset = 0f;
    bool invisible = true;
    float horzExtent;
    float vertExtent = 16f;
    float timeBeforeShowing = 0f;
    float nextRandomShowTime = 0f;
    TrailRenderer trail;
    void Start() {
        rb = gameObject.GetComponent<Rigidbody2D>();
        trail = gameObject.GetComponent<TrailRenderer>();

        // The horizontal half-extent comes from the vertical one and the screen aspect:
        // 16·1920/1080 ≈ 28.4 on a landscape 1080p screen.
        horzExtent = vertExtent * Screen.width / Screen.height;
    }

    void Awake() {
        EventManager.Instance.AddListener<GameEventType.GameStartedEvent>(OnGameStarted);

    }

    void reset() {

        rb.velocity = Vector2.zero;
        rb.angularVelocity = 0f;
        rb.inertia = 0f;
        rb.angularDrag = 0f;


        float extra = 2f;

        // The integer range gives 0..99, so values 51..99 pick the bottom-edge launch about 49% of
        // the time. Otherwise the ball starts beside the screen near the bottom corner.
        bool isOdd = (UnityEngine.Random.Range(0, 100) > 50);
        if (isOdd == true) {
            if (left == true) {
                // left
                rb.MovePosition(new Vector3(-horzExtent + UnityEngine.Random.Range(0, (horzExtent * 0.4f)), -vertExtent - extra, 0));
                rb.velocity = new Vector3(UnityEngine.Random.Range(1, 5), UnityEngine.Random.Range(20, 30), 0);
            }
            else {
                // right
                rb.MovePosition(new Vector3(horzExtent - UnityEngine.Random.Range(0, (horzExtent * 0.4f)), -vertExtent - extra, 0));
                rb.velocity = new Vector3(UnityEngine.Random.Range(-1, -5), UnityEngine.Random.Range(20, 30), 0);
            }
        }
        else {
            if (left == true) {
                // left
                rb.MovePosition(new Vector3(-horzExtent - extra, -vertExtent - extra + Random.Range(0, 8), 0));
                rb.velocity = new Vector3(UnityEngine.Random.Range(3, 10), UnityEngine.Random.Range(20, 30), 0);
            }
            else {
                // right
                rb.MovePosition(new Vector3(horzExtent + extra, -vertExtent - extra + Random.Range(0, 8), 0));
                rb.velocity = new Vector3(UnityEngine.Random.Range(-3, -10), UnityEngine.Random.Range(20, 30), 0);
            }
        }

        // A negative trail time clears the trail so the teleport draws no streak. Update restores
        // it to 0.25 s once 0.1 s has passed.
        trail.time = -1f;
        left = !left;
        timeSinceLastReset = 0f;
        readyForReset = false;

        timeBeforeShowing = 0f;
    }
    void OnGameStarted(GameEventType.GameStartedEvent e) {

        gameObject.SetActive(false);
    }

    void Update() {
        timeSinceLastReset += Time.unscaledDeltaTime;
        // This check runs every frame, but it only changes the trail while the trail is still
        // disabled from the last reset.
        if (timeSinceLastReset > 0.1f) {
            if (trail.time <= 0f) {
                trail.time = 0.25f;
            }
        }
        if (invisible == true) {
            timeBeforeShowing += Time.unscaledDeltaTime;
            // nextRandomShowTime starts at 0, so the first launch happens on the first frame.
            if (timeBeforeShowing > nextRandomShowTime) {
                timeBeforeShowing = 0f;
                reset();
            }
        }
    }

    void OnBecameVisible() {
        readyForReset = true;
        invisible = false;
    }

    void OnBecameInvisible() {
        if (readyForReset == true) {
            invisible = true;
            timeBeforeShowing = 0;
            // readyForReset is set only after the ball has been visible, so an invisibility
            // callback before that does not schedule another launch.
            nextRandomShowTime = UnityEngine.Random.Range(1f, 2f);
        }
    }
}
