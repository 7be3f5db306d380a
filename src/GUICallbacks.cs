using UnityEngine;

/// <summary>
/// What the gameplay's buttons and the app's events do to the run.
/// </summary>
public class GUICallbacks : MonoBehaviour
{
	public static GUICallbacks instance;

	void Awake()
	{
		instance = this;
	}

	public void OnClickGPPause()
	{
		GameAttribute.gameAttribute.pause = true;
		GUIController.instance.panelPause.SetActive(true);
		SoundManager.Instance.PauseGameplaySounds();
		SoundManager.Instance.PlayPauseMusic();
	}

	/// <summary>
	/// Stops the run without the pause panel, as when the app goes to the background.
	/// </summary>
	public void OnClickGPSuspend()
	{
		GameAttribute.gameAttribute.pause = true;
		GameAttribute.gameAttribute.suspended = true;
		GUIController.instance.StopResumeCountdown();
		SoundManager.Instance.PauseGameplaySounds();
	}

	public void OnClickGPResumeSuspend()
	{
		GUIController.instance.StartResumeCountdown();
	}

	public void OnGPSaveMeVideoComplete()
	{
		GameController.instace.SaveMe();
	}
}
