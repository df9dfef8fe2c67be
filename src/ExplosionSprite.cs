/*
 * A pooled explosion sprite that grows to 2.5 times its set scale and fades out over 0.35 seconds,
 * then deactivates.
 */
using UnityEngine;

public class ExplosionSprite : MonoBehaviour
{
    private const float LIFETIME = 0.35f;
    private const float GROWTH = 1.5f;

    private SpriteRenderer sprite;
    private Color color = Color.white;
    private float scale = 1f;
    private float time;

    void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
    }

    void OnEnable()
    {
        // Reset on each activation, so a reused sprite starts its animation again.
        time = 0f;
    }

    public void setScale(float newScale)
    {
        scale = newScale;
        transform.localScale = new Vector3(scale, scale, 1f);
    }

    public void setColor(Color newColor)
    {
        color = newColor;
        sprite.color = color;
    }

    // Grows and fades, then goes back to its pool.
    void Update()
    {
        // Unscaled time keeps it running while Time.timeScale is 0.
        time += Time.unscaledDeltaTime;
        float t = time / LIFETIME;
        if (t >= 1f)
        {
            gameObject.SetActive(false);
            return;
        }

        // E.g. at t = 0.5, scale 1 becomes 1.75 and alpha halves.
        float s = scale * (1f + GROWTH * t);
        transform.localScale = new Vector3(s, s, 1f);
        sprite.color = new Color(color.r, color.g, color.b, color.a * (1f - t));
    }
}
