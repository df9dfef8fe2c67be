using UnityEngine;

public class AchievementManager : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
		EventManager.Instance.AddListener<GameEventType.NewAchievementEarned>(OnNewAchievementEarned);

	}

	void OnNewAchievementEarned(GameEventType.NewAchievementEarned e)
	{
	}

	// Update is called once per frame
	void Update()
	{

	}
}
