/*
 * Places and zooms the orthographic camera each frame: fixed and wide in the main menu, and
 * otherwise following the player, widening with the jump modifier and shaking on demand. A death
 * without the skull choice starts a shake and a decelerating change of size, and an extra life
 * cancels both. Screen size and player state are read every frame.
 */
using UnityEngine;

public class CameraLogic : MonoBehaviour {
    private Player playerComp;
    private GameObject player;
    private float mShake = 0;
    private float mShakeSpeed = 0.925f;
    private bool mUseDelta;

    private bool zoomOut = false;

    const float MIN_PLAYER_DISTANCE = 10f;
    private float zoomVel = 0.05f;
    const float REGULAR_ZOOM = 6.5f;
    const float MAX_ZOOM = 9f;
    // Use this for initialization
    void Start() {
        player = GameObject.Find("Player");
        playerComp = player.GetComponent<Player>();
        gameObject.GetComponent<Camera>().orthographicSize = 5f;
        zoomVel = 0.045f;
        EventManager.Instance.AddListener<GameEventType.PlayerDiedEvent>(OnPlayerDied);
        EventManager.Instance.AddListener<GameEventType.AddedComboEvent>(OnAddedCombo);
        EventManager.Instance.AddListener<GameEventType.HitObstacleEvent>(OnHitObstacle);
        EventManager.Instance.AddListener<GameEventType.EarnedExtraLife>(OnEarnedExtraLife);
        zoomOut = false;
    }

    private void OnEarnedExtraLife(GameEventType.EarnedExtraLife e) {
        zoomOut = false;
        mShake = 0f;
        zoomVel = 0.05f;
    }

    private void OnHitObstacle(GameEventType.HitObstacleEvent e) {
        
    }

    private void OnAddedCombo(GameEventType.AddedComboEvent e) {
        
    }
    private void OnPlayerDied(GameEventType.PlayerDiedEvent e) {
        if (e.choseSkull == false) {
            shakeCamera(4f);
            zoomOut = true;
        }
    }

    void OnEnable() {
       
    }
    private void testFunction() {
    }
    void FixedUpdate() {
        
    }
    /// <summary>
    /// In portrait the size is scaled by height/width so the horizontal view stays constant; on a
    /// 1080×1920 screen 6.5 becomes about 11.56. getZoom is the same rule applied to REGULAR_ZOOM.
    /// </summary>
    private float adjust(float zoom) {
        if (Screen.height > Screen.width) {
            return zoom * Screen.height / Screen.width;
        }
        return zoom;
    }
    private float getZoom() {
        if (Screen.height > Screen.width) {
            return REGULAR_ZOOM * Screen.height / Screen.width;
        }
        return REGULAR_ZOOM;
    }
    // Update is called once per frame
    void Update() {
        if (GameManager.inMainMenu() == true) {
            transform.position = new Vector3(0f, 0f, -10);
            gameObject.GetComponent<Camera>().orthographicSize = 16;
            return;
        }

        if (zoomOut == true) {
            // zoomVel falls 0.00033 per 60 fps frame, so from 0.05 it stops after about 150
            // frames. The orthographic size then shrinks by about 3.8 in landscape before holding.
            zoomVel -= 0.00033f * Time.deltaTime * 60;
            if (zoomVel < 0f) {
                zoomVel = 0f;
            }
            gameObject.GetComponent<Camera>().orthographicSize -= adjust(zoomVel);
        }
        else {
            gameObject.GetComponent<Camera>().orthographicSize = getZoom();
        }
        transform.position = new Vector3(0f, 0f, -10);

        // The jump widening is capped by comparing against the adjusted maximum, and the added
        // amount is then adjusted again.
        float modAmount = playerComp.jumpModifier * 0.34f;

        if (modAmount > adjust(MAX_ZOOM)) {
            modAmount = adjust(MAX_ZOOM);
        }

        if (zoomOut == false) {
            gameObject.GetComponent<Camera>().orthographicSize += adjust(modAmount);
        }

        Vector3 playerPos = playerComp.actualPlayerPos;
        // The camera sits at 40% of the player's position. If the player is more than 10 units
        // away, the camera moves out along the player's direction by the excess. For a player at
        // (30,0) the camera goes from (12,0), at distance 18, to (20,0).
        transform.position = new Vector3(playerPos.x * 0.4f, playerPos.y * 0.4f, -10f);

        float dist = (playerPos - transform.position).magnitude;

        if (dist > MIN_PLAYER_DISTANCE) {
            float extraDist = dist - MIN_PLAYER_DISTANCE;
            transform.position += playerPos.normalized * extraDist;
        }

        if (mShake > 0) {
            // Each axis gets a random offset of up to ±25% of the intensity, so a death shake of 4
            // moves the camera up to ±1 unit.
            float shakeAmt = mShake * 0.25f;
            float quakeAmtX = UnityEngine.Random.Range(-shakeAmt, shakeAmt);
            float quakeAmtY = UnityEngine.Random.Range(-shakeAmt, shakeAmt);
            float quakeAmtZ = UnityEngine.Random.Range(-shakeAmt, shakeAmt);
            transform.position += new Vector3(quakeAmtX, quakeAmtY, quakeAmtZ);
            if (mUseDelta == true) {
                // With delta, the decay is scaled by frame time; without it, it is per frame. With
                // 0.925 per frame, an intensity of 4 falls below 0.001 in about 106 frames.
                mShake *= Mathf.Pow(mShakeSpeed, Time.deltaTime * 60f);
            }
            else {
                mShake *= mShakeSpeed;
            }
            if (mShake < 0.001f) {
                mShake = 0;
            }
        }
    }
    public void shakeCamera(float intensity, float speed = 0.925f, bool delta = false) {
        mShake = intensity;
        mShakeSpeed = speed;
        mUseDelta = delta;
    }
}
