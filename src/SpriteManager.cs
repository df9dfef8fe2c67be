/*
 * A singleton holding one sprite field, NoAdsUniversal.
 */
using UnityEngine;

public class SpriteManager : GenericSingleton<SpriteManager>
{
    public Sprite NoAdsUniversal;
}
