using UnityEngine;

public class TriangleObstacle : ObstacleShape
{
    // The box shares the obstacle's BoxCollider2D with the other box shapes, so it sets its size.
    protected override Collider2D shapeCollider()
    {
        BoxCollider2D box = GetComponent<BoxCollider2D>();
        box.size = new Vector2(0.9f, 0.8f);
        return box;
    }
}
