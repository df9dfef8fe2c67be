/*
 * Base class for the effects that Pickup adds to the player and then triggers.
 */
using UnityEngine;

public abstract class PickupBehavior : MonoBehaviour
{
    public abstract void ApplyEffect();
}
