/*
 * A spike that flies straight at 30 units per second for one second, about 30 units, and explodes
 * any obstacle it touches. A static count tracks how many spikes are in flight.
 */
using UnityEngine;

public class Spike : MonoBehaviour
{
    /// <summary>
    /// Rises in init and falls in OnDisable; the counted flag stops a spike from being counted
    /// twice.
    /// </summary>
    public static int spikesInScene;

    private const float SPEED = 30f;
    private const float LIFETIME = 1f;

    private Vector3 velocity;
    private float timeLeft;
    private bool counted;

    public void init(Vector3 position, Vector3 direction, float angle)
    {
        transform.position = position;
        // The spike's tip points along its flight.
        transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f);
        velocity = direction.normalized * SPEED;
        timeLeft = LIFETIME;

        if (!counted)
        {
            counted = true;
            spikesInScene++;
        }
    }

    void Update()
    {
        transform.position += velocity * Time.deltaTime;

        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0f)
        {
            gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        if (counted)
        {
            counted = false;
            spikesInScene--;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Obstacle"))
        {
            other.GetComponent<Obstacle>().Explode(true);
        }
    }
}
