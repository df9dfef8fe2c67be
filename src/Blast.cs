/*
 * Pickup that flings the player around at a speed scaled by player.playerDistance and lets that
 * speed decay each frame. ApplyEffect sets the starting speed, flags the player as blasting with
 * no collision and shapes the trail. Update feeds the speed into player.playerAngleVel, shrinks it
 * by a frame-rate-independent factor and ties trail width and lifetime to it. When speed drops
 * under 4, the blasting flags are cleared and RemoveEffect switches the component off. MegaJump
 * also calls RemoveEffect directly to cancel a blast.
 */
using UnityEngine;

public class Blast : PickupBehavior 
{
    private Player player;
    private bool shrinkShield;
    
    private float vel = 20.0f;
    
    private UnityStandardAssets.ImageEffects.CameraMotionBlur blur;
    private TrailRenderer trail;
    
    void Start ()
    {
        EventManager.Instance.AddListener<GameEventType.HitObstacleEvent>(OnHitObstacle);
    }

    void OnHitObstacle( GameEventType.HitObstacleEvent e )
    {
       
       
    }

    void OnEnable()
    {
        if(!blur)
        {
            blur = GameObject.Find("Main Camera").GetComponent<UnityStandardAssets.ImageEffects.CameraMotionBlur>();
        }

        if(!player)
        {
            player = gameObject.GetComponent<Player>();
        }
   
        if(!trail)
        {
            trail = player.GetComponent<TrailRenderer>();
        }
    }

    public override void ApplyEffect()
    {
        player.yScaleTest = 0.0f;
        player.xScaleTest = 0.5f;

        if(GameManager.useMotionBlur())
        {
            blur.enabled = true;
        }

        player.isBlasting = true; 
        player.jumpVel = -0.4f; 

        float dist = player.playerDistance;
        if(dist > 70.0f)
        {
            dist = 70.0f;
        }
        else if(dist < 10.0f)
        {
            dist = 10.0f;
        }

        // A distance of 10 or less maps to 1.5, giving a speed of 45; 70 or more maps to 2.5,
        // giving 75.
        dist = dist.convertToRange(10.0f, 70.0f, 1.5f, 2.5f);
        vel = 30.0f * dist;

        player.droppedFromBlast = false;
        
        enabled = true;

        shrinkShield = false;

        player.blastedNoCollision = true;

        trail.endWidth = 0.0f;
        trail.time = 0.5f;
       
    }
    
    public void RemoveEffect()
    {
       
        if(blur.enabled)
        {
            blur.enabled = false;
        }

        player.droppedFromBlast = false;
        player.isBlasting = false;
        enabled = false;

        trail.startWidth = 1.0f;
    }

    void FixedUpdate()
    {
    }

    void Update()
    {
        if(!shrinkShield)
        {
            player.playerAngleVel = vel;
            // Raising 0.965 to deltaTime*60 makes the decay equal 0.965 per frame at 60 fps,
            // whatever the real frame rate.
            vel *= Mathf.Pow(0.965f, Time.deltaTime * 60.0f);

            trail.startWidth = vel.convertToRange(4.0f, 13.0f, 1.0f, 1.25f);
            if(vel < 7.0f)
            {
                // Below speed 7 the trail lifetime shortens toward 0.25 s and is clamped so it
                // never goes lower.
                trail.time = vel.convertToRange(4.0f, 7.0f, 0.25f, 0.5f);
                if(trail.time < 0.25f)
                {
                    trail.time = 0.25f;
                }
            }

            if(trail.startWidth < 1.0f)
            {
                trail.startWidth = 1.0f;
            }
        }

        // shrinkShield makes this end step run once: it clears blasting and jump velocity, and the
        // block below removes the effect in the same frame.
        if(vel < 4.0f && !shrinkShield)
        {
            shrinkShield = true;

            player.isBlasting = false;
            player.jumpVel = 0.0f;
        }

        if(shrinkShield)
        {
            RemoveEffect();
        }
    }
}
