/*
 * Pickup that switches on the gravity circle's collider and GravityEffect, plays magnet particles
 * and sets Player.magnetEnabled. RemoveEffect ends the effect after 6 seconds of scaled time, when
 * the player dies, or after enough non-special obstacle hits. Start registers the event listeners,
 * and Awake finds the circle and particles by name.
 */
using UnityEngine;

public class MagnetPowerup : PickupBehavior 
{
    private float timeLeft = 6.0f;
    private const int MAX_CIRCLES_ATTRACTED = 7;
    private GameObject boundingGravityCircle;

    int numWhitesHit;

    private ParticleSystem magnetParticles;

    void Start () 
    {
        EventManager.Instance.AddListener<GameEventType.PlayerDiedEvent>(OnPlayerDied);
        EventManager.Instance.AddListener<GameEventType.HitObstacleEvent>(OnHitObstacle);
    }

    void OnHitObstacle( GameEventType.HitObstacleEvent e )
    {
        // The enabled check ignores hits while the magnet is off.
        if(enabled && !e.isSpecial)
        {
            if(++numWhitesHit >= MAX_CIRCLES_ATTRACTED)
            {
                RemoveEffect();
            }
        }
    }

    void Awake()
    {
        boundingGravityCircle = GameObject.Find("GravityBoundingCircle");
        magnetParticles = GameObject.Find("MagnetParticles").GetComponent<ParticleSystem>();
    }

    void OnPlayerDied( GameEventType.PlayerDiedEvent e )
    {
        RemoveEffect();
    }

    void RemoveEffect()
    {
        enabled = false;
        magnetParticles.Stop();
        Player.magnetEnabled = false;
        numWhitesHit = 0;
        boundingGravityCircle.GetComponent<CircleCollider2D>().enabled = false;
        boundingGravityCircle.GetComponent<GravityEffect>().enabled = false;
    }
	
    public override void ApplyEffect () 
    {
        enabled = true;
        // Counting starts at 1, so with MAX_CIRCLES_ATTRACTED at 7 the effect ends on the sixth
        // regular hit.
        numWhitesHit = 1;
        Player.magnetEnabled = true;

        Debug.Log("magnet effect enabled");
        timeLeft = 6.0f;

        magnetParticles.Play();
        boundingGravityCircle.GetComponent<CircleCollider2D>().enabled = true;
        boundingGravityCircle.GetComponent<GravityEffect>().enabled = true;

       
    }
    
    void Update ()
    {
        // Update only runs while enabled, so the timer counts only during an active magnet.
        timeLeft -= Time.deltaTime;
        if(timeLeft < 0.0f)
        {
            RemoveEffect();
        }
    }
}
