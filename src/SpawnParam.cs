/*
 * Settings for one obstacle spawn, handed to Obstacle.spawn. ObstacleManager leaves isDestroyer,
 * rotationalVelocityAroundPath and color at their defaults.
 */
using UnityEngine;

public class SpawnParam
{
    public enum ObstacleType
    {
        /// <summary>
        /// ObstacleManager's random type pick never chooses this.
        /// </summary>
        NONE,
        CIRCLE,
        SQUARE,
        TRIANGLE,
        TUBE
    }

    public ObstacleType type = ObstacleType.CIRCLE;
    public bool superBlack;
    public bool allBlack;
    public bool isDestroyer;
    public Vector3 pos;
    public Vector3 velocity;
    public Vector3 scale = Vector3.one;
    public float spawnAngle;
    public float distance;
    public float rotZ;
    public Quaternion rot = Quaternion.identity;
    public float rotationalVelocityAroundPath;
    public Color color = Color.white;
}
