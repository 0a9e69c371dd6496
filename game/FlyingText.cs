/*
 * Slides a UI element to x = 0 and later out to the mirrored x. Both moves are timed by unscaled
 * time measured from CameraAnimation.timer on the main camera. Each move lasts 0.3 s and runs once
 * per enable; OnDisable clears the flags and restores the start position so it can fly again.
 */
using UnityEngine;

public class FlyingText : MonoBehaviour {

	public float flyInTime;
	public float flyOutTime;

	bool hasFlownIn = false;
	bool hasFlownOut = false;
	CameraAnimation cameraAnimation;
	RectTransform rect;
	Vector3 originalPosition;


	void Start () {
		cameraAnimation = Camera.main.GetComponent<CameraAnimation>();
		rect = GetComponent<RectTransform>();
		// The x sign sets both sides, e.g. x = -800 enters from -800 and leaves to +800.
		originalPosition = rect.anchoredPosition3D;
	}

	void OnDisable () {
		hasFlownIn = false;
		hasFlownOut = false;
		if (rect != null) {
			rect.anchoredPosition3D = originalPosition;
		}
	}

	void Update () {
		if (!hasFlownIn && (Time.unscaledTime - cameraAnimation.timer) > flyInTime) {
			hasFlownIn = true;
			StartCoroutine(TimeUtil.ChangeFloatOverTime(originalPosition.x, 0f, 0.3f, delegate (float x)
			{
				rect.anchoredPosition3D = new Vector3(x, originalPosition.y, originalPosition.z);
			}));
		} else if (!hasFlownOut && (Time.unscaledTime - cameraAnimation.timer) > flyOutTime) {
			hasFlownOut = true;
			StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, -originalPosition.x, 0.3f, delegate (float x)
			{
				rect.anchoredPosition3D = new Vector3(x, originalPosition.y, originalPosition.z);
			}));
		}
	}
}
