/*
 * Trigger handler on the magnet's gravity circle, which follows the player each frame and pulls
 * obstacles that are not isSuperBlack toward the player. Enter and exit keep a running count of
 * obstacles inside, and only obstacles entering while fewer than three are counted get
 * gravityEffected set. During overlap, velocity pointing away from the player is removed.
 * Obstacles within 9 units get a force that rises sharply near the player, and farther ones moving
 * faster than 2 units per second are slowed by 2.5% per step. MagnetPowerup enables and disables
 * this component and its collider.
 */
using UnityEngine;

public class GravityEffect : MonoBehaviour 
{
   
    private Player player;
    private int numEntered;
    
    void Start () 
    {
	    player = GameObject.Find("Player").GetComponent<Player>();
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if(other.CompareTag ("Obstacle"))
        {
            Obstacle ob = other.GetComponent<Obstacle>();
            if(ob.isSuperBlack) return;

            ob.leftGravityField = true;
            ob.gravityEffected = false;
            numEntered--;
        }
    }
        
    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag ("Obstacle"))
        {
            Obstacle ob = other.GetComponent<Obstacle>();
            if(ob.isSuperBlack) return;

            numEntered++;
            // numEntered drops on exit, so a later obstacle can get the flag once others have
            // left.
            if(numEntered < 3)
            {
                ob.gravityEffected = true;
            }
        }
    }
    
    void OnTriggerStay2D(Collider2D other)
    {
        if(other.CompareTag ("Obstacle"))
        {
            Obstacle ob = other.GetComponent<Obstacle>();
            if(ob.isSuperBlack) return;

            Rigidbody2D rb = other.GetComponent<Rigidbody2D>();
            
            Vector3 dir = player.transform.position - other.transform.position;
            float dist = dir.magnitude;

            dir.Normalize();

            float dotProduct = Vector3.Dot(dir, rb.velocity.normalized);
            if(dotProduct < 0.0f)
            {
                dotProduct = 0;
            }
            else if(dotProduct > 1)
            {
                dotProduct = 1;
            }

            rb.velocity *= dotProduct;
     
            if(dist < 9.0f && dist > 0.0f)
            {       
                // At 9 units d is 1 and the force is 50; at 0.9 units d is about 0.1 and the force
                // about 500.
                float d = dist.convertToRange(0, 9, 0.00001f, 1.0f);
                rb.AddForce(dir * 1/d * 0.05f * 1000.0f, ForceMode2D.Force);
                ob.velocityEffectedByGravity = true;
                ob.leftGravityField = false;
            }

            else if(rb.velocity.sqrMagnitude > 4.0f)
            {
                rb.velocity *= 0.975f;
            }
        }
    }

    void Update()
    {
        // Following the player in Update keeps the circle centred on it.
        transform.position = player.transform.position;


    }
}
