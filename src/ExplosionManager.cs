/*
 * Places explosion effects from pools: a scatter of explosion sprites, then one particle burst at
 * the centre.
 */
using UnityEngine;

public static class ExplosionManager
{
    private const float SPREAD = 1.5f;
    private const float LARGE_SIZE = 2f;

    /// <summary>
    /// Scatters numSprites pooled explosion sprites around position and plays one particle burst.
    /// </summary>
    public static void createExplosion(Vector3 position, int numSprites, bool large, bool black)
    {
        float size = large ? LARGE_SIZE : 1f;

        for (int i = 0; i < numSprites; i++)
        {
            // Each sprite lands within 1.5 units of position, or 3 if large.
            Vector3 pos = position + (Vector3)(Random.insideUnitCircle * SPREAD * size);
            GameObject obj;
            if (!PoolManager.spriteExplosionPool.TryGetNextObject(pos, Quaternion.identity, out obj, false))
            {
                // An exhausted pool stops the sprite loop, but the particle burst is still tried.
                break;
            }

            ExplosionSprite sprite = obj.GetComponent<ExplosionSprite>();
            // Scale runs from 0.5 to 1.5 times size, so from 1 to 3 when large.
            sprite.setScale(Random.Range(0.5f, 1.5f) * size);
            sprite.setColor(black ? Color.black : Color.white);
        }

        GameObject particles;
        if (PoolManager.obstacleExplosionPool.TryGetNextObject(position, Quaternion.identity, out particles, false))
        {
            particles.GetComponent<ParticleSystem>().Play();
        }
    }
}
