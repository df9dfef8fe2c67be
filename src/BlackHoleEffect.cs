/*
 * Trigger handler on the black hole's bounding circle that pulls obstacles marked isSuperBlack
 * toward its centre on every physics step while they overlap. Each step it turns the obstacle
 * toward the centre, stretches and fades it as it closes in, and removes any velocity not heading
 * inward. It then adds an inward impulse that grows as distance shrinks. Once an obstacle is
 * within 1 unit or moving faster than 200, it is frozen, scored through the static blackHolePoints
 * and the Player, and handed back to ObstacleManager. blackHolePoints is static and not assigned
 * in this class, so it has to be set before any obstacle is caught.
 */
using UnityEngine;

public class BlackHoleEffect : MonoBehaviour 
{
    private Player player;
    private ObstacleManager obstacleManager;

    public static BlackHolePointsLogic blackHolePoints;

    public int numObstaclesEffected = 1;

	void Start () 
    {
	    player = GameObject.Find("Player").GetComponent<Player>();
        obstacleManager = GameObject.Find("Main").GetComponent<ObstacleManager>();
    }

    void OnEnable()
    {
        numObstaclesEffected = 1;
    }

    void OnTriggerStay2D(Collider2D other)
    {   
        if(other.CompareTag ("Obstacle"))
        {
            Obstacle ob = other.GetComponent<Obstacle>();
            if(!ob.isSuperBlack) return;
            other.GetComponent<Rigidbody2D>().isKinematic = false;

            ob.suckedIn = true;
            Rigidbody2D rb =  other.GetComponent<Rigidbody2D>();

            Vector3 dir = transform.position - other.transform.position;
            float dist = dir.magnitude;
            // Atan2 gives the direction to the centre in degrees; adding 90 below lines the
            // sprite's y axis, which the stretch lengthens, up along the line to the centre.
            float angle = Mathf.Atan2(dir.normalized.y, dir.normalized.x) * 180 / Mathf.PI;

            ob.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle + 90));


            float modifier = 2.5f;
            float d = dist;
            // Distance is clamped to 1..25 so both range mappings below stay within their output
            // ranges.
            if(d < 1.0f)
            {
                d = 1.0f;
            }
            else if(d > 25.0f)
            {
                d = 25.0f;
            }

            // At d = 1 the y stretch is 3.5 and the alpha 0.05; at d = 25 the stretch is 1 and the
            // sprite is fully opaque.
            modifier = d.convertToRange(1.0f, 25.0f, 3.5f, 1.0f);
            float scaleCorrection = d.convertToRange(1.0f, 25.0f, 0.05f, 1.0f);
            other.GetComponent<SpriteRenderer>().color = new Color(1,1,1, scaleCorrection);
            other.transform.localScale = new Vector3(ob.actualScale, ob.actualScale * modifier,1);

            if(dist < 1.0f || rb.velocity.magnitude > 200.0f)
            {
                // Capture only happens while the collider is active and enabled; otherwise the
                // obstacle falls through to the pull below.
                if(other.isActiveAndEnabled)
                {
                    ob.suckedIn = false;
                    rb.velocity = new Vector2(0.0f, 0.0f);
                    rb.angularVelocity = 0;
                    rb.inertia = 0;
                    rb.angularDrag = 0;

                    // Zeroing all motion and making the body kinematic stops leftover movement
                    // before ObstacleManager takes the obstacle back.
                    rb.isKinematic = true;
                    int pointsWorth = player.getScoreMultiplier();

                    blackHolePoints.obstacleSucked(gameObject.transform.position, pointsWorth);
                    player.increaseScore(pointsWorth);
                    obstacleManager.SetObstacleInactive(other.gameObject);
                    return;
                }
            }

            Vector3 directionToRb = dir;
            directionToRb.Normalize();
            // Scaling velocity by the dot product clamped to 0..1 drops motion away from or
            // sideways to the centre. An obstacle moving straight away gets 0 and stops, and one
            // moving straight in keeps its speed.
            float dotProduct = Vector3.Dot(directionToRb, rb.velocity.normalized);
            if(dotProduct < 0.0f)
            {
                dotProduct = 0;
            }
            else if(dotProduct > 1)
            {
                dotProduct = 1;
            }

            rb.velocity *= dotProduct;

            if(dist > 25.0f)
            {
                dist = 25.0f;
            }
            else if(dist < 0)
            {
                dist = 0;
            }
            // At 25 units d2 is 1 and the impulse is 5; at 0 units d2 is 0.1 and the impulse is
            // 50, so the pull grows tenfold near the centre.
            float d2 = dist.convertToRange(0, 25.0f, 0.1f, 1.0f);

            rb.AddForce(directionToRb * 1/d2 * 5f, ForceMode2D.Impulse);




          
        }

      
    }

    void Update()
    {
    }

}
