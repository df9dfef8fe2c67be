/*
 * Shows the game-over screen after a final death and handles its buttons. Awake subscribes to
 * events and hides the object. A death with no revival, outside the tutorial, schedules
 * InitializeGameOverMenu, which fills in the scores, lays out the stats and sets a fade-in delay.
 * Update counts that delay down, raises the begin-display event once, then fades the canvas group
 * in and grows the panels. While a review dialog is pending, pauseInput blocks the buttons. A high
 * score after more than three runs starts a share screenshot once the screen is fully shown.
 */
using UnityEngine;
using TMPro;
using GooglePlayGames;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverMenuLogic : MonoBehaviour
{
    public GameObject loadingScreenshotIcon;

    public GameObject shareButton;

    public Image NoAdsImage;

    public TextMeshProUGUI GameOverScore;

    public TextMeshProUGUI GameOverHighestScore;

	public GameObject HighScoreStat;
	public GameObject HighLeapStat;
	public GameObject AchievementStat;
	public GameObject MultiplierStat;
	public GameObject NoAdsButton;

    public GameObject StatsPanel;

    /// <summary>
    /// Static and shared by every instance; calculateStats clears and refills it on each game over.
    /// </summary>
    static List<GameObject> shownStats = new List<GameObject>(4);

	private bool pauseInput = false;

    private int numStats = 0;

    public TextMeshProUGUI highDistanceText;

    public TextMeshProUGUI multiplierText;

    public GameObject NewAchievementButton;

    public GameObject panel;

	private float GameOverPanelYScale = 1f;

    private float highAlpha = 0f;

    public GameObject buttons;

    public GameObject	buttonImage;

	public GameObject 	restartButon;

    public Image GameOverPanelBG;

    /// <summary>
    /// Countdown in seconds before the fade-in. InitializeGameOverMenu resets it, and Update clamps
    /// it at zero once it runs out.
    /// </summary>
    private float timeBeforeFadeIn = 1f;
    private float highScoreNormalScale = 1f;

    private GameEventType.PlayerDiedEvent deathEvent;
    public Player player;

    void Start()
    {
        if (Application.systemLanguage != SystemLanguage.English)
        {
            NoAdsImage.sprite = GenericSingleton<SpriteManager>.Instance.NoAdsUniversal;
        }
        
    }

    public void OnQuit()
    {
        EventManager.Instance.TriggerEvent(new GameEventType.QuitGame());
    }

    void OnDestroy()
    {
        
    }

    void Awake()
    {
        EventManager.Instance.AddListener<GameEventType.BackButtonPressed>(OnBackButtonPressed);
        EventManager.Instance.AddListener<GameEventType.PlayerDiedEvent>(OnPlayerDied);
        EventManager.Instance.AddListener<GameEventType.ReviewDialogWillBeAttempted>(OnReviewDialogWillBeAttempted);
        EventManager.Instance.AddListener<GameEventType.ReviewDialogTriggeredAttempt>(OnReviewDialogTriggeredAttempt);
        EventManager.Instance.AddListener<GameEventType.RateGameChoiceMade>(OnRateGameChoiceMade);
        EventManager.Instance.AddListener<GameEventType.ShareButtonTapped>(OnShareButtonTapped);
        EventManager.Instance.AddListener<GameEventType.ScreenshotTaken>(OnScreenshotTaken);

        // Hidden after subscribing so that the listeners stay registered while the menu is
        // invisible.
        gameObject.SetActive(false);
    }

    void loadShareScreenshotOnHighScore()
    {
        shareButton.SetActive(false);
        loadingScreenshotIcon.SetActive(true);
        GameObject sharingMain = GameObject.Find("Main");
        sharingMain.GetComponent<SharingManager>().OnShareButtonTapped();
    }

    private void OnScreenshotTaken(GameEventType.ScreenshotTaken e)
    {
        loadingScreenshotIcon.SetActive(false);
    }

    private void OnShareButtonTapped(GameEventType.ShareButtonTapped e)
    {
        shareButton.SetActive(false);
        loadingScreenshotIcon.SetActive(true);
    }

    private void resume_input()
    {
        pauseInput = false;
    }

    public void OnReviewDialogWillBeAttempted(GameEventType.ReviewDialogWillBeAttempted e)
    {
        pauseInput = true;
    }

    /// <summary>
    /// When the review view is guaranteed, input stays paused until OnRateGameChoiceMade. Otherwise
    /// it resumes at once, or after 0.75 s on the first attempt.
    /// </summary>
    public void OnReviewDialogTriggeredAttempt(GameEventType.ReviewDialogTriggeredAttempt e)
    {
        if (!e.viewGuaranteed)
        { 
            if (!e.wasFirstTime)
            {
                pauseInput = false;
            }
            else
            {
                Invoke("resume_input", 0.75f);
            }
        }
    }

    public void OnRateGameChoiceMade(GameEventType.RateGameChoiceMade e)
    {
        pauseInput = false;
    }



    public void OnQuitPressed()
    {
		if (pauseInput)
			return;

        // Quits only while the menu is active and has faded in at least halfway, so a back press
        // during the delay does nothing.
        if (gameObject.activeInHierarchy && (gameObject.GetComponent<CanvasGroup>().alpha >= 0.5f))
        {
            EventManager.Instance.TriggerEvent(new GameEventType.QuitGame());
        }
    }

    private void OnBackButtonPressed(GameEventType.BackButtonPressed e)
    {
		OnQuitPressed();
    }

    private void calculateStats()
    {
        // Resets the four stat rows, then adds each earned one in a fixed order, so numStats is
        // between 0 and 4.
        numStats = 0;
        shownStats.Clear();

		HighScoreStat.SetActive (false);
		HighLeapStat.SetActive (false);
		AchievementStat.SetActive (false);
		MultiplierStat.SetActive (false);

        if (player.achievedHighScore())
        {
            HighScoreStat.SetActive(true);
            shownStats.Add(HighScoreStat);
        }
		
        if (player.achievedHighestLeap())
        {
            HighLeapStat.SetActive(true);
            highDistanceText.text = player.getHighestDistanceAllTime().ToString();
            shownStats.Add(HighLeapStat);
        }

		if (player.achievedHighestMultiplier())
		{
			MultiplierStat.SetActive(true);
			multiplierText.text = "x" + player.getHighestMultiplierAllTime().ToString();
			shownStats.Add(MultiplierStat);
		}

		if ( SocialManager.newAchievement )
		{
			AchievementStat.SetActive(true);
			shownStats.Add (AchievementStat);
		}
		

        numStats = shownStats.Count;

        if (numStats > 0)
        {
            StatsPanel.SetActive(true);
            RectTransform rt = StatsPanel.GetComponent<RectTransform>();
            // For two stats, the panel is 100 + 75 = 175 tall and the rows sit at y -25 and -100.
            rt.sizeDelta = new Vector2(0, 100 + (75 * (numStats -1 )) );
            float y = -25;
            foreach (GameObject g in shownStats)
            {
                g.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,y);
                y -= 75;
            }
        }
        else
        {
            StatsPanel.SetActive(false);
        }

        float ratio = (float)Screen.width / Screen.height;
        GameOverPanelYScale = 1f;
        // Screens wider than 0.7 of their height shrink the panel to 0.8, and Update grows its y
        // scale toward 0.8 instead of 1.
        if (ratio > 0.7f)
        {
          	GameOverPanelYScale = 0.8f;
            panel.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            RectTransform gameOverPanel = panel.GetComponent<RectTransform>();
			gameOverPanel.offsetMin = new Vector2(0f, -100f);       
			gameOverPanel.offsetMax = new Vector2(0f, 100f);
            StatsPanel.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -125f, 0);
        }

		float overlapAmount = -25;
		float restartPlay = 50;

        // Fewer stats move both items up. With two stats the panel sits at -50 and restart at 75 +
        // 100 = 175; with none they sit at -100 and 275.
        panel.GetComponent<RectTransform>().anchoredPosition = new Vector3( 0,overlapAmount * (4 - numStats), 0);
        restartButon.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 75 + (restartPlay * (4 - numStats)), 0);
    }

    private bool AutoLoadScreenshot()
    {
        // Used both when the menu opens, to show the loading icon, and when the fade completes, to
        // start the capture.
        return (player.achievedHighScore() && (AnalyticsManager.NumRunsAllTime > 3));
    }

    private void InitializeGameOverMenu()
    {
        
        highScoreNormalScale = 1f;

        gameObject.SetActive(true);
        gameObject.GetComponent<CanvasGroup>().alpha = 0f;
        panel.transform.localScale = new Vector3(1f, 0f, 1f);
        StatsPanel.transform.localScale = new Vector3(1f, 0, 1);
        // The default delay is 0.5 s. A skull death waits 1.5 s when a static ad will show and 0 s
        // otherwise; the ad manager's delay is then added, so a skull death with an ad and a 2 s
        // delay waits 3.5 s.
        timeBeforeFadeIn = .5f;

        if (deathEvent.choseSkull)
        {
            if (deathEvent.willShowStaticAd)
            {
                timeBeforeFadeIn = 1.5f;
            }
            else
            {
                timeBeforeFadeIn = 0f;
            }
        }
        
        timeBeforeFadeIn += AdManager.GameOverMenuDelaySeconds;

        // The backdrop is the camera colour at half brightness with 75% opacity.
        Color c = Camera.main.backgroundColor * 0.5f;
        c = new Color(c.r, c.g, c.b, 0.75f);
        GameOverPanelBG.color = c;

        GameOverScore.text = player.getScore().ToString();
        GameOverScore.gameObject.GetComponent<AnimatedScaleButton>().normalScale = 1f; 
        GameOverHighestScore.text = player.getHighestScore().ToString();
        buttons.SetActive(true);

        buttonImage.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        calculateStats();
        if (AutoLoadScreenshot())
        {
            shareButton.SetActive(false);
            loadingScreenshotIcon.SetActive(true);
        }
    }

	private void OnPlayerDied(GameEventType.PlayerDiedEvent e)
	{
        // Revivable deaths and tutorial deaths leave the menu hidden; the event is kept for the
        // skull and ad checks in InitializeGameOverMenu.
        if (e.possibleRevival || GameManager.tutorialModeOn())
            return;

        deathEvent = e;

        Invoke("InitializeGameOverMenu", 0.5f);
	}

    void Update()
    {
        if (timeBeforeFadeIn > 0f)
        {
            timeBeforeFadeIn -= Time.deltaTime;
            // Clamping to zero here makes the begin-display event fire only once per countdown.
            if (timeBeforeFadeIn <= 0f)
            {
                timeBeforeFadeIn = 0f;
				EventManager.Instance.TriggerEvent(new GameEventType.GameOverMenuBeginDispaly());
            }
        }

		if (Purchaser.hasBoughtGame() && NoAdsButton.activeInHierarchy )
		{
			NoAdsButton.SetActive(false);
		}

        if (timeBeforeFadeIn <= 0f)
        {
            timeBeforeFadeIn = 0f;

            CanvasGroup cg = gameObject.GetComponent<CanvasGroup>();
            if (cg.alpha < 1f)
            {
                // Frame-based rather than time-based: 50 frames to full opacity, about 0.83 s at
                // 60 fps.
                cg.alpha += 0.02f;
                if (cg.alpha >= 1f)
                {
                    cg.alpha = 1f;

                    // Checked only on the frame the alpha reaches 1, so the screenshot is
                    // requested once per showing.
                    if (AutoLoadScreenshot())
                    {
                        Invoke("loadShareScreenshotOnHighScore", 0.1f);
                    }
                }
            }

            buttonImage.GetComponent<Image>().color = new Color(1f, 1f, 1f, gameObject.GetComponent<CanvasGroup>().alpha);

            float yScale = panel.transform.localScale.y;
			// Each frame closes 8.5% of the gap to the target. Growing from 0 toward 1, the scale
			// goes 0.085, then about 0.163.
			panel.transform.localScale += new Vector3(0, (GameOverPanelYScale - yScale) * 0.085f, 0);

            yScale = StatsPanel.transform.localScale.y;
            StatsPanel.transform.localScale += new Vector3(0, (1f - yScale) * 0.075f, 0);
        }
    }

    void OnEnable()
    {
    }

    public void AchievementClicked()
    {
		if (pauseInput)
			return;

        SocialManager.showAchievements();
    }

    public void LeaderboardClicked()
    {
		if (pauseInput)
			return;

        SocialManager.showLeaderboards();
    }

    public void RestartClicked()
    {
		if (pauseInput)
			return;

        // Restart needs the menu over 70% faded in. It restores normal time scale before reloading
        // scene 0.
        if ( gameObject.GetComponent<CanvasGroup>().alpha > 0.7f )
        {
            Time.timeScale = 1f;
            SceneManager.LoadScene(0);
        }
    }

    public void MainMenuClicked()
    {
        // Only hides the menu; no scene is loaded and no event is raised.
        gameObject.SetActive(false);
    }
}
