/*
 * Builds the game's object pools at fixed sizes in Awake and exposes them as static fields for
 * other scripts, which read them in their own Start, as ObstacleManager does.
 */
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    public static ObjectPool spriteExplosionPool;
    public static ObjectPool obstacleExplosionPool;
    public static ObjectPool extraPointCirclePool;
    public static ObjectPool lightPool;
    public static ObjectPool spikePool;
    public static ObjectPool obstaclePool;
    public static ObjectPool pickupPool;
    public static ObjectPool pointsTextPool;

    /// <summary>
    /// Each prefab is copied as many times as its pool's size.
    /// </summary>
    public GameObject spriteExplosionPrefab;
    public GameObject obstacleExplosionPrefab;
    public GameObject extraPointCirclePrefab;
    public GameObject lightPrefab;
    public GameObject spikePrefab;
    public GameObject obstaclePrefab;
    public GameObject pickupPrefab;
    public GameObject pointsTextPrefab;

    // The pools are static, so they are built again for every loaded scene.
    void Awake()
    {
        spriteExplosionPool = new ObjectPool(spriteExplosionPrefab, 30);
        obstacleExplosionPool = new ObjectPool(obstacleExplosionPrefab, 15);
        extraPointCirclePool = new ObjectPool(extraPointCirclePrefab, 4);
        lightPool = new ObjectPool(lightPrefab, 4);
        spikePool = new ObjectPool(spikePrefab, 32);
        // A prefab left unassigned gives an empty pool, whose TryGetNextObject always fails.
        obstaclePool = new ObjectPool(obstaclePrefab, 40);
        // At most three pickups can be out at once.
        pickupPool = new ObjectPool(pickupPrefab, 3);
        pointsTextPool = new ObjectPool(pointsTextPrefab, 15);
    }
}
