using UnityEngine;
using Heyzap;

public class AdManager : MonoBehaviour
{

	const bool TEST_CREATIVES = false;
	const bool TEST_OPT_IN_VIDEO_ADS = false;
	public const bool ALWAYS_SHOW_OPT_IN = false;
	public const bool TEST_NO_VIDEO = false;

	static bool heyZapInit = false;
	static bool firstStart = false;
	static float sessionGameplayTimeSeconds = 0.0f;
	bool alreadyPlayedVideo = false;

	AudioManager audioManager = null;

	static bool shouldPauseAudio = false, shouldResumeAudio = true;

	bool presentedOptInDialogThisRun = false;


	static float timeBeforeNoodleCreative = 3.0f;
	static bool seenCreativeThisSession = false;

	const int TOTAL_MINUTES_BEFORE_ADS_FRESH_INSTALL = 5;
	const float MINUTES_BETWEEN_ADS = 2.0f;
	const int TOTAL_MINUTES_BEFORE_OPT_IN_FRESH_INSTALL = 3;

	static float minutesPlayedSinceLastAd = 0;

	public static float GameOverMenuDelaySeconds = 0;

	const string SCORE_BASELINE = "score_baseline";
	const int SCORE_BASELINE_HARD_MIN = 25;
	const int SCORE_BASELINE_DEFUALT = 50;
	static int score_baseline = SCORE_BASELINE_DEFUALT;

	public Player player;

	static float DateTimeStampMinutes()
	{
		return (float)((System.DateTime.UtcNow - new System.DateTime(2017, 1, 1)).TotalMinutes);
	}

	void Update()
	{

		timeBeforeNoodleCreative -= Time.deltaTime;
		minutesPlayedSinceLastAd += Time.deltaTime / 60.0f;
		if (player.isPlaying() == false && GameManager.inMainMenu() && timeBeforeNoodleCreative <= 0.0f)
		{
			timeBeforeNoodleCreative = 0.5f; // check for a creative every half second while idle in the main menu
			showNoodleCreativeIfAppropiate();
		}
		else if (player.isPlaying())
		{
			sessionGameplayTimeSeconds += Time.deltaTime;
		}

		if (shouldPauseAudio)
		{
			audioManager.pauseMusic();
			shouldPauseAudio = false;
		}

		if (shouldResumeAudio)
		{
			audioManager.resumeMusic();
			shouldResumeAudio = false;
		}
	}

	void initRewardedVideoCallbacks()
	{
		HZIncentivizedAd.AdDisplayListener incentivizedListener = delegate (string adState, string adTag)
		{
			if (adState.Equals("incentivized_result_complete"))
			{
				GiveReward();
			}

			if (adState.Equals("incentivized_result_incomplete"))
			{
				FailedReward(false);
			}

			if (adState.Equals("show"))
			{
				EventManager.Instance.TriggerEvent(new GameEventType.AdShown(true));
			}

			if (adState.Equals("hide"))
			{
				// Resume app as the ad closes here
			}

			if (adState.Equals("failed"))
			{
				FailedReward(true);
			}

			if (adState.Equals("available"))
			{
				Debug.Log("Rewarded Video Is Available");
			}

			if (adState.Equals("fetch_failed"))
			{
				Debug.Log("Rewarded Video Fetch Failed");
			}

			if (adState.Equals("audio_starting"))
			{
				shouldPauseAudio = true;
			}

			if (adState.Equals("audio_finished"))
			{
				shouldResumeAudio = true;
			}
		};

		HZIncentivizedAd.SetDisplayListener(incentivizedListener);
	}

	void initInterstitialCallbacks()
	{
		HZInterstitialAd.AdDisplayListener listener = delegate (string adState, string adTag)
		{
			if (adState.Equals("show"))
			{
				EventManager.Instance.TriggerEvent(new GameEventType.AdShown(false));
			}

			if (adState.Equals("hide"))
			{
				// Resume app as the ad closes here
			}

			if (adState.Equals("failed"))
			{
				// Resume app as the ad failed
			}

			if (adState.Equals("available"))
			{
				Debug.Log("Static Ad Is Available");
				// Handle ad available state (optional)
			}

			if (adState.Equals("fetch_failed"))
			{
				Debug.Log("Static Ad Failed To Fetch");
			}

			if (adState.Equals("audio_starting"))
			{
				shouldPauseAudio = true;
			}

			if (adState.Equals("audio_finished"))
			{
				shouldResumeAudio = true;
			}
		};

		HZInterstitialAd.SetDisplayListener(listener);
	}

	void cookNoodles()
	{
		// Register callbacks for creative events
		NoodleNewsClient.OnWillShowCreative += delegate (bool shouldMuteAudio) {
			if (shouldMuteAudio)
			{
				shouldPauseAudio = true;
			}
		};

		// The OnDidDismissCreative callback informs the app that the user has dismissed the creative, so that your app
		// can proceed as needed.
		NoodleNewsClient.OnDidDismissCreative += delegate (bool positiveActionTaken) {
			// Note: positiveActionTaken specifies whether the user tapped the primary CTA in the creative, which is commonly
			// used to show interstitials, app store, or open an link.
			shouldResumeAudio = true;
		};

		{
			int supportResponseId = -1;
			do
			{
				// Query systems for support responses (like download builds of other studio's games) to offer a cross-promotion
				// to players without their necessarily leaving the app.
				supportResponseId = NoodleNewsClient.GetSupportResponseId();
				if (supportResponseId >= 0)
				{
					string bundleIds = NoodleNewsClient.GetSupportResponseContent(supportResponseId);
					if (bundleIds.Length > 0)
					{
						string[] theBundles = bundleIds.Split(',');
						foreach (string eachBundle in theBundles)
						{
							if (eachBundle == "com.zalmevel.leapon.removeads")
							{
								Purchaser.GrantItem(false);
							}
						}
					}
					// Acknowledge the support response to remove it.
					NoodleNewsClient.AcknowledgeSupportResponse(supportResponseId);
				}
			} while (supportResponseId >= 0);
		}
	}

	public void initHeyZap()
	{
		if (heyZapInit)
			return;
		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
		initInterstitialCallbacks();
		initRewardedVideoCallbacks();
		heyZapInit = true;
		float timeStamp = PlayerPrefs.GetFloat("timestamp-last-ad", 0.0f);
		if (timeStamp > 0.0f)
		{
			minutesPlayedSinceLastAd = (DateTimeStampMinutes() - timeStamp);
		}
		else
		{
			minutesPlayedSinceLastAd = 0.0f;
			PlayerPrefs.SetFloat("timestamp-last-ad", DateTimeStampMinutes());
		}
		if (minutesPlayedSinceLastAd < 0)
			minutesPlayedSinceLastAd = 0;
		Debug.Log("minutes played since last ad = " + minutesPlayedSinceLastAd);
		Debug.Log("timestamp (last ad) = " + timeStamp);
		Debug.Log("timestamp (now) = " + DateTimeStampMinutes());
	}

	void OnAdShown(GameEventType.AdShown e)
	{
		if (!e.isRewardVideo)
		{
			resetAdTimer();
		}
	}

	// Use this for initialization
	void Start()
	{
		timeBeforeNoodleCreative = 0.5f;
		presentedOptInDialogThisRun = false;
		GameOverMenuDelaySeconds = 0.0f;
		EventManager.Instance.AddListener<GameEventType.PlayerDiedEvent>(OnPlayerDied);
		EventManager.Instance.AddListener<GameEventType.QuitGame>(OnQuit);
		EventManager.Instance.AddListener<GameEventType.ReviewDialogTriggeredAttempt>(OnReviewDialogTriggeredAttempt);
		EventManager.Instance.AddListener<GameEventType.AdShown>(OnAdShown);
		EventManager.Instance.AddListener<GameEventType.OptedIn>(OnOptedIn);
		EventManager.Instance.AddListener<GameEventType.OptedOut>(OnOptedOut);
		audioManager = GameObject.Find("AudioGameObject").GetComponent<AudioManager>();
		score_baseline = PlayerPrefs.GetInt(SCORE_BASELINE, SCORE_BASELINE_DEFUALT);
		Debug.Log("score_baseline = " + score_baseline);
		if (firstStart == false)
		{
			if (Purchaser.hasBoughtGame() == false)
			{
				initHeyZap();
				HZIncentivizedAd.Fetch();
			}
			firstStart = true;
			seenCreativeThisSession = false;
			cookNoodles();
		}
		alreadyPlayedVideo = false;
	}

	void OnReviewDialogTriggeredAttempt(GameEventType.ReviewDialogTriggeredAttempt e)
	{
		// First time they clicked on the review dialog, so if it fails, we don't want them to ever see an ad for throwing them off
		if (e.wasFirstTime)
		{
			sessionGameplayTimeSeconds = 0.0f;
		}
	}

	void OnQuit(GameEventType.QuitGame e)
	{
		showNoodleCreativeIfAppropiate();
	}

	public void OnApplicationPause(bool paused)
	{
		if (!paused)
			NoodleNewsClient.StartSession("google");
	}

	public void showNoodleCreative()
	{
		if (NoodleNewsClient.HasPendingCreative())
		{
			seenCreativeThisSession = true;
			NoodleNewsClient.ShowCreative();
		}
	}

	void resetAdTimer()
	{
		PlayerPrefs.SetFloat("timestamp-last-ad", DateTimeStampMinutes());
		minutesPlayedSinceLastAd = 0.0f;
	}

	public void GiveReward()
	{
		resetAdTimer();
		if (!audioManager)
			audioManager = GameObject.Find("AudioGameObject").GetComponent<AudioManager>();
		shouldResumeAudio = true;
		if (Purchaser.hasBoughtGame())
			EventManager.Instance.TriggerEvent(new GameEventType.EarnedExtraLife());
		else
			EventManager.Instance.TriggerEvent(new GameEventType.VideoSuccess());
	}

	public void FailedReward(bool SDKFailure = false)
	{
		if (Purchaser.hasBoughtGame())
		{
			return;
		}
		EventManager.Instance.TriggerEvent(new GameEventType.VideoFailure(SDKFailure));
	}

	bool hasPlayedEnoughForAds(bool forRewardVideo = false)
	{
		if (AnalyticsManager.NumSessionsAllTime > 1)
		{ // show ad within first two sessions
			return true;
		}
		if (forRewardVideo && AnalyticsManager.NumRunsAllTime > 3)
		{
			return true;
		}
		int playTimeSeconds = EncryptedPlayerPrefs.GetInt("playtime", 0);
		if (forRewardVideo) // Add current sessions playtime to it
		{
			playTimeSeconds += player.getCurrentRunTimeSeconds();
		}
		// value is saved in written in Utility.playerDied but with data from last run
		float playTimeMinutes = playTimeSeconds / 60.0f;
		if (forRewardVideo)
			return playTimeMinutes > TOTAL_MINUTES_BEFORE_OPT_IN_FRESH_INSTALL;
		return playTimeMinutes > TOTAL_MINUTES_BEFORE_ADS_FRESH_INSTALL;
	}

	bool isPlayerScoreGoodEnough()
	{
		if (player.getScore() > score_baseline)
		{
			return true;
		}
		// after a bad run, they wont see a video for 10% less than last score from now on
		score_baseline -= Mathf.RoundToInt(score_baseline * 0.1f);

		if (score_baseline < SCORE_BASELINE_HARD_MIN)
			score_baseline = SCORE_BASELINE_HARD_MIN;
		PlayerPrefs.SetInt(SCORE_BASELINE, score_baseline);
		return false;
	}

	bool playerBeatHighScore()
	{
		Player player = GameObject.Find("Player").GetComponent<Player>();
		return player.achievedHighScore();
	}

	bool hasBeenPromptedToReviewGame()
	{
		int seenRateDialog = PlayerPrefs.GetInt("seenRateDialog", 0);
		if (seenRateDialog > 0)
		{ // seen review dialog
			return true;
		}
		return false;
	}

	void showNoodleCreativeIfAppropiate()
	{
		if (seenCreativeThisSession)
			return;
		if (Purchaser.hasBoughtGame())
		{
			return;
		}
		if (!hasPlayedEnoughForAds())
		{
			return;
		}
		if (!hasBeenPromptedToReviewGame())
		{
			return;
		}
		showNoodleCreative();
	}

	void ShowInterstitial()
	{
		HZInterstitialAd.Show();
	}

	void showForcedAdIfAppropiate()
	{
		if (GameManager.tutorialModeOn())
		{
			return;
		}
		if (Purchaser.hasBoughtGame())
		{
			return;
		}
		if (!HZInterstitialAd.IsAvailable())
		{
			return;
		}
		if (playerBeatHighScore())
		{ // player beat theirs, don't show them an ad
			return;
		}
		if (!hasPlayedEnoughForAds())
		{
			return;
		}
		if (!hasBeenPromptedToReviewGame())
		{
			return;
		}
		if (minutesPlayedSinceLastAd < MINUTES_BETWEEN_ADS)
		{
			return;
		}
		if (sessionGameplayTimeSeconds < 45.0f)
		{ // play for 45 seconds to show this ad
			return;
		}

		if (presentedOptInDialogThisRun) return; // skip the opt in dialog if we've shown an ad this run

		GameOverMenuDelaySeconds = 2.0f;

		Invoke("ShowInterstitial", 2.0f / 1.6f);
	}

	public bool isVideoAvailable()
	{
		if (Purchaser.hasBoughtGame())
		{
			return true;
		}
		return HZIncentivizedAd.IsAvailable();
	}

	public bool shouldDisplayVideoOption()
	{
		if (presentedOptInDialogThisRun) return false; // don't show multiple opt ins
		if (!hasPlayedEnoughForAds(true))
        {
			return false;
        }
		if (!isPlayerScoreGoodEnough())
			return false;

		if (!Application.isEditor && isVideoAvailable() == false)
		{
			return false;
		}

		return true;
	}

	public void startVideo()
	{
		if (Purchaser.hasBoughtGame())
		{
			GiveReward();
		}
		else if (HZIncentivizedAd.IsAvailable() == true && !alreadyPlayedVideo)
		{
			alreadyPlayedVideo = true;
			HZIncentivizedAd.Show();
		}
		else if (Application.isEditor)
		{
			GiveReward(); // in the editor, this is immediate
		}
	}

	void OnOptedIn(GameEventType.OptedIn e)
	{
		presentedOptInDialogThisRun = true;
	}

	void OnOptedOut(GameEventType.OptedOut e)
	{
		presentedOptInDialogThisRun = true;
	}

	void OnPlayerDied(GameEventType.PlayerDiedEvent e)
	{
		GameOverMenuDelaySeconds = 0.0f;

		if (e.possibleRevival)
		{
			presentedOptInDialogThisRun = true;
		}
		if (e.choseSkull)
		{ // if the person DIDN'T die (missing this assertion was a bug before that led to the early exits being overridden)
			score_baseline = player.getScore();
			PlayerPrefs.SetInt(SCORE_BASELINE, score_baseline);
		}
		else if (e.possibleRevival == false)
		{
			// don't show any ad on songs revival
			showForcedAdIfAppropiate();
		}
	}
}
