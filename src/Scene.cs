using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Scene : MonoBehaviour {
	public static int sceneToLoad = -1;
	[Header("Loading Visuals")]
	public Text loadingText;
	public Text loadingProgress;
	public Image progressBar;
	public Image fadeOverlay;

	[Header("Loading Settings")]
	public LoadSceneMode loadSceneMode;
	public ThreadPriority loadThreadPriority;

	[Header("Timing Settings")]
	public float waitOnLoadEnd = 0.25f;
	public float fadeDuration = 0.25f;

	[Header("Other")]
	public AudioListener audioListener;

	private AsyncOperation operation;
	private UnityEngine.SceneManagement.Scene currentScene;
	private static int loadingSceneIndex;

	public static void LoadScene(int levelNum) {
		// Set static variable to whatever scene is passed in
		Application.backgroundLoadingPriority = ThreadPriority.High;
		sceneToLoad = levelNum;
		// Load the intermediate loading scene
		SceneManager.LoadScene(loadingSceneIndex);

	}

	void Start () {
		// Resets the time scale in case the previous scene was left paused, since WaitForSeconds
		// depends on it.
		Time.timeScale = 1.0f;
		// If static variable wasn't set, use a default level.
		if (sceneToLoad < 0) {
			sceneToLoad = 1;
		}
		currentScene = SceneManager.GetActiveScene();
		StartCoroutine(LoadAsync(sceneToLoad));
	}

	IEnumerator LoadAsync(int levelNum) {
		// Start fake loading visuals
		ShowLoadingVisuals();
		// Lets one frame render the loading visuals before the load starts competing for time.
		yield return null;
		
		// Fade the overlay towards clear
		FadeIn();

		// Start the asynchronous load operation
		StartOperation(levelNum);

		// Track the last loaded progress value for updating the progress bar
		float lastProgress = 0f;

		while (!DoneLoading()) {
			yield return null;

			// Update progress bar when operation.progress changes
			if (!Mathf.Approximately (operation.progress, lastProgress)) {
				progressBar.fillAmount = operation.progress;
				lastProgress = operation.progress;
			}

			// Update loading progress text regardless
			loadingProgress.text = Mathf.RoundToInt (operation.progress * 100) + "%";
		}

		// In additive mode, disable the audio listener on the loading screen
		if (loadSceneMode == LoadSceneMode.Additive) {
			// Disabled so that two AudioListeners are not active while both scenes are loaded.
			audioListener.enabled = false;
		}

		// Prepare and start completion visuals
		ShowCompletionVisuals();
		yield return new WaitForSeconds(waitOnLoadEnd);

		// Fade the overlay towards opaque
		fadeOverlay.gameObject.SetActive(true);
		FadeOut();

		yield return new WaitForSeconds(fadeDuration);

		if (loadSceneMode == LoadSceneMode.Additive) {
			// If additive mode, we need to unload the loading screen
			SceneManager.UnloadSceneAsync(currentScene.name);
		} else {
			// Otherwise, just activate the new scene at the appropriate time
			operation.allowSceneActivation = true;
		}
	}

	/* Set backgroundLoadingPriority in case the loading screen takes a while to appear
	  When using Single mode, force allowSceneActivation to false to allow loading screen prep.*/

	void StartOperation (int levelNum) {
		// Set thread priority
		Application.backgroundLoadingPriority = loadThreadPriority;
		operation = SceneManager.LoadSceneAsync(levelNum, loadSceneMode);

		// Prevent scene from loading until operation.allowSceneActivation is true
		if (loadSceneMode == LoadSceneMode.Single) {
			operation.allowSceneActivation = false;
		}
	}

	/* In single mode, load operation isn't true until allowSceneActivation is true
	  The other issue is that operation.progress stops at 0.9, so we check for that instead*/

	bool DoneLoading() {
		// In Single mode, progress stops at 0.9 while activation is held back, and isDone would
		// never become true.
		return (loadSceneMode == LoadSceneMode.Additive && this.operation.isDone) ||
		(loadSceneMode == LoadSceneMode.Single && this.operation.progress >= 0.9f);
	}

	// Self explanatory methods below
	void FadeIn() {
		// The final true makes the fade ignore Time.timeScale.
		fadeOverlay.CrossFadeAlpha(0f, fadeDuration, true);
	}

	void FadeOut() {
		fadeOverlay.CrossFadeAlpha(1f, fadeDuration, true);
	}

	void ShowLoadingVisuals() {
		progressBar.fillAmount = 0f;

		// This is purely fake, just for better visuals
		if (loadingText.text == "Loading...") {
			loadingText.text = "Loading";
		} else {
			loadingText.text = loadingText.text + ".";
		}
	}

	void ShowCompletionVisuals() {
		progressBar.fillAmount = 1f;
		loadingText.text = "Completed!";
		loadingProgress.text = 100 + "%";
	}	
}
