/*
 * Runs the loading screen: it logs start events, fills the first half of the bar from the pattern
 * system's loading percent, then loads GamePlay asynchronously and fills the second half from the
 * load's progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class GameLoader : MonoBehaviour
{
	[SerializeField] PatternSystem patternSystem;
	[SerializeField] UISlider loadBar;

	void Start()
	{
		if (GameData.IsFirstLoad())
			LabCave.Bridge.logEventGoogleAnalytics("Install", "_", "_");

		GameData.DisableFirstTimeUseBehaviourIfNecessary();
		StartCoroutine(loadingUpdate());
	}

	IEnumerator loadingUpdate()
	{
		LabCave.Bridge.logEventGoogleAnalytics("LoadScreen", "Start", "Start" + (GameData.IsFirstLoad()? "_ftue": string.Empty));
		LabCave.Bridge.logScreenGoogleAnalytics("LoadScreen");

		while (!patternSystem.GetLoadingComplete())
		{
			// Dividing by 200 maps a value of 100 to 0.5, the midpoint of the bar.
			loadBar.value = patternSystem.GetLoadingPercent() / 200f;
			yield return 0;
		}

		AsyncOperation sceneLoader = SceneManager.LoadSceneAsync("GamePlay");

        while (!sceneLoader.isDone)
        {
            // A progress of 0 shows 0.575, and a progress of 0.85 reaches 1.0.
            loadBar.value = 0.5f + (sceneLoader.progress + 0.15f) / 2f;
            yield return 0;
        }
	}
} 
