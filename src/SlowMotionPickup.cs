/*
 * Pickup that slows the game to 0.175 of normal speed for 4 seconds of real time and raises
 * player.thunderbolt to 5.5 meanwhile. Update reapplies the time scale every frame, overriding any
 * other change while the effect runs. RemoveEffect restores full speed and sets thunderbolt to
 * 1.75 or 1.0, depending on whether ThunderboltEffect is active.
 */
using UnityEngine;

public class SlowMotionPickup : PickupBehavior 
{
    private float timeElapsed;

    private const float SLOW_MOTION_SPEED = 0.175f;
    private float slowMotionSpeed = SLOW_MOTION_SPEED;

    private const float EFFECT_TIME = 4.0f;
       
    void Start () 
    {
	
    }

    public override void ApplyEffect ()
    {
        Player player = GameObject.Find("Player").GetComponent<Player>();

        timeElapsed = 0.0f;
        enabled = true;
        slowMotionSpeed = SLOW_MOTION_SPEED;

        Time.timeScale = slowMotionSpeed;
        // Scaling the physics step with the time scale (0.175 × 0.02 = 0.0035) keeps physics
        // updating at the same rate in real time.
        Time.fixedDeltaTime = slowMotionSpeed * 0.02f;
        player.thunderbolt = 5.5f;
    }

    private void RemoveEffect()
    {
        Player player = GameObject.Find("Player").GetComponent<Player>();
        ThunderboltEffect thunderboltEffect = player.GetComponent<ThunderboltEffect>();
        // Returns thunderbolt to ThunderboltEffect's 1.75 while that effect is still running,
        // otherwise to 1.
        player.thunderbolt = thunderboltEffect && thunderboltEffect.enabled ? 1.75f : 1.0f;
        slowMotionSpeed = 1.0f;
        
        Time.timeScale = slowMotionSpeed;
        Time.fixedDeltaTime = slowMotionSpeed * 0.02f;
        
        enabled = false;
    }
    
    void OnEnable()
    {
       
    }
    
    void Update () 
    {
        // A time scale of zero or less skips the timer, so pausing the game stops the countdown.
        if(Time.timeScale <= 0.0f)
        {
            return;
        }

        timeElapsed += Time.unscaledDeltaTime;
        Time.timeScale = slowMotionSpeed;
        Time.fixedDeltaTime = slowMotionSpeed * 0.02f;
        
        if(timeElapsed > EFFECT_TIME)
        {
            RemoveEffect();
        }
    }
}
