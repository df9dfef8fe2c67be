/*
 * Spawns the obstacles that float above the ring and keeps track of them, drawing each one from
 * the shared obstacle pool. Update waits out a fixed interval and counts the tracked white and
 * black obstacles still within play height. It then decides whether to add one and of which kind,
 * and tries random spots until one is clear. Obstacles leave the tracked list only through
 * SetObstacleInactive, which ObstacleExploded also calls. Start needs the scene objects named
 * Player and CirclePath, and the pools built by PoolManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObstacleManager : MonoBehaviour
{
    /// <summary>
    /// Once this many whites are in play, no more whites spawn, and a black is forced if its cap
    /// allows.
    /// </summary>
    private const int WHITE_OBSTACLES = 10;
    private const int MAX_BLACK_OBSTACLES = 6;
    private const float BLACK_CHANCE = 0.25f;
    private const float ALL_BLACK_CHANCE = 0.2f;
    private const float CIRCLE_CHANCE = 0.6f;
    private const int OBSTACLES_PER_LEVEL = 25;
    private const float SPAWN_INTERVAL = 0.2f;
    // Heights above the ring that a bounce reaches.
    private const float MIN_HEIGHT = 1f;
    private const float MAX_HEIGHT = 6.5f;
    // Obstacles farther out than this above the ring no longer count as in play.
    private const float PLAY_HEIGHT = 12f;
    private const float MIN_SPACING = 1.75f;
    private const float MIN_PLAYER_DISTANCE = 4f;
    private const int SPAWN_TRIES = 8;

    private readonly List<Obstacle> obstacles = new List<Obstacle>();
    private Player player;
    private CirclePath circlePath;
    private float timeUntilSpawn;
    private int obstaclesExploded;
    private bool spawnedFirst;

    void Start()
    {
        player = GameObject.Find("Player").GetComponent<Player>();
        circlePath = GameObject.Find("CirclePath").GetComponent<CirclePath>();

        foreach (GameObject obj in PoolManager.obstaclePool.objects)
        {
            obj.GetComponent<Obstacle>().init();
        }

        EventManager.Instance.AddListener<GameEventType.ScoreIncreasedEvent>(OnScoreIncreased);
    }

    void OnScoreIncreased(GameEventType.ScoreIncreasedEvent e)
    {
        GameObject text;
        // With force reuse, when every text is showing, the oldest one is moved to the new score
        // rather than dropping the score.
        if (PoolManager.pointsTextPool.TryGetNextObject(e.pos, Quaternion.identity, out text, true))
        {
            text.GetComponent<PointsText>().initWithPoints(e.points, e.pos, e.extraPoints);
        }
    }

    public void ObstacleExploded(GameObject obstacle, bool earnPoints)
    {
        if (earnPoints)
        {
            obstaclesExploded++;
            // Integer division gives one level per 25 scoring explosions: the 25th gives 1 + 25 /
            // 25 = 2, and the 49th still gives 2. This code only raises the phase.
            int level = 1 + obstaclesExploded / OBSTACLES_PER_LEVEL;
            if (level > player.phase)
            {
                player.phase = level;
                EventManager.Instance.TriggerEvent(new GameEventType.NewLevelReached(level));
            }
        }

        SetObstacleInactive(obstacle);
    }

    public void SetObstacleInactive(GameObject obstacle)
    {
        Obstacle obs = obstacle.GetComponent<Obstacle>();
        obstacles.Remove(obs);
        obs.init();
    }

    void Update()
    {
        if (GameManager.inMainMenu() || player.playerDied)
        {
            return;
        }

        float radius = circlePath.getRadius();

        // The player falls onto the ring when a run starts, so the first obstacle waits below it.
        if (!spawnedFirst)
        {
            spawnedFirst = true;
            // Placed straight under the player without calling isFree, so MIN_PLAYER_DISTANCE does
            // not apply to it.
            spawn(false, SpawnParam.ObstacleType.CIRCLE, player.playerAngle, radius + MIN_HEIGHT);
        }

        timeUntilSpawn -= Time.deltaTime;
        if (timeUntilSpawn > 0f)
        {
            return;
        }
        // The timer restarts before any check, so a turn that spawns nothing still waits a full
        // interval.
        timeUntilSpawn = SPAWN_INTERVAL;

        int whites = 0;
        int blacks = 0;
        foreach (Obstacle obs in obstacles)
        {
            // Distance is measured from the origin, which is also the ring's centre in
            // pointOnRing. Obstacles beyond radius + 12 free up their slot.
            if (obs.transform.position.magnitude < radius + PLAY_HEIGHT)
            {
                if (obs.isSuperBlack)
                {
                    blacks++;
                }
                else
                {
                    whites++;
                }
            }
        }

        // The black cap is phase + 1, but never more than 6: phase 1 allows 2 blacks in play, and
        // phase 5 or higher allows 6. Below the cap, a black is certain once whites reach 10, and
        // otherwise has a 25% chance.
        bool black = blacks < Mathf.Min(player.phase + 1, MAX_BLACK_OBSTACLES) && (whites >= WHITE_OBSTACLES || Random.value < BLACK_CHANCE);
        // Whites are full and blacks are at their cap, so this turn spawns nothing.
        if (!black && whites >= WHITE_OBSTACLES)
        {
            return;
        }

        SpawnParam.ObstacleType type = SpawnParam.ObstacleType.CIRCLE;
        if (Random.value > CIRCLE_CHANCE)
        {
            // Random.Range with ints leaves out its upper bound, hence the + 1. SQUARE, TRIANGLE
            // and TUBE are equally likely, and NONE never comes up.
            type = (SpawnParam.ObstacleType)Random.Range((int)SpawnParam.ObstacleType.SQUARE, (int)SpawnParam.ObstacleType.TUBE + 1);
        }

        // Up to eight random spots are tried; if none is clear, nothing spawns this turn.
        for (int i = 0; i < SPAWN_TRIES; i++)
        {
            float angle = Random.Range(0f, 360f);
            float distance = radius + Random.Range(MIN_HEIGHT, MAX_HEIGHT);
            if (isFree(pointOnRing(angle, distance)))
            {
                spawn(black, type, angle, distance);
                return;
            }
        }
    }

    Vector3 pointOnRing(float angle, float distance)
    {
        // Angles run clockwise from the top, as the player's do.
        return new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad), 0f) * distance;
    }

    bool isFree(Vector3 pos)
    {
        if ((pos - player.transform.position).magnitude < MIN_PLAYER_DISTANCE)
        {
            return false;
        }

        foreach (Obstacle obs in obstacles)
        {
            if ((pos - obs.transform.position).magnitude < MIN_SPACING)
            {
                return false;
            }
        }
        return true;
    }

    void spawn(bool black, SpawnParam.ObstacleType type, float angle, float distance)
    {
        SpawnParam p = new SpawnParam();
        p.pos = pointOnRing(angle, distance);

        GameObject obj;
        // Without reuse, the spawn is dropped once all 40 pooled obstacles are out.
        if (!PoolManager.obstaclePool.TryGetNextObject(p.pos, Quaternion.identity, out obj, false))
        {
            return;
        }

        p.type = type;
        p.superBlack = black;
        p.allBlack = black && Random.value < ALL_BLACK_CHANCE;
        p.spawnAngle = angle;
        p.distance = distance;
        p.rotZ = Random.Range(0f, 360f);
        p.rot = Quaternion.Euler(0f, 0f, p.rotZ);
        p.scale = Vector3.one * Random.Range(0.9f, 1.3f);

        // Black ones drift, so those left alone leave the play area and are removed far out.
        if (black)
        {
            p.velocity = Random.insideUnitCircle.normalized * Random.Range(0.3f, 1f);
        }

        Obstacle obs = obj.GetComponent<Obstacle>();
        obs.spawn(p, false);
        obstacles.Add(obs);
    }
}
