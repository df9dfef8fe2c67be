/*
 * Runs one pooled obstacle through its life: spawn, grow-in, collider toggling near the player,
 * then fade-out or explosion. spawn resets per-use state from a SpawnParam, enables the one shape
 * component matching the type and starts the obstacle at near-zero scale. Update grows it to
 * actualScale, then calls initCollider to apply rotation and spawn velocity, and from then on
 * checkWithinPlayerRange switches the shape collider by distance to the player. The Player,
 * ObstacleManager, CirclePath and GravityEffect references are static, found by scene object name
 * and shared by every instance. Event handlers freeze and restore velocity around player death,
 * and Explode scores, plays pooled effects and hands the object to ObstacleManager.
 */
using UnityEngine;
using System;

public class Obstacle : MonoBehaviour {

	public bool rotate = false;
	public bool middle = false;
	private static CirclePath circlePath = null;
	public bool needsPhysicsReset;
	public bool isSuperBlack;
	public bool playerTouching;
	public bool allBlack;
    public bool suckedIn;
    public bool gravityEffected;
    /// <summary>
    /// Once set, checkWithinPlayerRange keeps the collider on and returns early until no spikes
    /// remain and the black hole is off.
    /// </summary>
    bool forceColliderEnabled;
    public float angle;
    bool extraPoints;
    public bool playerDied;

    /// <summary>
    /// Compared with the distance from the world origin, not from the player; beyond it and off
    /// camera, the obstacle starts fading out.
    /// </summary>
    const float MAX_DISTANCE = 70f;

    /// <summary>
    /// Kept current by OnBecameVisible and OnBecameInvisible; starts true so a new obstacle is not
    /// treated as off screen.
    /// </summary>
    bool isVisibleByCamera = true;

    /// <summary>
    /// Once set, Update fades the sprite every frame and growth stops.
    /// </summary>
    bool readyForDelete;

	public bool leftGravityField=false;
	public bool isGrowing=true;

    /// <summary>
    /// Cached collider state so setColliderEnabled only calls the shape component on a change;
    /// initCollider clears it to force a call.
    /// </summary>
    bool isColliderEnabled = true;

	float rotZ=0f;

	public float dist;
	float timeAlive;

    /// <summary>
    /// Taken from the SpawnParam but put on the rigidbody only when growth finishes.
    /// </summary>
    Vector3 velocity;

	public float timeSincePlayerContact;
	public bool isSpecial;

    static ObstacleManager obstacleManager;

    public SpawnParam.ObstacleType currentType;
    static Player player;
    GameObject innerCircle;

    bool active;
    public bool isDestroyer;

    public bool velocityEffectedByGravity;

    float rotationalVelocityAroundPath;
    static GravityEffect gravityEffect;

    Vector3 velocityBeforePlayerDied;

    SpriteRenderer sprite;
    Rigidbody2D rb;

    /// <summary>
    /// Target scale for the grow-in; spawn recomputes it for each use.
    /// </summary>
    public float actualScale=1f;
    public float alpha = 1f;

	void Awake () {
		
	}

	/// <summary>
	/// The scene lookups run only while the shared static references are still unset, so later
	/// instances reuse them.
	/// </summary>
	void Start () {
		rb = gameObject.GetComponent<Rigidbody2D> ();
		if (!gravityEffect) {
			gravityEffect = GameObject.Find ("GravityBoundingCircle").GetComponent<GravityEffect> ();
		}
		if (!obstacleManager) {
			obstacleManager = GameObject.Find ("Main").GetComponent <ObstacleManager> ();
		}

        velocityBeforePlayerDied = Vector3.zero;

        if (!player) {
            player = GameObject.Find("Player").GetComponent <Player>();
        }
        if (!circlePath) {
            circlePath = GameObject.Find("CirclePath").GetComponent<CirclePath>();
        }

        sprite = gameObject.GetComponent<SpriteRenderer>();
        EventManager.Instance.AddListener<GameEventType.FinishedComboEvent>(OnFinishedCombo);
        EventManager.Instance.AddListener<GameEventType.JumpStarted>(OnJumpStarted);
        EventManager.Instance.AddListener<GameEventType.ShieldStatusChanged>(OnShieldChanged);
        EventManager.Instance.AddListener<GameEventType.PowerupCollectedEvent>(OnPowerupCollected);
        EventManager.Instance.AddListener<GameEventType.ScoreIncreasedEvent>(OnScoreIncreased);
        EventManager.Instance.AddListener<GameEventType.EarnedExtraLife>(OnEarnedExtraLife);
        EventManager.Instance.AddListener<GameEventType.PlayerDiedEvent>(OnPlayerDied);

        velocityBeforePlayerDied = Vector3.zero;

	}

    /// <summary>
    /// Restores the speed saved by OnPlayerDied; spawn zeroes the saved value, so an obstacle
    /// spawned after the death stays at rest.
    /// </summary>
    void OnEarnedExtraLife(GameEventType.EarnedExtraLife e) {
        if (rb.IsSleeping()) {
            rb.WakeUp();
        }

        rb.velocity = velocityBeforePlayerDied;
       
        playerDied = false;
    }

    /// <summary>
    /// Update returns early while playerDied is set, so growth, fading and damping all pause until
    /// an extra life clears it.
    /// </summary>
    void OnPlayerDied(GameEventType.PlayerDiedEvent e) {
        playerDied = true;

        velocityBeforePlayerDied = rb.velocity;
        rb.velocity = Vector3.zero;
    }

    /// <summary>
    /// Obstacles spawned faint (alpha 0.25) turn fully opaque and white on any score increase once
    /// they have lived over half a second. The tint from the spawn colour is dropped.
    /// </summary>
    void OnScoreIncreased(GameEventType.ScoreIncreasedEvent e) {
        if (alpha < 0.5f && timeAlive > 0.5f) {
            alpha = 1f;
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        }
    }

    void OnPowerupCollected(GameEventType.PowerupCollectedEvent e) {
    }

    void OnShieldChanged(GameEventType.ShieldStatusChanged e) {
    }

    void determineSwitch() {
    }

    void OnFinishedCombo(GameEventType.FinishedComboEvent e) {
        if (!gameObject.activeInHierarchy) {
            return;
        }
    }

    void OnJumpStarted(GameEventType.JumpStarted e) {
        if (!gameObject.activeInHierarchy) {
            return;
        }
    }

    /// <summary>
    /// Runs from Explode and on every fading frame, so it must be repeatable; clearing the
    /// reference makes later calls do nothing.
    /// </summary>
    void removeInnerCircle() {
        // Unparenting before deactivating keeps the pooled inner circle from staying attached to
        // this obstacle when it is reused. Dropping the reference keeps later frames of a fade
        // from taking back the circle once another obstacle has it.
        if (extraPoints && innerCircle != null) {
            innerCircle.transform.SetParent(null);
            innerCircle.SetActive(false);
            innerCircle = null;
        }
    }

    /// <summary>
    /// Inactive obstacles return at once, so an obstacle already handed back to the pool cannot
    /// score or explode again.
    /// </summary>
    public void Explode(bool earnPoints = true) {
        if (!gameObject.activeInHierarchy) {
            return;
        }

        removeInnerCircle();

        GameObject spriteExplosion=null;

        // If the pool yields nothing, no explosion sprite is shown but scoring and the hand-back
        // still run.
        if (PoolManager.spriteExplosionPool.TryGetNextObject(transform.position, Quaternion.identity, out spriteExplosion, false)) {
            if (spriteExplosion) {
                spriteExplosion.SetActive(true);
                spriteExplosion.GetComponent<ExplosionSprite>().setScale(transform.localScale.x);

                if (isSuperBlack) {
                    spriteExplosion.GetComponent<ExplosionSprite>().setColor(new Color(0f, 0f, 0f, 1f));
                }
                else {
                    spriteExplosion.GetComponent<ExplosionSprite>().setColor(new Color(1f, 1f, 1f, 1f));
                }
            }
        }

        // Super black pays SUPER_BLACK_POINTS; white pays WHITE_POINTS, or 5 with extra points,
        // then the multiplier applies: an extra-points circle at multiplier 3 earns 15.
        if (earnPoints) {
            int earnedPoints = 0;
            
            if (isSuperBlack) {
                earnedPoints = Player.SUPER_BLACK_POINTS;
            }
            else {
                earnedPoints = Player.WHITE_POINTS;
                if (extraPoints) {
                    earnedPoints = 5;
                }
            }

            earnedPoints *= player.getScoreMultiplier();


            player.increaseScore(earnedPoints);

            // Unsquared distance, sent with the event together with the obstacle's path angle and
            // distance.
            float playerDist = (player.transform.position - transform.position).magnitude;

            EventManager.Instance.TriggerEvent(new GameEventType.ScoreIncreasedEvent(angle, dist, earnedPoints, isSuperBlack, playerDist, transform.position, extraPoints));
        }

        GameObject particleExplosion = null;

        if (PoolManager.obstacleExplosionPool.TryGetNextObject(transform.position, Quaternion.identity, out particleExplosion, false)) {
            if (particleExplosion) {
                particleExplosion.GetComponent<ParticleSystem>().Play();
            }
        }

        // Called whether or not points were earned, so the manager always learns the obstacle is
        // gone.
        obstacleManager.ObstacleExploded(gameObject, earnPoints);
	}

    void OnTriggerEnter2D(Collider2D other) {

    }

    /// <summary>
    /// Relies on all four shape components being present on the same GameObject; only the enabled
    /// ones are told to disable their type.
    /// </summary>
    void DisableObstacleTypes() {
        if (gameObject.GetComponent<CircleObstacle>().enabled) {
            gameObject.GetComponent<CircleObstacle>().DisableObstacleType();
        }

        if (gameObject.GetComponent<RectObstacle>().enabled)
        {
            gameObject.GetComponent<RectObstacle>().DisableObstacleType();
        }

        if (gameObject.GetComponent<TriangleObstacle>().enabled) {
            gameObject.GetComponent<TriangleObstacle>().DisableObstacleType();
        }

        if (gameObject.GetComponent<TubeObstacle>().enabled) {
            gameObject.GetComponent<TubeObstacle>().DisableObstacleType();
        }

    }

	/// <summary>
	/// Leaves the obstacle inactive with no type, which is the pooled resting state.
	/// </summary>
	public void init(){
		tag = "Obstacle";
        active = false;
        DisableObstacleTypes();
        currentType = SpawnParam.ObstacleType.NONE;
        gameObject.SetActive(false);
	}

    void onGravityEffectExpired() {
       
    }

    /// <summary>
    /// Super black obstacles become kinematic, so collisions do not push them; others stay dynamic
    /// with no gravity, drag or leftover motion.
    /// </summary>
    void resetRigidBody(){
        if (isSuperBlack)
        {
            rb.isKinematic = true;
        }
        else
        {
            rb.isKinematic = false;
        }
        rb.velocity = Vector2.zero;
        rb.angularVelocity = 0f;
        rb.inertia = 0f;
        rb.angularDrag = 0f;
        rb.gravityScale = 0f;
        if (rb.IsSleeping())
        {
            rb.WakeUp();
        }
    }

    /// <summary>
    /// Only the component matching currentType is called; with type NONE nothing is called, but the
    /// cache still updates.
    /// </summary>
    void setColliderEnabled(bool enabled) {
        if (isColliderEnabled == enabled) {
            return;
        }
        isColliderEnabled = enabled;
        if (currentType == SpawnParam.ObstacleType.CIRCLE){

            gameObject.GetComponent<CircleObstacle>().EnableCollider(enabled);
        }
        else if (currentType == SpawnParam.ObstacleType.SQUARE){
            gameObject.GetComponent<RectObstacle>().EnableCollider(enabled);
        }
        else if (currentType == SpawnParam.ObstacleType.TRIANGLE)
        {
            gameObject.GetComponent<TriangleObstacle>().EnableCollider(enabled);
        }
        else if (currentType == SpawnParam.ObstacleType.TUBE){
            gameObject.GetComponent<TubeObstacle>().EnableCollider(enabled);
        }
    }

    void initCollider(){
        // spawn sets the cache to true, so it is cleared here to make the next call actually
        // enable the shape collider.
        isColliderEnabled = false;

        setColliderEnabled(true);
        resetRigidBody();
        // Matches the Euler rotation spawn gives the transform; triangles use their own rotZ
        // instead.
        rb.rotation = -angle;

        if (currentType == SpawnParam.ObstacleType.TRIANGLE) {
            rb.rotation = rotZ;
        }

        rb.velocity = velocity;
    }

    /// <summary>
    /// Clears all per-use flags first because the object is reused from a pool and keeps whatever
    /// the previous use left behind.
    /// </summary>
    public void spawn(SpawnParam p, bool alphaOnly){

        allBlack = p.allBlack;

        suckedIn = false;
        gravityEffected = false;
        forceColliderEnabled = false;
        isColliderEnabled = true;
        playerDied = false;

        leftGravityField = false;

        velocityEffectedByGravity = false;

        isGrowing = true;
        active = true;

        velocityBeforePlayerDied = Vector3.zero;
        readyForDelete = false;

        velocity = p.velocity;

		rotZ=p.rotZ;
		timeAlive = 0f;

        if (!player) {
            player = GameObject.Find("Player").GetComponent<Player>();
        }

        isSuperBlack = p.superBlack;

        innerCircle = null;
        extraPoints = false;

        if (player.getScore() >= 10 && !isSuperBlack && p.type == SpawnParam.ObstacleType.CIRCLE) {
            // Range(0, 100) returns 0 to 99, so values 91 to 99 give extra points: 9 chances in
            // 100.
            extraPoints = UnityEngine.Random.Range(0, 100) > 90;

            if (extraPoints) {
                if (PoolManager.extraPointCirclePool.TryGetNextObject(transform.position, Quaternion.identity, out innerCircle, false)) {
                    if (innerCircle) {
                        transform.localScale = new Vector3(1f, 1f, 1f);
                        innerCircle.transform.SetParent(gameObject.transform);
                        innerCircle.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                    }
                    else {
                        extraPoints = false;
                    }
                }
                else {
                    extraPoints = false;
                }
            }
        }

        currentType = p.type;

        DisableObstacleTypes();

        if (p.type == SpawnParam.ObstacleType.CIRCLE){
            
            gameObject.GetComponent<CircleObstacle>().enabled = true;
            
            gameObject.GetComponent<CircleObstacle>().spawn();
        }
        else if (p.type == SpawnParam.ObstacleType.SQUARE){
            gameObject.GetComponent<RectObstacle>().enabled = true;
        }
        else if (p.type == SpawnParam.ObstacleType.TRIANGLE)
        {
            gameObject.GetComponent<TriangleObstacle>().enabled = true;
        }
        else if (p.type == SpawnParam.ObstacleType.TUBE){

            gameObject.GetComponent<TubeObstacle>().enabled = true;
        }
        isSpecial = false;
        timeSincePlayerContact = 0f;

        playerTouching = false;
        // Restarts the grow-in from almost zero, matching the transform scale set below.
        tempScale = 0.001f;

        needsPhysicsReset = true;
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

        gameObject.layer = LayerMask.NameToLayer("ObstacleLayer");

        if (isSuperBlack) {
            GetComponent<SpriteRenderer>().sortingLayerName = "BlackObstacleLayer";
        }
        else {
            GetComponent<SpriteRenderer>().sortingLayerName = "ObstacleLayer";
        }

        isDestroyer = p.isDestroyer;

        // Overwritten in steps below: super black keeps p.scale.x, other obstacles get a size from
        // their distance to the path, and extra-points circles end at 1.75.
        actualScale = p.scale.x;

        if (extraPoints) {
            actualScale = 1f;
        }

        transform.localScale = new Vector3(0.001f, 0.001f, 1f);

        transform.position = p.pos;
        transform.rotation = Quaternion.Euler(new Vector3(0, 0,-p.spawnAngle));

        if (p. type == SpawnParam.ObstacleType.TRIANGLE) {
            transform.rotation = p.rot;
        }

        angle = p.spawnAngle;
        dist = p.distance;
        rotationalVelocityAroundPath = p.rotationalVelocityAroundPath;



        if (alphaOnly) {
            alpha = .25f;
            GetComponent<SpriteRenderer>().color = new Color(p.color.r,p.color.g,p.color.b,.25f);
        }
        else {
            alpha = 1f;
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        }

        if (!isSuperBlack) {
            if (!circlePath) {
                circlePath = GameObject.Find("CirclePath").GetComponent<CirclePath>();
            }

            // Distance outside the path radius, clamped to 1 to 12 so it stays inside
            // convertToRange's source range. With magnitude 14 and radius 15 it is -1 and becomes
            // 1.
            float distFromPath = (transform.position.magnitude - circlePath.getRadius());

            if (distFromPath < 1f) {
                distFromPath = 1f;
            }
            if (distFromPath > 12f) {
                distFromPath = 12f;
            }

            actualScale = ExtensionMethods.convertToRange(distFromPath, 1f, 12f, 1.5f, 0.8f);
        }
        
        if (extraPoints) {
            actualScale = 1.75f;
        }

	}

    /// <summary>
    /// Shortest angle between two directions in degrees, from 0 to 180: for 350 and 10, 340 mod 360
    /// is 340, so the result is 360 - 340 = 20.
    /// </summary>
    int distance(int alpha, int beta) {
        int phi = Mathf.Abs(beta - alpha) % 360;       // This is either the distance or 360 - distance
        int distance = phi > 180 ? 360 - phi : phi;

        return distance;
    }

    /// <summary>
    /// Thresholds are squared distances: 30 and 60 mean about 5.5 and 7.7 units. The gap between
    /// enabling and disabling keeps the collider from flickering at one boundary.
    /// </summary>
    void checkWithinPlayerRange() {

        // Off-screen white obstacles lose their collider at once; super black ones go on to the
        // forced checks.
        if (!isVisibleByCamera && !isSuperBlack) {
            if (isColliderEnabled) {
                setColliderEnabled(false);
            }
            return;
        }

        float distToPlayer = (player.transform.position - gameObject.transform.position).sqrMagnitude;

        // && binds tighter than ||, so an active black hole alone qualifies; 1000 squared means
        // about 31.6 units.
        if (isSuperBlack && Player.framesSinceExplosion >=0 && !forceColliderEnabled || Player.blackHole) {
            if (distToPlayer < 1000f) {
                forceColliderEnabled = true;

                if (!isColliderEnabled) {
                    setColliderEnabled(true);
                }
            }
        }

        
        if (forceColliderEnabled) {
            if (Spike.spikesInScene <= 0 && !Player.blackHole) {
                forceColliderEnabled = false;
            }
            else {
                return;
            }
        }

        if (!isVisibleByCamera && !forceColliderEnabled) {
            if (isColliderEnabled) {
                setColliderEnabled(false);
            }
            return;
        }

        float enableColliderdist = 30f;
        float disableColliderDist = 60f;

        if (!isSuperBlack) {
            if (Player.magnetEnabled) {
                enableColliderdist = 80f;
                disableColliderDist = 100f;
            }
        }

        if (currentType == SpawnParam.ObstacleType.TUBE) {
            enableColliderdist = 100f;
            disableColliderDist = 150f;
        }

        if (!isColliderEnabled && distToPlayer < enableColliderdist) {
            setColliderEnabled(true);
        }
        else if (isColliderEnabled && distToPlayer > disableColliderDist) {
            setColliderEnabled(false);
        }
    }

    void OnBecameVisible() {
        isVisibleByCamera = true;
    }

    void OnBecameInvisible() {
        isVisibleByCamera = false;
    }

    float tempScale = .001f;

	// Update is called once per frame
	void Update () {

        if (!active) {
            return;
        }

        if (playerDied) {
            return;
        }

        if (gameObject.activeInHierarchy) {
            // Uses the distance from the origin and not from the player; both conditions are
            // needed, so a far obstacle that is still visible stays.
            if (transform.position.magnitude > MAX_DISTANCE && !isVisibleByCamera) {
                readyForDelete = true;
            }

            if (!Player.blackHole && suckedIn) {
                readyForDelete = true;
            }

            if (readyForDelete) {
                removeInnerCircle();
                // Alpha drops by 15 percent a frame: from 1 it falls below 0.05 after 19 frames,
                // so the fade length depends on frame rate.
                sprite.color = new Color(1, 1, 1, sprite.color.a*0.85f);
                if (sprite.color.a < 0.05f) {
                    obstacleManager.SetObstacleInactive(gameObject);
                }
            }
        }


        // Damping runs only while speed exceeds 2; each frame scales it by 0.975, and once it
        // falls below 2 the flag clears and damping stops.
        if (!isSuperBlack && velocityEffectedByGravity) {
            if (!gravityEffect.enabled || leftGravityField) {
                if (rb.velocity.sqrMagnitude > 4) {
                    rb.velocity *= 0.975f;
                    if (rb.velocity.sqrMagnitude < 2.0 * 2.0) {
                        velocityEffectedByGravity = false;
                    }
                }
            }
        }

		timeAlive += Time.deltaTime;
        timeSincePlayerContact += Time.deltaTime;

        // Both branches add 0.027 per 60 Hz frame of unscaled time, so growth ignores time scale:
        // from 0.001 to 1.5 takes about 56 frames, roughly 0.93 seconds.
        if (isGrowing) {
            if(tempScale < actualScale && !readyForDelete) {

                if (GameManager.tutorialModeOn()) {
                    tempScale += 0.027f * Time.unscaledDeltaTime * 60f;
                }
                else {
                    tempScale += 0.027f * Time.unscaledDeltaTime * 60f;
                }

                // Snapping to actualScale stops overshoot; rotation and spawn velocity reach the
                // rigidbody only here.
                if (tempScale >= actualScale) {
                    tempScale = actualScale;
                    initCollider();
                    isGrowing = false;
                }

                transform.localScale = new Vector3(tempScale, tempScale, 1f);
                // Alpha follows the grow-in, going from 0 at zero scale to 1 at full size.
                sprite.color = new Color(sprite.color.r,  sprite.color.g, sprite.color.b, ExtensionMethods.convertToRange(tempScale, 0f, actualScale, 0f, 1f));
            }
        }
        else {
            // Collider management by distance starts only after growth has finished.
            checkWithinPlayerRange();
        }
	}
}
