using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the level-start video with the game paused and the level and UI canvases hidden, then
/// restores the canvases.
/// </summary>
public class BossVideos : MonoBehaviour {

	public GameObject canvasLevelStart, canvasUI;

	private MediaPlayerCtrl mediaCtrl;

	private bool hasFinished = false;

	// Use this for initialization
	void Start () {
		// If we are not suppose to display the level start videos, then just turn them off.
		if(!LevelCounter.displayLevelStart) {
			gameObject.SetActive(false);
		}
		else {
			mediaCtrl = gameObject.GetComponent<MediaPlayerCtrl>();

			canvasLevelStart.SetActive(false);
			canvasUI.SetActive(false);
			// Pause gameplay while the video runs. The timeout below uses real time so it still
			// advances.
			Time.timeScale = 0f;

			StartCoroutine(DestroyBossVideo());
		}
	}

	// Ends the video player once the video finishes or the time limit is reached.
	IEnumerator DestroyBossVideo () {
		// Remove the handler before adding it so that it is never registered twice.
		mediaCtrl.OnEnd -= this.OnEnd;
		mediaCtrl.OnEnd += this.OnEnd;

		float timer = Time.realtimeSinceStartup;
		// A 4.5 s real-time cap ends the sequence even if the player never reports its end.
		while(Time.realtimeSinceStartup - timer < 4.5f) { yield return 0; }

		if(!hasFinished) {
			OnEnd();
		}
	}

	// Simulate the boss video playing when the Unity Editor without SDK access tries to play it.
	IEnumerator SimulateVideoForEditor () {
		// Destroy the video component.
		Destroy(gameObject.GetComponent<MediaPlayerCtrl>());

		// Estimated playtime for this start up sequence on the actual device.
		float startTime = Time.realtimeSinceStartup;
		// Wait roughly 3.9 s, the sequence's playtime on a device, before ending.
		while(Time.realtimeSinceStartup - startTime < 3.90f ) { yield return 0; }

		OnEnd();
	}

	void OnEnd () {
		// The time scale stays at 0 here, so gameplay stays paused after the video.
		Time.timeScale = 0f;
		hasFinished = true;
		// Disable the video player container.
		gameObject.SetActive(false);

		// Show the 3D container for the gameplay.
		canvasLevelStart.SetActive(true);
		canvasUI.SetActive(true);
	}
}
