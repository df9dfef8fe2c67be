/*
 * Sets up a faint decorative sprite with a random position, alpha, size, drift direction and
 * speed, chosen once when it starts.
 */
using UnityEngine;

public class Bokeh : MonoBehaviour {
    SpriteRenderer sprite;
    float tempAlpha;
    float alpha = MIN_ALPHA;
    const float MAX_ALPHA = 0.075f;
    const float MIN_ALPHA = 0.03f;
    float speed;
    Vector2 dir;
    bool respawn;

    const float minRange = 5f;
    const float maxRange = 50f;
    // Use this for initialization
    void Start() {
        // The normalized direction times a length of 5..50 places the sprite on a random point of
        // a ring around the origin, not anywhere inside a disc.
        transform.position = UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(minRange, maxRange);
        sprite = gameObject.GetComponent<SpriteRenderer>();

        alpha = tempAlpha = UnityEngine.Random.Range(MIN_ALPHA, MAX_ALPHA);

        transform.localScale *= UnityEngine.Random.Range(0.75f, 2.5f);
        dir = UnityEngine.Random.insideUnitCircle.normalized;
        sprite.color = new Color(1f, 1f, 1f, alpha);
        speed = 0.005f + UnityEngine.Random.Range(0.002f, 0.005f);
    }
}
