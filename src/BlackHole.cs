/*
 * A pickup effect that briefly drops the game into slow motion and pulls nearby obstacles in. It
 * moves the black hole's bounding circle to the pickup's position and turns on its collider and
 * BlackHoleEffect, then plays particles and shakes the camera. Update runs on unscaled time: after
 * about 0.33 real seconds it restores normal speed, then counts up to 0.75 seconds before calling
 * RemoveEffect. Separately, it ends the effect once
 * BlackHolePointsLogic.timeSinceLastObstacleSucked passes 0.35. RemoveEffect clears the flags,
 * resets the shared point total and restores the physics step, and Awake looks up the camera,
 * circle and particles by name.
 */
using UnityEngine;

public class BlackHole : PickupBehavior
{

    private float timeSinceEnabled;
    private float timeSinceBlackHole;
    private const float SLOW_MOTION_SPEED = 0.1f;

    private GameObject boundingBlackHole;

    private CameraLogic cameraObj;
    private ParticleSystem blackHoleParticles;

    void Start()
    {
    
    }

	void OnEnable()
    {

    }

    void Awake () 
    {
        cameraObj = GameObject.Find("Main Camera").GetComponent<CameraLogic>();
        boundingBlackHole = GameObject.Find("BlackHoleBoundingCircle");
        blackHoleParticles = GameObject.Find("BlackHoleParticles").GetComponent<ParticleSystem>();
    }

    public override void ApplyEffect()
    {
        timeSinceBlackHole = 0.0f;
        timeSinceEnabled = 0.0f;

        Time.timeScale = SLOW_MOTION_SPEED;
        // 0.002 is 0.1 of the normal 0.02 step, matching SLOW_MOTION_SPEED so physics keeps
        // stepping at the same rate in real time.
        Time.fixedDeltaTime = 0.002f;

        Player.blackHole = true;

        // Enabling the component starts Update, which drives both timers below.
        enabled = true;

        boundingBlackHole.transform.position = transform.position;
        boundingBlackHole.GetComponent<CircleCollider2D>().enabled = true;
        boundingBlackHole.GetComponent<BlackHoleEffect>().enabled = true;

        GameObject obj;

        // The light explosion is optional: if the pool has no free object, the effect carries on
        // without it.
        if(PoolManager.lightPool.TryGetNextObject(transform.position, Quaternion.identity, out obj, false) && obj)
        {
            obj.GetComponent<LightExplosion>().setAsBlackHole();
        }  
        
        blackHoleParticles.transform.position = transform.position;
        blackHoleParticles.Play();
        startBlackHoleEffect();
    }
     
    public void RemoveEffect()
    {
        enabled = false;
        Player.blackHole = false;
        blackHoleParticles.Stop();

        // The static point total is shared with BlackHolePointsLogic, so it is cleared here when
        // the effect ends.
        BlackHolePointsLogic.totalPoints = 0;
        Time.timeScale = 1.0f;
        Time.fixedDeltaTime = 0.02f;
        boundingBlackHole.GetComponent<CircleCollider2D>().enabled = false;
        boundingBlackHole.GetComponent<BlackHoleEffect>().enabled = false;

        Debug.Log("-----------------------------------------------black hole RemoveEffect()");
   
        
    }

    private void startBlackHoleEffect()
    {
        timeSinceBlackHole = 0.0f;
        cameraObj.shakeCamera(3.5f, 0.965f, true); 
    }

    void Update () 
    {
        if(timeSinceEnabled < 1.0f)
        {
            // Unscaled time is needed because timeScale is 0.1 at this point; counted in scaled
            // time, the 0.33 s wait would last 3.3 real seconds.
            timeSinceEnabled += Time.unscaledDeltaTime;
            if(timeSinceEnabled >= 0.33f)
            {
                Time.timeScale = 1f;
                Time.fixedDeltaTime = 0.02f;
            }
        }

        // This phase starts only once time is back at full speed, so the 0.75 s countdown covers
        // real time after the slow-motion burst; particles stop after 0.25 s of it.
        if(Time.timeScale >= 1.0f && timeSinceBlackHole < 0.75f)
        {
            timeSinceBlackHole += Time.unscaledDeltaTime;
            if(timeSinceBlackHole > 0.25f && blackHoleParticles.IsAlive())
            {
                blackHoleParticles.Stop();
            }

            if(timeSinceBlackHole >= 0.75f)
            {
                Debug.Log("-----------------------------------------------timer for black hole expired, removing blackole");
                RemoveEffect();
            }

        }

        if(Time.timeScale >= 1.0f)
        {
             // This branch only runs at timeScale 1, so scaled time matches real time here; the
             // effect ends early when no obstacle has been sucked in for 0.35 s.
             BlackHolePointsLogic.timeSinceLastObstacleSucked += Time.deltaTime;
            if(BlackHolePointsLogic.timeSinceLastObstacleSucked > 0.35f)
            {
                RemoveEffect();
            }
        }
    }
}
