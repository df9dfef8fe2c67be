/*
 * Pickup that grows the player into a spiked, invincible form and then shrinks it back.
 * ApplyEffect shows the spikes and hands and feet, hides the outline and fires
 * InvincibilityChanged(true). Update drives the size from scaleAngle through a sine curve: the
 * angle climbs just past 120 degrees, holds while pauseTime runs down from 6 seconds of real time,
 * then climbs on to 180. At 180, RemoveEffect restores the normal look, collider and trail. In the
 * last 1.5 seconds of the hold it fires InvincibilityChanged(false) once and blinks the spikes
 * every 0.1 seconds.
 */
using UnityEngine;

public class MarioMushroom : PickupBehavior 
{
    private float scale;
    private float scaleAngle;

    private const float TIME_BEFORE_SHRINK = 6.0f;
    private const float MAX_SHIELD_SCALE = 1.4f;

    private const float LARGE_SCALE = 2.85f;

    private float swapTime;

    bool willExpireSoon;

    private float alpha = 1.0f;

    Player player;

    private float pauseTime = TIME_BEFORE_SHRINK;

    void Start () 
    {

    }

    void OnEnable()
    {
        player = gameObject.GetComponent<Player>();
    }

    public override void ApplyEffect()
    {
        enabled = true;

        scale = 0.0f;
        scaleAngle = 0.0f;

        player.playerOutline.SetActive(false);


        willExpireSoon = false;
        player.HandsAndFeet.SetActive(true);
        player.shieldEnabled = true;
        player.spikes.SetActive(true);
        player.spikes.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        Color color = player.spikesOutline.GetComponent<SpriteRenderer>().color;
        player.spikesOutline.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 1.0f);
        swapTime = 0.0f;
        alpha = 1.0f;

        player.mushroomActive = true;
        pauseTime = TIME_BEFORE_SHRINK;

        TrailRenderer tr = player.gameObject.GetComponent<TrailRenderer>();
        tr.startWidth = 1.0f;
        tr.endWidth = 0.0f;
        tr.time = 0.5f;

        EventManager.Instance.TriggerEvent(new GameEventType.InvincibilityChanged(true));
    }

    public void RemoveEffect()
    {
        player.playerOutline.SetActive(true);
        player.HandsAndFeet.SetActive(false);
        player.spikes.SetActive(false);
        player.mushroomActive = false;

        player.targetScale2 = Player.NORMAL_SCALE;
        // RemoveEffect shrinks the collider back to 0.5 if it was left larger.
        if(player.playerCollider.radius > 0.5f)
        {
            player.playerCollider.radius = 0.5f;
        }
       

        enabled = false;
      
        TrailRenderer tr = player.gameObject.GetComponent<TrailRenderer>();
        tr.startWidth = 0.5f;
        tr.endWidth = 0.0f;
        tr.time = 0.25f;
    }
    
    void OnDisable()
    {
        
    }

    void Update ()
    {   
        scale = Mathf.Sin(Mathf.Deg2Rad * scaleAngle);
        float endVal = LARGE_SCALE;
        float startVal = 1.0f;

        // At 90 degrees the scale is 2.85; at 120, sin gives about 0.87 and the scale about 2.6;
        // at 180 it is back to 1.
        scale = startVal + (endVal - startVal) * scale;

        if(pauseTime < 1.5f)
        {
            if(!willExpireSoon)
            {
                willExpireSoon = true;
          
                EventManager.Instance.TriggerEvent(new GameEventType.InvincibilityChanged(false));
            }

            swapTime -= Time.deltaTime;
            if(swapTime < 0.0f)
            {
                swapTime = 0.1f;
                
                // Alpha flips between 0 and 1 every 0.1 s to make the spikes blink.
                if(alpha == 0.0f)
                {
                    alpha = 1.0f;
                }
                else 
                {
                    alpha = 0.0f;
                }

                // Once the hold time is used up, the spikes are hidden for good and the outline
                // comes back.
                if(pauseTime <= 0.0f)
                {
                    if(player.spikes.activeInHierarchy)
                    {
                        player.spikes.SetActive(false);
                        player.playerOutline.SetActive(true);
                    }
                }
                else
                {
                    player.spikes.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alpha);
                    Color color = player.spikesOutline.GetComponent<SpriteRenderer>().color;
                    player.spikesOutline.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, alpha);
                }
            }
        }
                
       
       // While the angle is past 120 and hold time remains, the angle stops and the size holds;
       // pauseTime counts real time, so slow motion does not lengthen the hold.
       if(scaleAngle > 120.0f && pauseTime > 0.0f)
       {
            pauseTime -= Time.unscaledDeltaTime;

            float t = pauseTime.convertToRange(0.0f, TIME_BEFORE_SHRINK, 1.15f, MAX_SHIELD_SCALE);
            if(player.isBlasting || player.blastedNoCollision)
            {
                t = MAX_SHIELD_SCALE;
            }

       }
       else
       {
            // Growth runs at 3.3 degrees per 60 fps frame, about 37 frames to pass 120; shrinking
            // after the hold uses 2 degrees, about 30 frames to reach 180.
            float delta = 0.55f * 6.0f;
            if(pauseTime <= 0.0f)
            {
                delta = 2.0f;
            }
            scaleAngle += delta * Time.deltaTime * 60.0f;
       }
       
        player.targetScale2 = scale;

       if(scaleAngle >= 170.0f && player.playerCollider.radius > 0.6)
       {
            player.playerCollider.radius = 0.5f;
       }
       else
       {
            player.playerCollider.radius = 0.6f;
       }

       // Clamping at 180 and removing the effect ends the cycle; ApplyEffect resets the angle to 0
       // for the next pickup.
       if(scaleAngle >= 180.0f)
       {
            scaleAngle = 180.0f;
            RemoveEffect();
       }
    }
}
