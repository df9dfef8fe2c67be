/*
 * Runs the player's jump. ApplyEffect starts a jump, and Update integrates jumpVel into
 * jumpModifier while gravity pulls jumpVel down. Hitting a regular obstacle, or collecting a
 * pickup that jumps on collect, calls ProcessExtraJump, which raises the combo and adds a boost
 * that is larger while jumpModifier is small, capped at 0.45 before the jump multiplier.
 * LateUpdate ends the jump and kills the player once jumpModifier stays below zero for more than
 * 0.075 seconds of real time. The component's enabled flag marks whether a jump is in progress,
 * and every handler reads and writes shared state on Player.
 */
using UnityEngine;


public class JumpPickup : PickupBehavior 
{
    private Player player;

    private Vector3 velocity;
    
    private TrailRenderer trail;

    private float delay = 0.0f;
    private float timeAtLastJump;
    
    
    void OnEnable()
    {
        player = gameObject.GetComponent<Player>();
        trail = player.gameObject.GetComponent<TrailRenderer>();
    }

    public override void ApplyEffect () 
    {
        bool isCombo = false;
        // A pickup taken while already jumping and falling counts as a combo and gives the
        // stronger 0.33 launch.
        if(enabled && player.jumpVel < 0.0f)
        {
            isCombo = true;
                     
            player.comboMultiplier++;
            EventManager.Instance.TriggerEvent(new GameEventType.AddedComboEvent(player.comboMultiplier, player.transform.position, 0));

            player.jumpVel = 0.33f; 
        }
        else
        {
            player.jumpVel = 0.2f; 
        }
        
       // Any jump not started from an obstacle also uses 0.33; the flag is cleared after the
       // event, so it applies only to this jump.
       if(!player.jumpStartedFromObstacle)
       {
            player.jumpVel = 0.33f; 
       }

       enabled = true;
       
       player.jumpModifier = 0.0f;
       trail.enabled = true;
       
        EventManager.Instance.TriggerEvent(new GameEventType.JumpStarted(isCombo, player.jumpStartedFromObstacle));
        player.jumpStartedFromObstacle = false;
       
      // Clearing delay gives a fresh landing grace period.
      delay = 0.0f;
                
    }

    void Start()
    {
        EventManager.Instance.AddListener<GameEventType.HitObstacleEvent>(OnHitObstacle);
        EventManager.Instance.AddListener<GameEventType.PowerupCollectedEvent>(OnPowerupCollected);
    }

    private void  ProcessExtraJump(bool jumpedFromPickup = false, bool special = false)
    {
        delay = 0.0f;
        if(enabled)
        {
            if(!jumpedFromPickup)
            {
                player.comboMultiplier++;
            }
            
            int currComboForScore = player.comboMultiplier;


            // jumpCombo grows only while rising or near the top (jumpVel above -0.1), and two hits
            // within 0.05 s count once; falling faster resets it to 1.
            if(player.jumpVel > -0.1f)
            {
                if(Time.time - timeAtLastJump > 0.05f)
                {
                      player.jumpCombo++;
                }
            }
            else
            {
                player.jumpCombo = 1;
            }

            timeAtLastJump = Time.time;
            if(currComboForScore > 18)
            {
                currComboForScore = 18;
            }
            

            float modifier = player.jumpModifier;
            if(modifier < 1.0f)
            {
                modifier = 1.0f;
            }
            if(modifier > 50.0f)
            {
                modifier = 50.0f;
            }
            // jumpModifier of 1 or less gives 1/0.575 ≈ 1.74 and a boost of about 0.39; 50 or more
            // gives about 1.08 and a boost of about 0.24. A pickup jump uses 2, which adds 0.45.
            modifier = 1.0f / modifier.convertToRange(1, 50, 0.575f, 0.925f);
            
            if(jumpedFromPickup)
            {
                modifier = 2.0f;
            }

            // Downward speed is cancelled first, so the boost starts from zero or from the current
            // upward speed.
            if(player.jumpVel < 0)
            {
                player.jumpVel = 0.0f;
            }
                     
            player.jumpVel += 0.225f * modifier;
            if(player.jumpVel > 0.45f)
            {
                player.jumpVel = 0.45f;
            }
            // Applied after the 0.45 cap, so a multiplier above 1 can push jumpVel higher; 1.375
            // gives up to about 0.62.
            player.jumpVel *= player.jumpMultiplier;

            if(!jumpedFromPickup)
            {
                EventManager.Instance.TriggerEvent(new GameEventType.AddedComboEvent(player.comboMultiplier, player.transform.position, player.jumpCombo));
            }
           
        }  
    }

    void OnPowerupCollected( GameEventType.PowerupCollectedEvent e )
    {
        if(e.jumpOnPickup)
        {
            if(e.type == Pickup.EffectType.MegaJump)
            {
                // The mega jump multiplier is set before ProcessExtraJump so this extra jump
                // already uses it.
                player.jumpMultiplier = MegaJump.JUMP_MULTIPLIER;
            }
            ProcessExtraJump(true, false);
        }

    }
    
    void OnHitObstacle( GameEventType.HitObstacleEvent e )
    {
        if(e.hitSuperBlack)
        {
            // Super-black obstacles give no extra jump.
            return;
        }
        
        ProcessExtraJump(false, e.isSpecial);
    }


    void Update ()
    {
        if(GameManager.inMainMenu())
        {
            return;
        }
        
        // While a blast is running, jump physics pause.
        if(player.isBlasting)
        {
            return;
        }
        

        // Scaling by deltaTime*60 gives per-frame values at 60 fps: a jumpVel of 0.33 loses 0.0078
        // each frame, so it turns downward after about 42 frames.
        player.jumpModifier += player.jumpVel * Time.deltaTime * 60.0f;
        player.jumpVel -= 0.0078f * Time.smoothDeltaTime * 60.0f;
    }
    
    void LateUpdate()
    {
        if(GameManager.inMainMenu())
        {
            return;
        }
      
        if(player.jumpModifier < 0.0f && !player.isBlasting)
        {
            // Unscaled time keeps the 0.075 s grace period the same in slow motion.
            delay += Time.unscaledDeltaTime;
            if(delay > 0.075f)
            {
                player.jumpModifier = 0.0f;
                enabled = false;
                trail.enabled = false;
                player.comboMultiplier = 0;
                player.setPlayerDead(true);
                
            }
        }
        
    }
    
   
}
