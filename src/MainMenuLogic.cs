using UnityEngine;

/// <summary>
/// The main menu's buttons: play starts the run, sound and music switch what AudioManager keeps.
/// </summary>
public class MainMenuLogic : MonoBehaviour
{
	public void PlayClicked()
	{
		gameObject.SetActive(false);
		EventManager.Instance.TriggerEvent(new GameEventType.GameStartedEvent());
	}

	public void SoundClicked()
	{
		EventManager.Instance.TriggerEvent(new GameEventType.AudioButtonClicked(!PlayerPrefsExt.GetBool("sound", true), PlayerPrefsExt.GetBool("music", true)));
	}

	public void MusicClicked()
	{
		EventManager.Instance.TriggerEvent(new GameEventType.AudioButtonClicked(PlayerPrefsExt.GetBool("sound", true), !PlayerPrefsExt.GetBool("music", true)));
	}
}
