/*
 * Declares the events sent through EventManager, nested so they are named GameEventType.X. Each is
 * a data holder whose public fields are set once in its constructor; the empty ones carry only
 * their type. TriggerEvent looks listeners up by the event's exact runtime type, so a listener
 * added for GameEvent hears none of these subclasses, and every listener of one type gets the same
 * event object in turn.
 */
using UnityEngine;

public class GameEventType
{
    /// <summary>
    /// Base of all events and the type EventManager stores listeners under; AddListener casts it
    /// back to the listener's own type. Fields are public and writable, so a change made by one
    /// listener is seen by later listeners of the same event.
    /// </summary>
    public class GameEvent
    {
    }

    /// <summary>
    /// Program's death line adds ", revival possible" and ", chose the skull" from the first two
    /// flags.
    /// </summary>
    public class PlayerDiedEvent : GameEvent
    {
        public bool possibleRevival;
        public bool choseSkull;
        public bool willShowStaticAd;

        public PlayerDiedEvent(bool possibleRevival, bool choseSkull, bool willShowStaticAd)
        {
            this.possibleRevival = possibleRevival;
            this.choseSkull = choseSkull;
            this.willShowStaticAd = willShowStaticAd;
        }
    }

    public class JumpStarted : GameEvent
    {
        public bool bonus;
        public bool fromObstacle;

        public JumpStarted(bool bonus, bool fromObstacle)
        {
            this.bonus = bonus;
            this.fromObstacle = fromObstacle;
        }
    }

    public class HitObstacleEvent : GameEvent
    {
        public bool hitSuperBlack;
        public bool isSpecial;

        public HitObstacleEvent(bool hitSuperBlack, bool isSpecial)
        {
            this.hitSuperBlack = hitSuperBlack;
            this.isSpecial = isSpecial;
        }
    }

    /// <summary>
    /// Program logs a combo only when jumpCombo is above 1, using the text of the JumpComboText
    /// object rather than these fields.
    /// </summary>
    public class AddedComboEvent : GameEvent
    {
        public int comboMultiplier;
        public Vector3 pos;
        public int jumpCombo;

        public AddedComboEvent(int comboMultiplier, Vector3 pos, int jumpCombo)
        {
            this.comboMultiplier = comboMultiplier;
            this.pos = pos;
            this.jumpCombo = jumpCombo;
        }
    }

    /// <summary>
    /// Program prints scoreMultiplier after an "x", e.g. "loop completed: multiplier x3".
    /// </summary>
    public class CompletedLoopEvent : GameEvent
    {
        public int scoreMultiplier;

        public CompletedLoopEvent(int scoreMultiplier)
        {
            this.scoreMultiplier = scoreMultiplier;
        }
    }

    /// <summary>
    /// Program prints levelNumber as "level N".
    /// </summary>
    public class NewLevelReached : GameEvent
    {
        public int levelNumber;

        public NewLevelReached(int levelNumber)
        {
            this.levelNumber = levelNumber;
        }
    }

    /// <summary>
    /// Program uses points, blackExplosion and extraPoints: points 10 with both flags set prints
    /// "+10 black bonus" followed by the score.
    /// </summary>
    public class ScoreIncreasedEvent : GameEvent
    {
        public float angle;
        public float distance;
        public int points;
        public bool blackExplosion;
        public float explosionDistanceFromPlayer;
        public Vector3 pos;
        public bool extraPoints;

        public ScoreIncreasedEvent(float angle, float distance, int points, bool blackExplosion, float explosionDistanceFromPlayer, Vector3 pos, bool extraPoints)
        {
            this.angle = angle;
            this.distance = distance;
            this.points = points;
            this.blackExplosion = blackExplosion;
            this.explosionDistanceFromPlayer = explosionDistanceFromPlayer;
            this.pos = pos;
            this.extraPoints = extraPoints;
        }
    }

    /// <summary>
    /// type is a Pickup.EffectType value, which Program prints by its name.
    /// </summary>
    public class PowerupCollectedEvent : GameEvent
    {
        public Pickup.EffectType type;
        public bool jumpOnPickup;

        public PowerupCollectedEvent(Pickup.EffectType type, bool jumpOnPickup)
        {
            this.type = type;
            this.jumpOnPickup = jumpOnPickup;
        }
    }

    public class AudioButtonClicked : GameEvent
    {
        public bool soundEnabled;
        public bool musicEnabled;

        public AudioButtonClicked(bool soundEnabled, bool musicEnabled)
        {
            this.soundEnabled = soundEnabled;
            this.musicEnabled = musicEnabled;
        }
    }

    public class ShieldStatusChanged : GameEvent
    {
        public bool shieldActivated;

        public ShieldStatusChanged(bool shieldActivated)
        {
            this.shieldActivated = shieldActivated;
        }
    }

    /// <summary>
    /// isRewardVideo picks "rewarded" or "interstitial" in Program's ad line.
    /// </summary>
    public class AdShown : GameEvent
    {
        public bool isRewardVideo;

        public AdShown(bool isRewardVideo)
        {
            this.isRewardVideo = isRewardVideo;
        }
    }

    public class VideoFailure : GameEvent
    {
        public bool sdkFailure;

        public VideoFailure(bool sdkFailure)
        {
            this.sdkFailure = sdkFailure;
        }
    }

    public class ReviewDialogTriggeredAttempt : GameEvent
    {
        public bool wasFirstTime;
        public bool viewGuaranteed;

        public ReviewDialogTriggeredAttempt(bool wasFirstTime, bool viewGuaranteed)
        {
            this.wasFirstTime = wasFirstTime;
            this.viewGuaranteed = viewGuaranteed;
        }
    }

    public class InvincibilityChanged : GameEvent
    {
        public bool invincible;

        public InvincibilityChanged(bool invincible)
        {
            this.invincible = invincible;
        }
    }

    public class SpawnSpikesAlert : GameEvent
    {
        public float timeUntilSpawn;

        public SpawnSpikesAlert(float timeUntilSpawn)
        {
            this.timeUntilSpawn = timeUntilSpawn;
        }
    }

    /// <summary>
    /// Events with no fields: listeners learn only that the event happened.
    /// </summary>
    public class GameStartedEvent : GameEvent { }
    public class EarnedExtraLife : GameEvent { }
    public class AppLostFocus : GameEvent { }
    public class BackButtonPressed : GameEvent { }
    public class NewAchievementEarned : GameEvent { }
    public class QuitGame : GameEvent { }
    public class ReviewDialogWillBeAttempted : GameEvent { }
    public class RateGameChoiceMade : GameEvent { }
    public class VideoSuccess : GameEvent { }
    public class OptedIn : GameEvent { }
    public class OptedOut : GameEvent { }
    public class NewHighScoreReachedEvent : GameEvent { }
    public class BeatFarthestDistance : GameEvent { }
    public class FinishedComboEvent : GameEvent { }
    public class CollectedCoin : GameEvent { }
    public class ShareButtonTapped : GameEvent { }
    public class ScreenshotTaken : GameEvent { }
    public class GameOverMenuBeginDispaly : GameEvent { }
}
