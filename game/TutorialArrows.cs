/*
 * Shows a renderer and blends its material from yellow to green over 0.7 s. This happens once
 * activationTime seconds of unscaled time have passed since a positive CameraAnimation.timer. A
 * timer at or below zero hides it, resets it to yellow and allows a fresh activation; OnDisable
 * does the same.
 */
using UnityEngine;
using System.Collections;

public class TutorialArrows : MonoBehaviour {

	public float activationTime;

	bool isActivated = false;
	CameraAnimation cameraAnimation;
	Renderer rendererComponent;



	void Awake () {
		rendererComponent = GetComponent<Renderer>();
		rendererComponent.enabled = true;
		rendererComponent.material.color = Color.yellow;
	}

	void Start () {
		cameraAnimation = Camera.main.GetComponent<CameraAnimation>();
	}

	void OnDisable () {
		isActivated = false;
		rendererComponent.material.color = Color.yellow;
		rendererComponent.enabled = false;
	}

	void Update () {
		if (!isActivated && ((Time.unscaledTime - cameraAnimation.timer) >= activationTime) && cameraAnimation.timer > 0f) {
			isActivated = true;
			rendererComponent.enabled = true;
			// The blend starts at the threshold itself, e.g. timer 10 and activationTime 3 reach
			// full green at 13.7.
			StartCoroutine(ChangeColor(activationTime + cameraAnimation.timer));
		} else if (cameraAnimation.timer <= 0f) {
			isActivated = false;
			rendererComponent.material.color = Color.yellow;
			rendererComponent.enabled = false;
		}
	}

	IEnumerator ChangeColor (float startTime) {
		float percentage = 0f;
		// The loop stops early if the timer drops to zero or below, leaving the partial colour for
		// Update to reset.
		while (percentage < 1f && cameraAnimation.timer > 0f) {
			percentage = Mathf.InverseLerp(startTime, startTime + 0.7f, Time.unscaledTime);
			Color newColor = Color.Lerp (Color.yellow, Color.green, percentage);
			rendererComponent.material.color = newColor;
			yield return 0;
		}
	}
}
