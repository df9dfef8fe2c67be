/*
 * A pickup that grows in, waits to be collected and deactivates after twelve seconds. When
 * collected, it gives the player its effect component, raises PowerupCollectedEvent and
 * deactivates; its type is set from outside after activation.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
    public enum EffectType
    {
        Explosion,
        Star,
        Mushroom,
        Gravity,
        MegaJump,
        Thunderbolt,
        BlackHole,
        SlowMotion
    }

    private const float GROW_TIME = 0.5f;
    private const float LIFETIME = 12f;

    public EffectType type;

    private float timeAlive;
    private Vector3 normalScale;

    void Awake()
    {
        tag = "Pickup";
        normalScale = transform.localScale;
    }

    void OnEnable()
    {
        // A reactivated pickup starts growing from zero again.
        timeAlive = 0f;
    }

    public bool isReady()
    {
        return timeAlive >= GROW_TIME;
    }

    public void ApplyPickup()
    {
        GameObject player = GameObject.Find("Player");

        switch (type)
        {
            case EffectType.Explosion: apply<ExplosionPowerup>(player); break;
            case EffectType.Star: apply<Blast>(player); break;
            case EffectType.Mushroom: apply<MarioMushroom>(player); break;
            case EffectType.Gravity: apply<MagnetPowerup>(player); break;
            case EffectType.MegaJump: apply<MegaJump>(player); break;
            case EffectType.Thunderbolt: apply<ThunderboltEffect>(player); break;
            case EffectType.BlackHole: apply<BlackHole>(player); break;
            case EffectType.SlowMotion: apply<SlowMotionPickup>(player); break;
        }

        // Raised after the effect, so a mega jump's first bounce uses JUMP_MULTIPLIER. The star
        // sets its own motion, so it does not bounce.
        EventManager.Instance.TriggerEvent(new GameEventType.PowerupCollectedEvent(type, type != EffectType.Star));
        gameObject.SetActive(false);
    }

    static void apply<T>(GameObject player) where T : PickupBehavior
    {
        T effect = player.GetComponent<T>();
        // The effect component stays on the player, so a second pickup of the same type reuses it
        // and calls ApplyEffect again.
        if (!effect)
        {
            effect = player.AddComponent<T>();
        }
        effect.ApplyEffect();
    }

    void Update()
    {
        timeAlive += Time.deltaTime;
        // Scale goes from zero to full over GROW_TIME: at 0.25 s it is half size, and from 0.5 s
        // on it is full size, which is when isReady turns true.
        transform.localScale = normalScale * Mathf.Clamp01(timeAlive / GROW_TIME);

        if (timeAlive > LIFETIME)
        {
            gameObject.SetActive(false);
        }
    }
}
