/*
 * Pickup that boosts the next jumps by setting player.jumpMultiplier to 5, flags megaJumping and
 * plays particles. If a Blast is running, it is cancelled and the player is marked as dropped from
 * it. Update keeps the effect for at least 0.33 seconds of real time, and after that until the
 * player stops rising, when RemoveEffect puts the multiplier back to 1. JumpPickup reads
 * JUMP_MULTIPLIER when a mega jump pickup jumps on collect.
 */
using UnityEngine;

public class MegaJump : PickupBehavior
{
   
    private Player player;

    public const float JUMP_MULTIPLIER = 1.375f;

    private ParticleSystem particles;

    private float timeLeft = 0.33f;

    void Start () 
    {
	
    }

    void OnEnable()
    {
        player = gameObject.GetComponent<Player>();
        if(!particles)
        {
            particles = GameObject.Find("MegaJumpParticles").GetComponent<ParticleSystem>();
        }
    }

    public override void ApplyEffect()
    {
        enabled = true;

        player.jumpMultiplier = 5.0f;
        timeLeft = 0.33f;
        player.megaJumping = true;
        particles.Play();

        player.yScaleTest = 0.75f;

        Blast blast = player.GetComponent<Blast>();
        if(blast && blast.enabled)
        {
            blast.RemoveEffect();
            player.droppedFromBlast = true;
        }
    }
    
    public void RemoveEffect()
    {
        player.jumpMultiplier = 1;
        player.megaJumping = false;
        particles.Stop();
    }
    
    void OnDisable()
    {
        
    }

    void Update ()
    {
        if(timeLeft > 0.0f)
        {
            timeLeft -= Time.unscaledDeltaTime;
        }
        // Waiting for jumpVel <= 0 keeps the multiplier through the whole upward part of the jump.
        if(timeLeft <= 0.0f && player.jumpVel <= 0.0f)
        {
            RemoveEffect();
            
        }
    }
}
