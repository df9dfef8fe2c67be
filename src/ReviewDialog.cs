using UnityEngine;

/// <summary>
/// The first time the game-over menu begins to show, asks the store's review screen once and
/// records "seenRateDialog", which the ads wait for.
/// </summary>
public class ReviewDialog : MonoBehaviour
{
	void Start()
	{
		EventManager.Instance.AddListener<GameEventType.GameOverMenuBeginDispaly>(OnGameOverMenuBeginDisplay);
	}

	void OnGameOverMenuBeginDisplay(GameEventType.GameOverMenuBeginDispaly e)
	{
		if (PlayerPrefs.GetInt("seenRateDialog", 0) > 0)
		{
			return;
		}
		EventManager.Instance.TriggerEvent(new GameEventType.ReviewDialogWillBeAttempted());
		PlayerPrefs.SetInt("seenRateDialog", 1);
		// The store decides whether its review screen shows, so the view is never guaranteed.
		EventManager.Instance.TriggerEvent(new GameEventType.ReviewDialogTriggeredAttempt(true, false));
		StoreReview.RequestReview(rated => EventManager.Instance.TriggerEvent(new GameEventType.RateGameChoiceMade()));
	}
}
