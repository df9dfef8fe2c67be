/*
 * Pickup that bursts outward around the player. It optionally turns on camera motion blur, fires a
 * ring of up to 16 pooled spikes outward from the player, starts an explosion at the player
 * through ExplosionManager, and takes a light object from the light pool. Update turns the blur
 * back off after 0.6 seconds of real time. OnEnable finds the player and the camera by name, so
 * both must exist in the scene.
 */
using UnityEngine;

public class ExplosionPowerup : PickupBehavior 
{
    private GameObject player;
    private float timeSinceExplosion;

    private UnityStandardAssets.ImageEffects.CameraMotionBlur blur;

    void Start ()
    {
	
    }

    void OnEnable()
    {

        if(!player)
        {
            player = GameObject.Find("Player");
        }

        if(!blur)
        {
            blur = GameObject.Find("Main Camera").GetComponent<UnityStandardAssets.ImageEffects.CameraMotionBlur>();
        }
          
    }

    public override void ApplyEffect()
    {
        enabled = true;


        if(GameManager.useMotionBlur())
        {
            blur.enabled = true;
        }
        timeSinceExplosion = 0.0f;
       
        spawnSpikes();
       
        GameObject expl;
        ExplosionManager.createExplosion(player.transform.position, 15, true, false);

        //spawn white light explosion
        if(PoolManager.lightPool.TryGetNextObject(transform.position, Quaternion.identity, out expl, false) && expl)
        {
        }
    }

    private void spawnSpikes()
    {
       
        float angle = player.GetComponent<Player>().playerAngle;
        // The player's angle read above is overwritten, so the ring always starts at -90 degrees.
        angle = -90.0f;

        float numSpikes = 16;
        bool spawnedSpike = false;
        for(int i = 0; i < numSpikes; i++)
        {
            GameObject spike = null;
            if(PoolManager.spikePool.TryGetNextObject(transform.position, Quaternion.identity, out spike, false) && spike)
            {
                // Each spike's direction is the vector from the player toward the world origin,
                // rotated by that spike's angle.
                Vector2 playerDir = -player.transform.position.normalized;
              
                spike.GetComponent<Spike>().init(player.transform.position, (Quaternion.Euler(0, 0, angle) * playerDir), angle);
                // The angle advances 22.5 degrees only when a spike is obtained, so if the pool
                // runs short the ring stays evenly spaced from -90 but is incomplete.
                angle += 360.0f / numSpikes;
                spawnedSpike = true;
           
            }
        }

        if(spawnedSpike)
        {
            Debug.Log("setting frames since explosion = 0");
            // Player.framesSinceExplosion is reset only when at least one spike spawned.
            Player.framesSinceExplosion = 0;
        }      
    }
    
    
    void Update()
    {
       
       if(blur.enabled)
       {
            if(timeSinceExplosion < 0.6f)
            {
               // Unscaled time keeps the blur duration fixed even in slow motion.
               timeSinceExplosion += Time.unscaledDeltaTime;
               if(timeSinceExplosion >= 0.6f)
               {
                    blur.enabled = false;
               }
            }
       }
           
    }
}
