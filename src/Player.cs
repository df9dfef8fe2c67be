/*
 * Moves the player around a ring centred on the world origin, scores its contacts, and handles
 * death and a single revival. Each frame, Update eases the squash-and-stretch offsets and counts
 * down timers, then calls updatePlayerPositionWithRotation. That method turns key or touch input
 * into angular speed and scales the angle step by the ring's base radius over the jump-extended
 * radius. It wraps the angle at 360 to raise the score multiplier and places the transform with
 * sin and cos. The trigger callbacks sort contacts into ordinary obstacles, super-black obstacles
 * and pickups; a super-black hit that can't be survived pauses movement and kills the player a
 * frame later unless another contact clears the pause. Records are read from EncryptedPlayerPrefs
 * in Start and written back when a run beats them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{
	public const bool DEV_GOD_MODE = false;

	/// <summary>
	/// Squash amount written to yScaleTest on a bounce, and the factor applied to the death
	/// explosion's scale.
	/// </summary>
	private const float bounciness = 1.5f;
	private const float ANGLE_ACCEL = 0.25f;
	/// <summary>
	/// Clamp on playerAngleVel, in degrees per 60 fps frame, before the ring-radius scaling.
	/// </summary>
	private const float MAX_PLAYER_VEL = 5.0f;
	private const bool GOD_MODE = true;
	private const float MAX_INVINCIBLE_TIME = 6.5f;
	/// <summary>
	/// Amount yScaleTest loses per 60 fps frame: a bounce of 1.5 takes about 56 frames to settle
	/// back to 0.
	/// </summary>
	private const float bounce_retract_ammt = 0.027f;

	public bool droppedFromBlast = true;
	public float last_pos;
	public float touchCenterX;
	public bool playerDied;
	public float jumpModifier;
	public float jumpVel;
	private float jumpModiferAtDeath;
	public bool isBlasting;
	public static bool blackHole;

	public ComboSquare comboSquare;
	public GameObject leftEye;
	public GameObject rightEye;
	public GameObject mouth;

	private bool pausePlayerMovement;

	public GameObject spikes;
	public GameObject spikesOutline;
	public GameObject playerOutline;
	public GameObject HandsAndFeet;
	public GameObject outlineSpinner;

	public bool hasBeenPickedUp;
	private bool firstUpdate;
	private float previousJumpVel;
	private float lastActualPlayerVel;
	private float lastJumpVel;

	public float xScaleTest;
	public float yScaleTest;

	public const float NORMAL_SCALE = 1.0f;
	public float targetScale2 = NORMAL_SCALE;

	public float playerDistance;
	public float actualPlayerVel;
	public bool megaJumping;
	private bool beatPreviousFarthestDistance;
	private bool reverseDirection;
	public GameObject comboText;
	public int comboMultiplier;
	private int playerFarthestDistance;
	private int score;
	private AudioManager audio;
	private int scoreMultiplier = 1;
	public int jumpCombo = 1;
	public static int playerHighScore;
	private bool alreadyEarnedSecondLife;
	/// <summary>
	/// Seconds counted down with unscaled time; while it is positive, setPlayerDead returns early,
	/// and above 1.0 every trigger contact is ignored.
	/// </summary>
	private float extraLifeInvincibilityTime;
	public bool beatPreviousHighScore;
	private float runPlayTime;
	/// <summary>
	/// Replaced in Start by the stored record, which defaults to 1.
	/// </summary>
	private int highestMultiplier = 12;
	public int currentLevel = 1;
	public bool jumpStartedFromObstacle;

	public bool shieldEnabled;

	public const int WHITE_POINTS = 1;
	public const int HOLLOW_POINTS = 1;
	public const int BONUS_JUMP_POINTS = 1;
	public const int SUPER_BLACK_POINTS = 1;

	private Rigidbody2D playerRigidBody;
	private float hack;
	AdManager adManager;

	public static bool magnetEnabled = false;

	private Color oldColor;
	private Color newColor;
	private float colorT = 1.0f;

	public float playerAngleAccel;
	public float playerAngleVel;
	public float playerAngle;
	private int numObstaclesDestroyed;
	public float jumpMultiplier = 1.0f;
	/// <summary>
	/// Multiplier on each angle step; 1.0 is normal. Values above 1.0 let black contacts be
	/// survived, and above 1.1 the effect is removed on a black-part hit.
	/// </summary>
	public float thunderbolt = 1.0f;
	private CameraLogic cameraObj;
	private CirclePath circlePath;
	public CircleCollider2D playerCollider;
	public float specialInvincibleTime;
	public bool mushroomActive = false;
	public Vector2 actualPlayerPos;
	private ParticleSystem ps;
	public SpriteRenderer playerSprite;
	public GameObject playerSpriteGO;
	private int currentFarthestDistance;
	/// <summary>
	/// -1 means idle; once another script sets it to 0, Update counts it to 1 and 2, then back to
	/// -1.
	/// </summary>
	public static int framesSinceExplosion = -1;
    /// <summary>
    /// Update resets this to false every frame, so the single-input branch in
    /// updatePlayerPositionWithRotation is the one taken.
    /// </summary>
    private bool ALLOW_MULTPLE_INPUT;
    private bool hasAchievedHighestMultiplier;
    public int phase = 1;
    public bool blastedNoCollision;
    private int highestPhase = 1;
    private bool optedOut;
	private bool beatHighestPhase;

    public int getScoreMultiplier()
    {
        return scoreMultiplier;
    }

	public int getNumObstaclesDestroyed()
	{
		return numObstaclesDestroyed;
	}

	public int getHighestScore()
	{
		return playerHighScore;
	}
	public bool achievedHighScore()
	{
		return beatPreviousHighScore;
	}

	public bool achievedHighPhase()
	{
		return beatHighestPhase;
	}

	public int getScore()
	{
		return score;
	}

	public bool achievedHighestLeap()
	{
		return beatPreviousFarthestDistance;
	}

	public int getHighestDistanceCurrentSession()
	{
		return currentFarthestDistance;
	}

	public int getHighestDistanceAllTime()
	{
		return playerFarthestDistance;
	}

	public int getHighestMultiplierAllTime()
	{
		return highestMultiplier;
	}

    public bool achievedHighestMultiplier()
    {
        return hasAchievedHighestMultiplier;
    }

	public int getCurrentRunTimeSeconds()
	{
		return (int)runPlayTime;
	}

	public bool optedInThisRun()
	{
		return alreadyEarnedSecondLife;
	}

	public bool optedOutThisRun()
	{
		return optedOut;
	}

	private ParticleSystem playerExplosionPS;
    private TrailRenderer trail;

	public void setOutlineColor(Color bg)
	{
		// Multiplying a Color by a float scales all four channels, so the player outline's alpha
		// also becomes 0.8 of the background's alpha; the spikes outline keeps its own alpha.
		Color c = bg * .8f;
		playerOutline.GetComponent<SpriteRenderer>().color = c;

		float oldAlpha = spikesOutline.GetComponent<SpriteRenderer>().color.a;
		spikesOutline.GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, oldAlpha);
	}

    // Use this for initialization
    void Start()
    {
		phase = 1;
		optedOut = false;
		leftEye.SetActive(false);
		rightEye.SetActive(false);

        firstUpdate = true;
        playerRigidBody = this.gameObject.GetComponent<Rigidbody2D>();
        blackHole = false;
        trail = this.gameObject.GetComponent<TrailRenderer>();
		outlineSpinner.SetActive(false);

		// Static fields outlive scene reloads in Unity, so they are reset here for each new run.
		Player.magnetEnabled = false;
		Spike.spikesInScene = 0;
		framesSinceExplosion = -1;
		droppedFromBlast = true;
		megaJumping = false;
		blastedNoCollision = false;

		shieldEnabled = false;

		playerCollider = GetComponent<CircleCollider2D>();
		audio = GameObject.Find("AudioGameObject").GetComponent<AudioManager>();
		adManager = GameObject.Find("Main").GetComponent<AdManager>();
		playerExplosionPS = GameObject.Find("PlayerExplosion").GetComponent<ParticleSystem>();
		score = 0;
		jumpCombo = 1;
        numObstaclesDestroyed = 0;
		runPlayTime = 0.0f;
		thunderbolt = 1.0f;
		extraLifeInvincibilityTime = 0.0f;
		alreadyEarnedSecondLife = false;
		jumpModiferAtDeath = 0.0f;

		// jumpModifier is assigned after ApplyEffect, so 12 is the starting value whatever that
		// call wrote.
		this.gameObject.AddComponent<JumpPickup>().ApplyEffect();
		jumpModifier = 12.0f;
        jumpVel = 0.0f;
		EventManager.Instance.AddListener<GameEventType.EarnedExtraLife>(OnEarnedExtraLife);
		EventManager.Instance.AddListener<GameEventType.PlayerDiedEvent>(OnPlayerDied);
		EventManager.Instance.AddListener<GameEventType.GameStartedEvent>(OnGameStarted);

		playerSprite = GameObject.Find("PlayerSprite").GetComponent<SpriteRenderer>();
		playerSpriteGO.SetActive(false);
		ps = GameObject.Find("InvinciblePS").GetComponent<ParticleSystem>();
		ps.gameObject.SetActive(false);
		mushroomActive = false;

		beatPreviousHighScore = false;
		// Records default to distance 0, multiplier 1 and phase 1 when nothing has been stored
		// yet.
		playerHighScore = EncryptedPlayerPrefs.GetInt("score", 0);

		beatPreviousFarthestDistance = false;
		playerFarthestDistance = EncryptedPlayerPrefs.GetInt("distance", 0);

        hasAchievedHighestMultiplier = false;
        highestMultiplier = EncryptedPlayerPrefs.GetInt("multiplier", 1);

		beatHighestPhase = false;
		highestPhase = EncryptedPlayerPrefs.GetInt("phase", 1);

        currentFarthestDistance = 0;

        EventManager.Instance.AddListener<GameEventType.FinishedComboEvent>(OnFinishedCombo);
		EventManager.Instance.AddListener<GameEventType.JumpStarted>(OnJumpStarted);
		EventManager.Instance.AddListener<GameEventType.NewLevelReached>(OnNewPhase);
		
        hasBeenPickedUp = false;
		comboMultiplier = 0;
		circlePath = GameObject.Find("CirclePath").GetComponent<CirclePath>();
		// Many per-frame steps below are tuned per 60 fps frame and scaled by Time.deltaTime * 60.
		Application.targetFrameRate = 60;
		playerAngleAccel = playerAngleVel = 0;
		playerAngle = 0.1f;
        cameraObj = GameObject.Find("Main Camera").GetComponent<CameraLogic>();
    }

	private void OnNewPhase(GameEventType.NewLevelReached e)
	{
		// Runs when the reported level passes the stored best. It saves the value of phase and
		// sets the flag that achievedHighPhase returns.
		if(e.levelNumber > highestPhase)
		{
			highestPhase = phase;
			EncryptedPlayerPrefs.SetInt("phase", highestPhase);
			beatHighestPhase = true;
		}
	}

	private void OnGameStarted(GameEventType.GameStartedEvent e)
	{
		leftEye.SetActive(true);
		rightEye.SetActive(true);
		leftEye.GetComponent<EyeMovement>().setLarge(false);
		rightEye.GetComponent<EyeMovement>().setLarge(false);
		playerSpriteGO.SetActive(true);
	}

	private void OnJumpStarted(GameEventType.JumpStarted e)
	{
		if(e.bonus)
			increaseScore(Player.BONUS_JUMP_POINTS);
	}

    private void OnFinishedCombo(GameEventType.FinishedComboEvent e)
    {
    }

    public void increaseScore(int points)
	{
        // Every call counts as a destroyed obstacle, including the bonus-jump points from
        // OnJumpStarted.
        numObstaclesDestroyed++;
        score += points;
        // The flag is reset only in Start, so the event fires at most once per run. For example,
        // with a high score of 10, the event fires on reaching 11 but not on reaching 12.
        if (score > playerHighScore && !beatPreviousHighScore)
        {
            beatPreviousHighScore = true;
            EventManager.Instance.TriggerEvent(new GameEventType.NewHighScoreReachedEvent());
        }
    }

    public bool isPlaying()
    {
        // False before any run time has built up, after death, while timeScale is 0, and in the
        // main menu.
        return runPlayTime > 0.0f && !playerDied && Time.timeScale > 0.0f && !GameManager.inMainMenu();
    }

    public bool isNewInvincible()
    {
        // The player counts as invincible while rising (positive jumpVel) or while the mushroom
        // effect is active.
        if (jumpVel > 0.0f || mushroomActive)
            return true;

        return false;
    }

	private void enableShield(bool enable)
	{
	}

	// Update is called once per frame
	void Update()
	{
		if (GameManager.inMainMenu())
			return;

		if (framesSinceExplosion >= 0)
		{
			framesSinceExplosion += 1;
			if (framesSinceExplosion >= 2)
				framesSinceExplosion = -1;
		}

		ALLOW_MULTPLE_INPUT = false;

		//update "last" variables
		previousJumpVel = jumpVel;

		// Falling faster than -0.1 breaks the jump combo.
		if (jumpVel < -0.1f)
		{
			jumpCombo = 1;
		}

		// Once the player falls after a blast, the shield window ends: isShieldOn treats
		// !droppedFromBlast as shielded.
		if (jumpVel < 0.0f && !droppedFromBlast && !isBlasting)
		{
			droppedFromBlast = true;
            Debug.Log("dropped from blast");
		}

		// Position puts angle 0 at the top and runs clockwise, and Unity's positive z is
		// counterclockwise. Rotating by the negative angle therefore keeps local up pointing away
		// from the ring centre.
		transform.rotation = Quaternion.Euler(new Vector3(0, 0, -playerAngle));

		if (transform.localScale.x != targetScale2)
			transform.localScale = new Vector3(targetScale2, targetScale2);

		// The sprite scale is 1 plus each offset. A bounce sets yScaleTest to 1.5, giving a
		// 2.5-high sprite that shrinks back over the following frames.
		Vector3 newscale = new Vector3(1 + xScaleTest, 1 + yScaleTest);
		playerSprite.gameObject.transform.localScale = newscale;

        if (yScaleTest > 0)
        {
			// Unscaled time lets the bounce settle even while timeScale is 0.
			yScaleTest -= bounce_retract_ammt * Time.unscaledDeltaTime * 60;
			if (yScaleTest < 0)
				yScaleTest = 0;
        }
        if(xScaleTest > 0)
        {
			xScaleTest -= 0.01f * Time.unscaledDeltaTime * 60;
			if (xScaleTest < 0)
				xScaleTest = 0;
        }

		lastActualPlayerVel = actualPlayerVel;
        lastJumpVel = jumpVel;

		if (extraLifeInvincibilityTime > 0.0f)
		{
			extraLifeInvincibilityTime -= Time.unscaledDeltaTime;
		}

		// Turns the invincibility particle object off once all of its particles have finished.
		if(ps.gameObject.activeInHierarchy && !ps.IsAlive())
		{
			ps.gameObject.SetActive(false);
		}


		if (!playerDied)
		{
			if (!pausePlayerMovement)
				updatePlayerPositionWithRotation();

			// Scaled time, so paused time is not counted toward the run time.
			runPlayTime += Time.deltaTime;
		}
	}

	private void AddJump()
	{
		// Reuses the existing JumpPickup component if there is one, instead of adding a duplicate.
		// OnTriggerEnter2D clears jumpStartedFromObstacle first, so it stays true only when this
		// runs during that contact.
		JumpPickup checkpickup = this.gameObject.GetComponent<JumpPickup>();

		jumpStartedFromObstacle = true;

		if (checkpickup)
		{
			checkpickup.ApplyEffect();
		}
		else
		{
			this.gameObject.AddComponent<JumpPickup>().ApplyEffect();
		}
	}

	private void OnEarnedExtraLife(GameEventType.EarnedExtraLife e)
	{
		// A revival happens once per run. It sets a 0.5 s grace period, a small upward jumpVel,
		// and the mushroom effect.
		if (!alreadyEarnedSecondLife)
		{
			pausePlayerMovement = false;
			alreadyEarnedSecondLife = true;

			playerDied = false;
			extraLifeInvincibilityTime = 0.5f;
			this.gameObject.GetComponent<JumpPickup>().ApplyEffect();
			// Runs after ApplyEffect so the jump height saved at death wins over whatever the
			// pickup set.
			this.jumpModifier = jumpModiferAtDeath;
			jumpVel = 0.6f;
			playerSpriteGO.SetActive(true);
			playerSprite.enabled = true;
			rightEye.SetActive(true);
			leftEye.SetActive(true);

			MarioMushroom checkmushroom = this.gameObject.GetComponent<MarioMushroom>();
			if (checkmushroom)
			{
				checkmushroom.ApplyEffect();
			}
			else
			{
				gameObject.AddComponent<MarioMushroom>().ApplyEffect();
			}
		}
	}

	public void saveHighScores()
	{
		// The run's score is reported either way; prefs are written only when the record is
		// beaten.
		if (score > playerHighScore)
		{
			EncryptedPlayerPrefs.SetInt("score", score);
			playerHighScore = score;
			SocialManager.reportScore(playerHighScore);
		}
		else
		{
			SocialManager.reportScore(score);
		}

		if (currentFarthestDistance > playerFarthestDistance)
		{
			EncryptedPlayerPrefs.SetInt("distance", currentFarthestDistance);
			playerFarthestDistance = currentFarthestDistance;
			SocialManager.CheckForDistanceAchievement(playerFarthestDistance);
			SocialManager.reportHighestLeap(playerFarthestDistance);
		}
		else
		{
			SocialManager.reportHighestLeap(currentFarthestDistance);
		}
	}

	public void finishPlayerDeathLogic()
	{
		bool possibleRevive = false;

		// A revive is offered only if none has been used this run, outside the tutorial, and when
		// the ad manager allows a video.
		if (!alreadyEarnedSecondLife && !GameManager.tutorialModeOn() && adManager.shouldDisplayVideoOption())
		{
			possibleRevive = true;
		}

		if (!GameManager.tutorialModeOn())
		{
			saveHighScores();
		}

		// Run time is added to the lifetime playtime only when no revive is possible, so a run
		// that may continue is not counted yet.
		if (!possibleRevive)
		{
			var playtime = EncryptedPlayerPrefs.GetInt("playtime", 0);
			playtime = playtime + (int)runPlayTime;
			EncryptedPlayerPrefs.SetInt("playtime", playtime);
		}

		EventManager.Instance.TriggerEvent(new GameEventType.PlayerDiedEvent(possibleRevive, false, false));
	}

	public void setPlayerDead(bool landedOnCenter = false)
	{
        Debug.Log("set player dead");
		// Returns while already dead or while the revival grace timer is running, so death effects
		// play only once.
		if (playerDied)
			return;

		if (!landedOnCenter && extraLifeInvincibilityTime > 0.0f)
		{
			return;
		}

		if (extraLifeInvincibilityTime > 0.0f)
		{
			return;
		}

		// Saved so that OnEarnedExtraLife can restore the jump height.
		jumpModiferAtDeath = jumpModifier;
		outlineSpinner.SetActive(false);


		GameObject spriteExplosion = null;
		if (PoolManager.spriteExplosionPool.TryGetNextObject(transform.position, Quaternion.identity, out spriteExplosion, false))
		{
			if (spriteExplosion != null)
			{
				spriteExplosion.transform.position = transform.position;
				// The explosion scales with the player, e.g. a local scale of 1 gives 1.5.
				spriteExplosion.GetComponent<ExplosionSprite>().setScale(this.transform.localScale.x * bounciness);
				spriteExplosion.GetComponent<ExplosionSprite>().setColor(new Color(1, 1, 1, 1));
			}
		}

        ExplosionManager.createExplosion(transform.position, 5, false, false);
        playerExplosionPS.transform.position = this.transform.position;
        playerExplosionPS.Play();
		playerDied = true;

		playerSprite.enabled = false;
		playerSpriteGO.SetActive(false);
		leftEye.SetActive(false);
		rightEye.SetActive(false);

		finishPlayerDeathLogic();
    }

    private void OnPlayerDied(GameEventType.PlayerDiedEvent e)
    {
        // Game over is logged when the player declined the revive or none was offered; optedOut is
        // set only when they declined.
        if (e.choseSkull || !e.possibleRevival)
        {
			if(e.choseSkull)
				optedOut = true;

			AnalyticsManager.LogGameOverEvent();
        }
    }

	private void OnTriggerExit2D(Collider2D other)
	{
		if (other.CompareTag("Obstacle"))
		{
			Obstacle obs = other.GetComponent<Obstacle>();

			// Clearing the flag lets the next contact with this super-black obstacle register
			// again.
			if (obs.isSuperBlack)
			{
				obs.playerTouching = false;
			}
		}
	}

	private void survivableBlackCollision(bool hitWhitePart)
	{
		// A hit on the black part with the thunderbolt effect active and no shield removes that
		// effect.
		if (!hitWhitePart && thunderbolt > 1.1f && !isShieldOn())
		{
			ThunderboltEffect checkthunderbolt = GetComponent<ThunderboltEffect>();
			if (checkthunderbolt)
			{
				checkthunderbolt.RemoveEffect();
			}
		}

		// The mushroom halves the shake and adds a bounce with its own hit event.
		if (!mushroomActive)
		{
			cameraObj.shakeCamera(3.5f, 0.925f, false);
		}
		else
		{
			cameraObj.shakeCamera(1.75f, 0.925f, false);

			EventManager.Instance.TriggerEvent(new GameEventType.HitObstacleEvent(false, false));
			yScaleTest = bounciness;
		}

		if (!megaJumping && !mushroomActive)
		{
			// Without a mega jump or the mushroom, a downward jumpVel is set to zero, which stops
			// the fall at the obstacle.
			if (jumpVel < 0.0f)
			{
				jumpVel *= 0.0f;
			}
		}

		EventManager.Instance.TriggerEvent(new GameEventType.HitObstacleEvent(true, false));
	}

	private bool collidedOnBottomHalf(Vector3 pos)
	{
		// diffVector points from the obstacle to the player, and normVector from the player toward
		// the ring centre. A positive dot means the player is on the centre side of the obstacle:
		// player (0,5) and obstacle (0,6) give dot 1.
		Vector3 diffVector = (this.transform.position - pos).normalized;
		Vector3 normVector = -1 * transform.position.normalized;

		return (Vector3.Dot(normVector, diffVector) > 0.0f);
	}

	private bool checkTubeCollision(Transform trans)
	{
		Vector3 origin = this.transform.position;
		// Finds a point 1.9 × scale.y along the tube's up axis and a point 0.54 × scale.x along
		// its right axis.
		Vector3 up = trans.position + trans.up.normalized * 1.9f * trans.localScale.y;
		Vector3 right = trans.position + trans.right.normalized * 0.54f * trans.localScale.x;

		float magA = (right - up).magnitude;
		float magDiff = (up - origin).magnitude;

		// True when the player is farther from the top point than the side point is; at unit scale
		// that distance is about 1.975.
		if (magDiff > magA)
			return true;

		return false;
	}

	public void normalizeTrail()
	{
        trail.startWidth = .5f;
        trail.endWidth = 0f;

        trail.time = 0.25f;
	}

	public bool isShieldOn()
	{
		// Shielded while blasting, before the post-blast fall, with the mushroom, after a blast
		// with no collision yet, or during a mega jump.
		return (isBlasting || !droppedFromBlast || mushroomActive || this.blastedNoCollision || megaJumping);
	}

	IEnumerator WaitToKillPlayer()
	{
		// Waits one frame and one physics step so that an ordinary obstacle or a pickup contact in
		// between can clear pausePlayerMovement and cancel the kill.
		yield return null;
		yield return new WaitForFixedUpdate();

		if (pausePlayerMovement)
			setPlayerDead();
	}


    void OnTriggerEnter2D(Collider2D other)
	{
		if (playerDied)
		{
			return;
		}

		if (extraLifeInvincibilityTime > 1.0f)
		{
			return;
		}

		// Reset on every contact; only AddJump sets it back to true.
		jumpStartedFromObstacle = false;

		if (other.CompareTag("Obstacle"))
		{
			Obstacle obs = other.GetComponent<Obstacle>();

			if (!obs.isSuperBlack)
			{
				// An ordinary obstacle clears a pending super-black kill.
				if (pausePlayerMovement)
					pausePlayerMovement = false;
			}

			// Ignores super-black obstacles that are already sucked in, and faded ones with alpha
			// below 0.5.
			if (obs.isSuperBlack && obs.suckedIn)
			{
				return;
			}

			//special cases for blockades
			if (obs.alpha < 0.5f)
				return;

			bool shieldOn = isShieldOn();
			bool superBlack = obs.isSuperBlack;

			// Touching down after a blast resets the trail; only ordinary obstacles clear
			// blastedNoCollision.
			if (!isBlasting)
			{
				if (droppedFromBlast)
				{
					normalizeTrail();
					if (!superBlack)
						blastedNoCollision = false;
				}
			}

			if (superBlack)
			{
				if (!(obs.playerTouching))
				{
					// playerTouching and the 0.5 s timer stop one long overlap from scoring
					// repeatedly.
					if (obs.timeSincePlayerContact > 0.5f)
					{ //allow you to say alive in a blackhole for min of half a second, wont get multiple points
						if (extraLifeInvincibilityTime <= 0.0f)
						{
							obs.playerTouching = true;
							obs.timeSincePlayerContact = 0.0f;

							bool hitWhitePart = false;
							if (obs.currentType == SpawnParam.ObstacleType.TUBE)
							{
								hitWhitePart = checkTubeCollision(obs.transform);
							}
							else
							{
								// A contact counts as the white part when the player is rising or
								// strikes the obstacle from the ring-centre side; all-black
								// obstacles never have a white part.
								hitWhitePart = (jumpVel > 0 || collidedOnBottomHalf(obs.transform.position));
							}

							if (obs.allBlack)
								hitWhitePart = false;

							// The hit is survivable on the white part, with the shield on, or with
							// thunderbolt above 1.0.
							if (hitWhitePart || shieldOn || thunderbolt > 1.0f)
							{
								survivableBlackCollision(hitWhitePart);

								obs.Explode(true);

								if (hitWhitePart)
								{
									if (obs.currentType == SpawnParam.ObstacleType.TUBE)
									{
										if (!isBlasting)
										{
											if (jumpVel <= 0)
											{
												EventManager.Instance.TriggerEvent(new GameEventType.HitObstacleEvent(false, obs.isSpecial));

												// A jump is granted only when the player sits on the
												// ring (jumpModifier 0) and no combo is running.
												if (jumpModifier == 0.0f && comboMultiplier == 0)
												{
													AddJump();
												}
											}
										}
										else
										{
											// While blasting, each hit adds to the combo instead
											// of producing a bounce.
											comboMultiplier++;
											EventManager.Instance.TriggerEvent(new GameEventType.AddedComboEvent(comboMultiplier, transform.position, 0));
										}

										if (!isBlasting)
										{
											if (droppedFromBlast)
												yScaleTest = bounciness;
										}
									}
								}
							}
							else
							{
								if (!pausePlayerMovement)
								{
									// The pause freezes movement; WaitToKillPlayer finishes the
									// death unless the pause is cleared in between.
									pausePlayerMovement = true;
									StartCoroutine(WaitToKillPlayer());
								}
							}
						}
					}
				}
			}
			else
			{
				// Ordinary obstacles always explode and follow the same blast and combo rules as
				// the white-part tube hits.
				obs.Explode(true);

				cameraObj.shakeCamera(2f, 0.925f, false);
					
                if (!isBlasting)
				{
					EventManager.Instance.TriggerEvent(new GameEventType.HitObstacleEvent(false, obs.isSpecial));
					if (jumpModifier == 0.0f && comboMultiplier == 0)
					{
						AddJump();
					}
				}
				else
				{
					comboMultiplier++;
					EventManager.Instance.TriggerEvent(new GameEventType.AddedComboEvent(comboMultiplier, transform.position, 0));
				}

				if (!isBlasting)
				{
                    if (droppedFromBlast)
                        yScaleTest = bounciness;
                }
			}
		}
		else if (other.CompareTag("Pickup"))
		{
			Pickup pickup = other.gameObject.GetComponent<Pickup>();

			// Pickups that aren't ready are ignored without clearing the pause.
			if (pickup.isReady())
			{
				if (pausePlayerMovement)
					pausePlayerMovement = false;

				pickup.ApplyPickup();

                if (!isBlasting)
				{
                    if (droppedFromBlast)
                        yScaleTest = bounciness;
                }
            }
        }
    }

    public void addToCombo()
	{
	}

    private void completedCircle()
	{

	}

    private bool touchRightScreen()
    {
        // Reads only the first touch and compares it with the screen's horizontal midpoint.
        if (Input.touchCount > 0 && Input.GetTouch(0).position.x > Screen.width * 0.5f)
		{
			return true;
		}

        return false;
    }

    private bool touchLeftScreen()
    {
        if (Input.touchCount > 0 && Input.GetTouch(0).position.x < Screen.width * 0.5f)
        {
			return true;
        }

        return false;
    }

	private bool notTouching()
	{

		// In the macOS editor, the A or Q keys stand in for touches; on other platforms any touch
		// counts.
		if (Application.platform == RuntimePlatform.OSXEditor)
		{
			if (!Input.GetKey(KeyCode.A) && !Input.GetKey(KeyCode.Q))
			{
				return true;
			}
		}
		else
		{
			if (Input.touchCount <= 0)
			{
				return true;
			}
		}

		return false;
	}

	private void updatePlayerPositionWithRotation()
	{
		if (!playerDied)
		{
			if (!isBlasting)
			{
                if (!ALLOW_MULTPLE_INPUT)
                {
                    // Any touch or the Q key accelerates in one direction only.
                    if (Input.GetKey(KeyCode.Q) || Input.touchCount > 0)
                    {
                        playerAngleAccel = ANGLE_ACCEL;
                    }
                    else
                    {
                        playerAngleAccel = 0.0f;
                    }
                }
                else if (Input.GetKey(KeyCode.Q) || touchRightScreen())
                {
                    playerAngleAccel = ANGLE_ACCEL;
                }
                else if (Input.GetKey(KeyCode.A) || touchLeftScreen())
                {
                    playerAngleAccel = -ANGLE_ACCEL;
                }
                else
                {
                    playerAngleAccel = 0.0f;
                }

                // The clamp runs before this frame's acceleration, so the velocity can overshoot
                // ±5 by one step.
                if (playerAngleVel >= MAX_PLAYER_VEL)
                {
                    playerAngleVel = MAX_PLAYER_VEL;
                }

                if (playerAngleVel <= -MAX_PLAYER_VEL)
                {
                    playerAngleVel = -MAX_PLAYER_VEL;
                }
            }
		}

		if (!isBlasting)
		{
			if (notTouching())
			{
				// Coasting decays speed by 0.88 per 60 fps frame; at 60 fps a speed of 5 becomes
				// 4.4 in one frame.
				playerAngleVel *= Mathf.Pow(.88f, Time.deltaTime * 60);
				
			}
			else
			{
				playerAngleVel += playerAngleAccel * Time.deltaTime * 60;
			}
		}

		//add jump modifier to ring
        float radius = circlePath.getRadius();
        
		// Only a blast may push the radius inside the ring.
		if(!isBlasting && jumpModifier < 0)
		{
			jumpModifier = 0.0f;
		}
        radius += jumpModifier;

        float posibleCircumference = 2 * Mathf.PI * radius;

		float nextCircumference = 2 * Mathf.PI * circlePath.getRadius();
		// The ratio is (R + jump) / R, because the 2π terms cancel. With R = 10 and jumpModifier =
		// 10, the ratio is 2 and each angle step halves, which keeps linear speed roughly steady
		// at greater heights.
		float circumferenceRatio = posibleCircumference/nextCircumference;
		actualPlayerVel = playerAngleVel * (1.0f / circumferenceRatio) * (Time.deltaTime * 60) * thunderbolt;
		if(!reverseDirection)
			playerAngle += playerAngleVel * (1.0f / circumferenceRatio) * (Time.deltaTime * 60) * thunderbolt;
		else
			playerAngle -= playerAngleVel * (1.0f / circumferenceRatio) * (Time.deltaTime * 60) * thunderbolt;
        // Only an upward pass through 360 raises the multiplier: 359 + 3 gives 2 and adds 1.
        // Wrapping below 0 adds nothing.
        if (playerAngle > 360)
        {
            playerAngle -= 360.0f;

            scoreMultiplier++;
            EventManager.Instance.TriggerEvent(new GameEventType.CompletedLoopEvent(scoreMultiplier));

            // A new best multiplier is saved at once, not at death.
            if(scoreMultiplier > this.highestMultiplier)
            {
                highestMultiplier = scoreMultiplier;
                this.hasAchievedHighestMultiplier = true;
                EncryptedPlayerPrefs.SetInt("multiplier", scoreMultiplier);
            }
        }
        else if (playerAngle < 0)
        {
            playerAngle += 360.0f;
        }

        float x = Mathf.Sin(playerAngle * Mathf.Deg2Rad) * (radius); /// reads as x = sin(angle in 360*) * (scale radius)
        float y = Mathf.Cos(playerAngle * Mathf.Deg2Rad) * (radius);

        playerDistance = radius;

        // Truncates the radius, so 10.9 counts as 10.
        if((int)radius > currentFarthestDistance)
        {
            currentFarthestDistance = (int)radius;
        }

        // Requires a stored record above 0, so a first-ever run never raises the event.
        if(!beatPreviousFarthestDistance && currentFarthestDistance > this.playerFarthestDistance && playerFarthestDistance > 0)
        {
            beatPreviousFarthestDistance = true;
            EventManager.Instance.TriggerEvent(new GameEventType.BeatFarthestDistance());
        }

        if (firstUpdate)
        {
            firstUpdate = false;
            transform.position = new Vector3(x, y, 0);
        }
        else
        {
            transform.position = new Vector3(x, y, 0);
        }

        actualPlayerPos = new Vector2(x, y);
    }
}
