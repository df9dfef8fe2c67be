/*
 * Animates one hand or foot of the player each frame from the player's jump velocity and actual
 * velocity. A foot resets to its neutral pose, then rotates about the midpoint between the player
 * and itself, tilting with speed. A hand eases toward a point offset from its neutral position
 * along the jump direction.
 */
using UnityEngine;

public class HandFeetLogic : MonoBehaviour 
{
    public Player player;
    public Vector2 neutralPos;
    public bool foot;

    const float hand_distance_spread = 0.4f;
    const float upper_hand_distance_mult = 0.75f; // * hand_distance_spread

    const float min_foot_angle = -60f;
    const float max_foot_angle = 40f;

	// Use this for initialization
	void Start () 
    {
	
	}

    /// <summary>
    /// Static, so every foot instance shares it, and the smoothing advances once per foot per
    /// frame.
    /// </summary>
    static float smoothedTilt = 0;

    // Update is called once per frame
    void Update() 
    {
        float jumpVel = player.jumpVel;

        if (player.isBlasting)
            jumpVel = 0f;

        Vector3 direction = new Vector3(0f, -jumpVel, 0f).normalized;


        if (foot)
        {
            transform.localPosition = neutralPos;
            transform.localRotation = transform.rotation = Quaternion.identity;

            Vector3 cent = player.transform.position + (transform.position - player.transform.position) * 0.5f;

            float clippedJumpVel = ExtensionMethods.clip(jumpVel, -0.6f, 0.6f);
            float angle = ExtensionMethods.convertToRange(clippedJumpVel, -0.6f, 0.6f, min_foot_angle, max_foot_angle);

            float velocityAngle = ExtensionMethods.clip(player.actualPlayerVel, 0f, 2f);

            // Moves 10% of the way toward a target tilt each update, where speed 1.75 maps to 50
            // degrees; from 0 the tilt reaches 5 after one step.
            smoothedTilt += (ExtensionMethods.convertToRange(velocityAngle, 0f, 1.75f, 0f, 50f) - smoothedTilt) * 0.1f;

            // Left and right feet swing opposite ways with the jump angle, and the right foot
            // takes a third more tilt.
            if (neutralPos.x < 0f)
            {
                transform.RotateAround(cent, transform.forward, angle - smoothedTilt);
            }
            else
            {
                transform.RotateAround(cent, transform.forward, -angle - smoothedTilt * 1.33f);
            }
        }
        else
        {


            float distanceMultiplier = 1f;

            float clippedJumpVel = ExtensionMethods.clip(jumpVel, -0.6f, 0f);

            // A negative jumpVel gives direction.y > 0. Then jumpVel -0.6 maps to 0.75, which
            // places the hand at 1.75 times the spread, while jumpVel 0 keeps the multiplier at 1.
            if (direction.y > 0f)
            {
                // we're in the upper portion
                distanceMultiplier = 1f + ExtensionMethods.convertToRange(clippedJumpVel, -0.6f, 0f, upper_hand_distance_mult, 0f);
            }

            Vector3 newPos = new Vector3(neutralPos.x, neutralPos.y, 0f) + direction * hand_distance_spread * distanceMultiplier;

            Vector3 curPos = transform.localPosition;

            float moveRate = 1f;

            // The hand snaps to its target when direction.y is negative. Otherwise it eases 5% per
            // frame, which includes zero velocity, where the normalized direction is zero.
            if (direction.y < 0f)
            {
                // we're in the bottom portion
                moveRate = 1f;
            }
            else
            {
                moveRate = 0.05f;
            }

            transform.localPosition = curPos + (newPos - curPos) * moveRate;

            float velocityAngle = ExtensionMethods.convertToRange(ExtensionMethods.clip(player.actualPlayerVel, 0f, 2f), 0f, 2f, 0f, 5f);

            transform.rotation = transform.localRotation = Quaternion.identity;

            transform.RotateAround(player.transform.position, -transform.forward, velocityAngle);
        }


	}
}
