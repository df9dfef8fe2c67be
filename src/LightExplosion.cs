/*
 * A pooled flash that grows from nothing and fades over its duration, then deactivates: white, 0.5
 * s, up to scale 15 by default, or black, 1 s, up to scale 30 after setAsBlackHole.
 */
using UnityEngine;

public class LightExplosion : MonoBehaviour
{
    private const float LIGHT_TIME = 0.5f;
    private const float LIGHT_SCALE = 15f;
    private const float BLACK_HOLE_TIME = 1f;
    private const float BLACK_HOLE_SCALE = 30f;

    private SpriteRenderer sprite;
    private Color color;
    private float duration;
    private float maxScale;
    private float time;

    void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
    }

    void OnEnable()
    {
        // OnEnable restores the white defaults, so setAsBlackHole only holds if it is called after
        // each activation.
        time = 0f;
        color = Color.white;
        duration = LIGHT_TIME;
        maxScale = LIGHT_SCALE;
    }

    public void setAsBlackHole()
    {
        color = Color.black;
        duration = BLACK_HOLE_TIME;
        maxScale = BLACK_HOLE_SCALE;
    }

    // Spreads out and fades, then goes back to its pool.
    void Update()
    {
        time += Time.unscaledDeltaTime;
        float t = time / duration;
        if (t >= 1f)
        {
            gameObject.SetActive(false);
            return;
        }

        // E.g. a black hole at 0.5 s: t = 0.5, scale 15, alpha 0.5.
        float s = maxScale * t;
        transform.localScale = new Vector3(s, s, 1f);
        sprite.color = new Color(color.r, color.g, color.b, 1f - t);
    }
}
