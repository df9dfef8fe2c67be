using UnityEngine;

/// <summary>
/// Offers a revivable death the rewarded video or the skull. The skull, or a video that fails,
/// ends the run with a PlayerDiedEvent that chose the skull.
/// </summary>
public class ReviveDialog : MonoBehaviour
{
	void Awake()
	{
		EventManager.Instance.AddListener<GameEventType.PlayerDiedEvent>(OnPlayerDied);
		EventManager.Instance.AddListener<GameEventType.VideoFailure>(OnVideoFailure);
		gameObject.SetActive(false);
	}

	void OnPlayerDied(GameEventType.PlayerDiedEvent e)
	{
		if (e.possibleRevival)
		{
			gameObject.SetActive(true);
		}
	}

	public void VideoClicked()
	{
		gameObject.SetActive(false);
		EventManager.Instance.TriggerEvent(new GameEventType.OptedIn());
		GameObject.Find("Main").GetComponent<AdManager>().startVideo();
	}

	public void SkullClicked()
	{
		EventManager.Instance.TriggerEvent(new GameEventType.OptedOut());
		endRun();
	}

	void OnVideoFailure(GameEventType.VideoFailure e)
	{
		endRun();
	}

	void endRun()
	{
		gameObject.SetActive(false);
		EventManager.Instance.TriggerEvent(new GameEventType.PlayerDiedEvent(false, true, false));
	}
}
