/*
 * Plays sound effects and looping background music in response to game events, and keeps one
 * persistent instance across scene loads. Awake keeps the first instance and subscribes its
 * handlers to EventManager. OnEnable creates the one-shot sources and, only while the static music
 * source is still null, the looping music source. The sound and music flags are static: they are
 * loaded from PlayerPrefsExt and replaced when the audio button event arrives. Update accumulates
 * unscaled time, which throttles the combo jump sound and the black-explosion sound.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
    // Effects
    public AudioClip blackExplosion;
    public AudioClip shieldAlert;
    public AudioClip shieldDeactivated;
    public AudioClip shieldActivated;
    public AudioClip jumpSound;
    public AudioClip landedSound;
    public AudioClip diedSound;
    public AudioClip powerupSound;
    public AudioClip slowMotionSound;
    public AudioClip starSound;
    public AudioClip mushroomSound;
    public AudioClip explosionPowerupSound;
    // Music
    public AudioClip musicClip;
    public AudioClip newHighScore;
    public AudioClip gravityEffect;
    public AudioClip reviveSound;
    public AudioClip megaJump;
    public AudioClip multiplier;
    public AudioClip thunderbolt;
    public AudioClip blackHole;

    /// <summary>
    /// Static, so these flags and the music source are shared by every instance and outlive a
    /// destroyed duplicate.
    /// </summary>
    private static bool useAltExplosion = false;
    private static bool soundEnabled = true;
    private static bool musicEnabled = true;
    private AudioSource jumpSource;
    private AudioSource source;
    private static AudioSource bgMusic;
    private static AudioManager instanceRef;
    /// <summary>
    /// Seconds of unscaled time since each sound last played; Update adds to them every frame and
    /// the handlers reset them to zero.
    /// </summary>
    private float lastPlayedJumpSound;
    private float lastBlackExplosion;
    private bool shieldUp = false;
    private Player player;
    void Start() {
        shieldUp = false;
        // The flags are read again here even though OnEnable has already loaded them.
        soundEnabled = PlayerPrefsExt.GetBool("sound", true);
        musicEnabled = PlayerPrefsExt.GetBool("music", true);
        player = GameObject.Find("Player").GetComponent<Player>();
    }
    /// <summary>
    /// Every effect goes through the shared one-shot source, so overlapping clips mix rather than
    /// cut each other off.
    /// </summary>
    public void playSound(AudioClip clip) {
        if (soundEnabled == true) {
            source.PlayOneShot(clip, 1f);
        }
    }

    public void pauseMusic() {
        // The music is touched only when it is enabled, and the isPlaying check keeps these two
        // calls from acting twice in a row.
        if (musicEnabled == true && bgMusic.isPlaying) {
            bgMusic.Pause();
        }
    }
    public void resumeMusic() {
        if (musicEnabled == true && !bgMusic.isPlaying) {
            bgMusic.Play();
        }
    }

    private void subscribeEvents() {
        // The handlers stay registered for the life of the persistent instance, since nothing here
        // removes them.
        EventManager.Instance.AddListener<GameEventType.ShieldStatusChanged>(OnShieldChanged);
        EventManager.Instance.AddListener<GameEventType.JumpStarted>(OnJumpStarted);
        EventManager.Instance.AddListener<GameEventType.AddedComboEvent>(OnIncreasedCombo);
        EventManager.Instance.AddListener<GameEventType.FinishedComboEvent>(OnFinishedCombo);
        EventManager.Instance.AddListener<GameEventType.PlayerDiedEvent>(OnPlayerDied);
        EventManager.Instance.AddListener<GameEventType.PowerupCollectedEvent>(OnPowerupCollected);
        EventManager.Instance.AddListener<GameEventType.AudioButtonClicked>(OnAudioButtonClicked);
        EventManager.Instance.AddListener<GameEventType.GameStartedEvent>(OnGameStarted);
        EventManager.Instance.AddListener<GameEventType.ScoreIncreasedEvent>(OnScoreIncreased);
        EventManager.Instance.AddListener<GameEventType.EarnedExtraLife>(OnEarnedExtraLife);
        EventManager.Instance.AddListener<GameEventType.CompletedLoopEvent>(OnCompletedLoop);
        EventManager.Instance.AddListener<GameEventType.NewHighScoreReachedEvent>(e => playHighScoreEffect());
    }
    void Awake() {
        // The first instance survives scene loads. A later duplicate calls subscribeEvents on the
        // surviving instance and then destroys itself at once, and the return skips the rest of
        // Awake.
        if (instanceRef == null) {
            instanceRef = this;
            DontDestroyOnLoad(gameObject);
            subscribeEvents();
        }
        else {
            instanceRef.subscribeEvents();
            DestroyImmediate(gameObject);
            return;
        }
    }
    void OnEnable() {
        // These sources are added on each enable. The music source is created only while the
        // static reference is null, so it plays continuously across scenes.
        source = gameObject.AddComponent<AudioSource>();
        jumpSource = gameObject.AddComponent<AudioSource>();

        soundEnabled = PlayerPrefsExt.GetBool("sound", true);
        musicEnabled = PlayerPrefsExt.GetBool("music", true);
        if (bgMusic == null) {
            bgMusic = gameObject.AddComponent<AudioSource>();
            bgMusic.clip = musicClip;
            bgMusic.loop = true;
            if (musicEnabled) {
                bgMusic.Play();
            }
        }
    }
    public void playHighScoreEffect() {
        if (soundEnabled) {
            source.PlayOneShot(newHighScore, 1.0f);
        }
    }

    private void OnEarnedExtraLife(GameEventType.EarnedExtraLife e) {
        if (soundEnabled) {
            source.PlayOneShot(reviveSound, 1.0f);
        }
    }
    private void OnCompletedLoop(GameEventType.CompletedLoopEvent e) {
        if (soundEnabled) {
            source.PlayOneShot(multiplier, 2f);
        }
    }

    private void OnAudioButtonClicked(GameEventType.AudioButtonClicked e) {
        // The old flag is compared with the incoming one before being overwritten, so music starts
        // or stops only on an actual change; assigning first would skip both branches.
        if (musicEnabled == false && e.musicEnabled == true) {
            bgMusic.Play();
        }
        else if (musicEnabled == true && e.musicEnabled == false) {
            bgMusic.Stop();
        }

        soundEnabled = e.soundEnabled;
        musicEnabled = e.musicEnabled;

        PlayerPrefsExt.SetBool("sound", soundEnabled);
        PlayerPrefsExt.SetBool("music", musicEnabled);
    }

    private void OnScoreIncreased(GameEventType.ScoreIncreasedEvent e) {
        if (soundEnabled == false) {
            return;
        }
        // The distance is clamped to 1..40, the input span given to convertToRange, and the result
        // becomes the PlayOneShot volume scale. Farther explosions get values nearer the 0.05 end.
        float pitch = e.explosionDistanceFromPlayer;

        if (pitch < 1f) {
            pitch = 1f;
        }
        if (pitch > 40f) {
            pitch = 40f;
        }


        if (e.blackExplosion == true) {
            // At most one black-explosion sound plays per 0.2 s of unscaled time; calls in between
            // are dropped without queuing.
            if (lastBlackExplosion > 0.2f) {
                lastBlackExplosion = 0f;
                source.PlayOneShot(blackExplosion, pitch.convertToRange(1f, 40f, 0.8f, 0.05f));
            }
        }
    }
    private void OnGameStarted(GameEventType.GameStartedEvent e) {
        if (musicEnabled && !bgMusic.isPlaying) {
            bgMusic.Play();
        }
    }
    private void OnPowerupCollected(GameEventType.PowerupCollectedEvent e) {
        if (soundEnabled == false) {
            return;
        }

        if (e.type == Pickup.EffectType.Explosion) {
            source.PlayOneShot(explosionPowerupSound);
            // The flag is toggled on each explosion pickup. Nothing in this class reads it back.
            useAltExplosion = !useAltExplosion;
        }
        else if (e.type == Pickup.EffectType.Star) {
            source.PlayOneShot(starSound, 1f);
        }
        else if (e.type == Pickup.EffectType.Mushroom) {
            source.PlayOneShot(mushroomSound, 1f);
        }
        else if (e.type == Pickup.EffectType.Gravity) {
            source.PlayOneShot(gravityEffect, 1f);
        }
        else if (e.type == Pickup.EffectType.MegaJump) {
            source.PlayOneShot(megaJump, 1f);
        }
        else if (e.type == Pickup.EffectType.Thunderbolt) {
            source.PlayOneShot(thunderbolt, 1f);
        }
        else if (e.type == Pickup.EffectType.BlackHole) {
            source.PlayOneShot(blackHole, 1f);
        }
    }
    private void OnPlayerDied(GameEventType.PlayerDiedEvent e) {
        if (soundEnabled) {
            // A death where the skull was chosen plays no sound.
            if (e.choseSkull == false) {
                source.PlayOneShot(landedSound, 1f);
                source.PlayOneShot(diedSound, 1f);
            }
        }
    }
    private void OnJumpStarted(GameEventType.JumpStarted e) {
    }
    private void OnIncreasedCombo(GameEventType.AddedComboEvent e) {
        if (soundEnabled == false) {
            return;
        }
        // The jump sound is limited to one per 0.15 s. Its pitch follows the combo position's
        // distance from the origin, capped at 50 and passed to convertToRange with 5..50 and
        // 0.975..1.15. Distances under 5 are not clamped before the call.
        if (lastPlayedJumpSound > 0.15f) {
            float pitch = e.pos.magnitude;
            if (pitch > 50f) {
                pitch = 50f;
            }

            jumpSource.pitch = pitch.convertToRange(5, 50, 0.975f, 1.15f);
            // The pitch is set on the dedicated jump source, so the shared effect source keeps its
            // normal pitch.
            jumpSource.PlayOneShot(jumpSound, 1f);
            lastPlayedJumpSound = 0;
        }
    }
    private void OnFinishedCombo(GameEventType.FinishedComboEvent e) {
    }
    private void OnShieldChanged(GameEventType.ShieldStatusChanged e) {
        if (soundEnabled == false) {
            return;
        }

        if (e.shieldActivated == true) {
            source.PlayOneShot(shieldActivated, 1f);
        }
        else {
            source.PlayOneShot(shieldDeactivated, 1f);
        }
    }

    void Update() {
        // Unscaled time keeps the throttles running during slow motion or a paused time scale.
        lastPlayedJumpSound += Time.unscaledDeltaTime;
        lastBlackExplosion += Time.unscaledDeltaTime;
    }
}
