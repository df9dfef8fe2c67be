/*
 * Pickup that sets player.thunderbolt to 1.75, lengthens the trail to 0.5 seconds and shows the
 * outline spinner for 6 seconds of scaled time. After that, RemoveEffect restores the trail
 * through normalizeTrail, sets thunderbolt back to 1 and hides the spinner.
 */
using UnityEngine;

public class ThunderboltEffect : PickupBehavior 
{
    private Player player;

    private float timeLeft;

    void Start () 
    {
	
    }
    
    void OnEnable()
    {
       
        if(!player)
        {
            player = GameObject.Find("Player").GetComponent<Player>();
        }
          
    }

    public override void ApplyEffect()
    {
        enabled = true;
        player.thunderbolt = 1.75f;
        timeLeft = 6.0f;
        TrailRenderer tr = player.GetComponent<TrailRenderer>();
        tr.time = 0.5f;

        player.outlineSpinner.SetActive(true);
          
    }
    
    public void RemoveEffect()
    {
        player.normalizeTrail();
       
        player.thunderbolt = 1.0f;
        enabled = false;
        player.outlineSpinner.SetActive(false);
    }
    
    void Update ()
    {
        // Scaled time is used, so slow motion stretches the effect in real time.
        timeLeft -= Time.deltaTime;
        
        if(timeLeft < 0.0f)
        {
            RemoveEffect();
        }
             
    }
}
