/*
 * The circle obstacle shape: spawn sets its circle collider's radius to 0.5, and shapeCollider
 * hands that collider to ObstacleShape.
 */
using UnityEngine;

public class CircleObstacle : ObstacleShape
{
    private const float RADIUS = 0.5f;

    public void spawn()
    {
        GetComponent<CircleCollider2D>().radius = RADIUS;
    }

    protected override Collider2D shapeCollider()
    {
        return GetComponent<CircleCollider2D>();
    }
}
