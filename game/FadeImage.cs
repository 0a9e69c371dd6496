/*
 * Fades the alpha of an Image and/or Text on this object from startAlpha to endAlpha. The fade
 * begins startFade seconds after Awake and lasts endFade minus startFade seconds. The RGB values
 * come from each component's colour at Awake; Start applies startAlpha right away only when
 * topPriority is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeImage : MonoBehaviour {

	public float startFade;
	public float endFade;
	public float startAlpha = 1f;
	public float endAlpha = 1f;
	public bool topPriority = true;

	float levelStartTime;
	Color startColorImage = Color.white;
	Color startColorText = Color.white;
	bool fadeInProgress = false;
	Image image;
	Text text;

	void Awake () {
		// Scaled time at Awake is the zero point, e.g. startFade 2 and endFade 5 start the fade at
		// 2 s and run it for 3 s.
		levelStartTime = Time.time;
		image = GetComponent<Image>();
		text = GetComponent<Text>();
		if (image != null) {
			startColorImage = image.color;
		}
		if (text != null) {
			startColorText = text.color;
		}
	}

	void Start () {
		startColorImage.a = startAlpha;
		startColorText.a = startAlpha;
		if (topPriority) {
			if (image != null) {
				image.color = startColorImage;
			}
			if (text != null) {
				text.color = startColorText;
			}
		}
	}

	void Update () {
		if (!fadeInProgress && (Time.time - levelStartTime) >= startFade) {
			fadeInProgress = true;
			if (image != null) {
				// Each delegate keeps the Awake RGB and writes only the interpolated alpha x.
				StartCoroutine(TimeUtil.ChangeFloatOverTime(startAlpha, endAlpha, endFade-startFade, delegate(float x) 
				{
					image.color = new Color(startColorImage.r, startColorImage.g, startColorImage.b, x);
				}));
			}

			if (text != null) {
				StartCoroutine(TimeUtil.ChangeFloatOverTime(startAlpha, endAlpha, endFade-startFade, delegate(float x) 
				{
					text.color = new Color(startColorText.r, startColorText.g, startColorText.b, x);
				}));
			}
		}
	}
}
