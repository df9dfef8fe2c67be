/*
 * Runs game-wide state for a scene. It tracks whether the main menu or the tutorial is active,
 * keeps a smoothed frame rate, and turns visual extras off on low-rated devices. Awake resets the
 * menu flag and listens for game start. Start finds the camera blur and the ObstacleManager and
 * PickupManager on this object, then subscribes to death and extra-life events. A death disables
 * both managers and an extra life re-enables them. In tutorial mode, a death also marks the
 * tutorial done and reloads scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets;
using UnityStandardAssets.ImageEffects;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Static, so it survives scene reloads; Start clears it when the saved "tutorial" preference
	/// is above zero.
	/// </summary>
	private static bool tutorialMode = true;

	private static bool insideMainMenu = true;

	private static float fps;

	private static float deltaTime;

	private ObstacleManager	obstacleManager;

	private PickupManager 	pickupManager;

	CameraMotionBlur blur = null;
	float timeInMainMenu = 0f;

	private const float MIN_DEVICE_RATING_FOR_BG_PATTERN = 1.7f;

	private const float MIN_DEVICE_RATING_FOR_MOTION_BLUR = 2.2f;


	public GameManager()
	{
	}

	public static float getFPS()
	{
		return fps;
	}

	public static bool useMotionBlur()
	{ 
		// Reads the smoothed rate from Update, so blur needs both a sustained rate of at least 58
		// and a device average of at least 2.2.
		return (fps >= 58f) && (eageramoeba.DeviceRating.DeviceRating.AverageScore >= MIN_DEVICE_RATING_FOR_MOTION_BLUR);
	}

	public static bool inMainMenu()
	{
		return insideMainMenu;
	}

	private void Awake()
	{	
		insideMainMenu = true;
		// Subscribed in Awake, so a start event can arrive before Start has looked up blur;
		// OnGameStarted therefore falls back to finding the camera itself.
		EventManager.Instance.AddListener<GameEventType.GameStartedEvent>(OnGameStarted);
	}

	private void Start()
	{
		Physics2D.alwaysShowColliders = true;
		timeInMainMenu = 0f;
		if (!blur)
		{
			// Depends on a scene object named exactly "Main Camera" that carries a
			// CameraMotionBlur.
			GameObject mainCameraObject = GameObject.Find("Main Camera");
			blur = mainCameraObject.GetComponent<CameraMotionBlur>();
		}
		if (eageramoeba.DeviceRating.DeviceRating.AverageScore < MIN_DEVICE_RATING_FOR_MOTION_BLUR)
		{
			blur.enabled = false;
		}
		Debug.Log("######### Device Rating (Average) = " + eageramoeba.DeviceRating.DeviceRating.AverageScore + " #############");
		Debug.Log("######### Device Rating (Total) = " + eageramoeba.DeviceRating.DeviceRating.TotalScore + " #############");
		if (eageramoeba.DeviceRating.DeviceRating.AverageScore < MIN_DEVICE_RATING_FOR_BG_PATTERN)
		{
			GameObject.Find("BackgroundQuadPattern").SetActive(false);
		}
		obstacleManager	= GetComponent<ObstacleManager>();
		pickupManager	= GetComponent<PickupManager>();
		EventManager.Instance.AddListener<GameEventType.PlayerDiedEvent>(OnPlayerDied);
		EventManager.Instance.AddListener<GameEventType.EarnedExtraLife>(OnEarnedExtraLife);

		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);


		if (PlayerPrefs.GetInt("tutorial", 0) > 0)
		{
			tutorialMode = false;
		}	
	}

	public static void tutorialFinished()
	{
		tutorialMode = false;
		PlayerPrefs.SetInt("tutorial", 1);
	}

	public static bool tutorialModeOn()
	{
		return tutorialMode;
	}

	void OnApplicationFocus(bool hasFocus)
	{
		if (!hasFocus)
		{			
			EventManager.Instance.TriggerEvent(new GameEventType.AppLostFocus());
		}	
		if (hasFocus)
		{
			SocialManager.StopActivityIndicator();	
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			EventManager.Instance.TriggerEvent(new GameEventType.AppLostFocus());
		}
	}

	private void OnPlayerDied(GameEventType.PlayerDiedEvent e)
	{
		obstacleManager.enabled 	= false;
		pickupManager.enabled  		= false;
		// The tutorial run shows no menu: it ends, and the main menu comes back for a normal run.
		if (tutorialMode)
		{
			// Called by name after two seconds, which leaves the death visible before the scene
			// reloads.
			Invoke("endTutorial", 2f);
		}
	}

	private void endTutorial()
	{
		tutorialFinished();
		SceneManager.LoadScene(0);
	}

	private void OnEarnedExtraLife(GameEventType.EarnedExtraLife e)
	{
		obstacleManager.enabled 	= true;
		pickupManager.enabled  		= true;
	}

	private void OnGameStarted(GameEventType.GameStartedEvent e)
	{
		insideMainMenu = false;
		if (blur)
		{
			blur.enabled = false;
		}
		else 
		{
			GameObject mainCameraObject = GameObject.Find("Main Camera");
			mainCameraObject.GetComponent<CameraMotionBlur>().enabled = false;
		}
	}

	private void Update()
	{
		// Moves the average 10% of the way toward this frame's time. From 0, a first 0.0167 s
		// frame gives 0.00167 and a reading near 600 fps, so early readings run high. From 0.02, a
		// 0.01 s frame gives 0.019, about 52.6 fps.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		fps = 1.0f / deltaTime;

		timeInMainMenu += Time.deltaTime;
		// In the menu, blur is left on for just over one second and then switched off.
		if (insideMainMenu && blur && blur.enabled && timeInMainMenu > 1f)
		{
			blur.enabled = false;	
		} 

		// backbutton
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			EventManager.Instance.TriggerEvent (new GameEventType.BackButtonPressed { });
		}
	}
}
