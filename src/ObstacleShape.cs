using UnityEngine;

/// <summary>
/// One shape of the pooled obstacle: Obstacle enables the one in use and switches its collider.
/// </summary>
public abstract class ObstacleShape : MonoBehaviour
{
    protected abstract Collider2D shapeCollider();

    // Obstacle.spawn takes the collider to be on once the shape is switched on.
    void OnEnable()
    {
        shapeCollider().enabled = true;
    }

    public void EnableCollider(bool enable)
    {
        shapeCollider().enabled = enable;
    }

    public void DisableObstacleType()
    {
        enabled = false;
        EnableCollider(false);
    }
}
