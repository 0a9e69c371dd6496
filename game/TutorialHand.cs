/*
 * Hides a UI image at Awake and shows or hides it only through ActivateHand and DeactivateHand.
 * Update keeps it pulsing between scale 0.8 and 1.2 every 0.6 s, and when parentToFollow is set,
 * places it at that object's position plus a fixed offset.
 */
using UnityEngine;

public class TutorialHand : MonoBehaviour {

	public GameObject parentToFollow;

	RectTransform rectTransform;
	UnityEngine.UI.Image image;
	float pulsateStrength;
	float pulsateDuration = 0.6f;
	float pulsateMinValue = 0.8f;
	float pulsateMaxValue = 1.2f;



	void Awake () {
		rectTransform = GetComponent<RectTransform>();
		image = GetComponent<UnityEngine.UI.Image>();
		image.enabled = false;
	}

	public void ActivateHand () {
		// The checks make repeated calls have no further effect.
		if (image != null && image.enabled == false) {
			image.enabled = true;
		}
	}

	public void DeactivateHand () {
		if (image != null && image.enabled == true) {
			image.enabled = false;
		}
	}

	void Update () {
		// The pulse runs even while the image is hidden, e.g. time 0.3 gives 0.5, scale 1.0.
		pulsateStrength = Mathf.PingPong(Time.time, (pulsateDuration)) / (pulsateDuration); // is in float interval 0.0 - 1.0
		pulsateStrength = Mathf.Lerp(pulsateMinValue, pulsateMaxValue, Mathf.InverseLerp(0f, 1f, pulsateStrength));
		rectTransform.localScale = new Vector3(pulsateStrength,pulsateStrength,pulsateStrength);

		if (parentToFollow != null) {
			rectTransform.anchoredPosition3D = parentToFollow.transform.position + new Vector3(0.2f, 1f, -1.9f);
		}
	}
}
