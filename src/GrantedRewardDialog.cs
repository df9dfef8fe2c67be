/*
 * Shows a reward dialog when a video-success event arrives. When the player completes the dialog,
 * it hides and raises an earned-extra-life event. The isEnabled flag guards OnComplete, so one
 * video success grants at most one extra life.
 */
using UnityEngine;

public class GrantedRewardDialog : MonoBehaviour
{
    bool isEnabled;
	// Use this for initialization
	void Start () {
	
	}

    void Awake()
    {
        EventManager.Instance.AddListener<GameEventType.VideoSuccess>(OnVideoSuccess);
        gameObject.SetActive(false);
    }

    void OnVideoSuccess(GameEventType.VideoSuccess e)
    {
        gameObject.EnableWithAnimation(false, 1f);
        isEnabled = true;
        SocialManager.StopActivityIndicator();
    }

    public void OnComplete()
    {
        if (isEnabled)
        {
            isEnabled = false;
            gameObject.DisableWithAnimation();
            EventManager.Instance.TriggerEvent(new GameEventType.EarnedExtraLife());
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
