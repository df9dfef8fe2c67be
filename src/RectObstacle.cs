using UnityEngine;

public class RectObstacle : ObstacleShape
{
    // The box shares the obstacle's BoxCollider2D with the other box shapes, so it sets its size.
    protected override Collider2D shapeCollider()
    {
        BoxCollider2D box = GetComponent<BoxCollider2D>();
        box.size = new Vector2(1f, 1f);
        return box;
    }
}
