/*
 * Every six to ten seconds of play, places a pooled pickup on the far side of the ring from the
 * player. Each new pickup gets the next effect type in turn, starting from a random one.
 */
using UnityEngine;

public class PickupManager : MonoBehaviour
{
    private const float MIN_SPAWN_TIME = 6f;
    private const float MAX_SPAWN_TIME = 10f;
    private const float MIN_HEIGHT = 2f;
    private const float MAX_HEIGHT = 6f;

    private Player player;
    private CirclePath circlePath;
    /// <summary>
    /// The first pickup comes after six seconds of play, since time in the menu is not counted.
    /// </summary>
    private float timeUntilSpawn = MIN_SPAWN_TIME;
    private int nextType;

    void Start()
    {
        player = GameObject.Find("Player").GetComponent<Player>();
        circlePath = GameObject.Find("CirclePath").GetComponent<CirclePath>();
        nextType = Random.Range(0, System.Enum.GetValues(typeof(Pickup.EffectType)).Length);
    }

    void Update()
    {
        if (GameManager.inMainMenu() || player.playerDied)
        {
            return;
        }

        timeUntilSpawn -= Time.deltaTime;
        if (timeUntilSpawn > 0f)
        {
            return;
        }
        // The timer resets before the pool is asked, so when all three pickups are out this turn
        // is skipped.
        timeUntilSpawn = Random.Range(MIN_SPAWN_TIME, MAX_SPAWN_TIME);

        // Across the ring from the player, so it has grown in before the player gets there.
        float angle = (player.playerAngle + Random.Range(90f, 270f)) * Mathf.Deg2Rad;
        float distance = circlePath.getRadius() + Random.Range(MIN_HEIGHT, MAX_HEIGHT);
        Vector3 pos = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0f) * distance;

        GameObject obj;
        if (PoolManager.pickupPool.TryGetNextObject(pos, Quaternion.identity, out obj, false))
        {
            // Types come in turn, so every one of them appears.
            int count = System.Enum.GetValues(typeof(Pickup.EffectType)).Length;
            // The count wraps round: with eight types, nextType 7 gives SlowMotion and 8 gives
            // Explosion. It only advances when a pickup is placed.
            obj.GetComponent<Pickup>().type = (Pickup.EffectType)(nextType++ % count);
        }
    }
}
