/*
 * Scales a UI element uniformly from startScale to endScale, starting startTime seconds of scaled
 * time after Awake and lasting endTime minus startTime seconds; Update launches it once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleImage : MonoBehaviour {

	public float startTime;
	public float endTime;
	public float startScale = 1f;
	public float endScale = 1f;

	float levelStartTime;
	bool scaleInProgress = false;
	RectTransform rect;

	void Awake () {
		levelStartTime = Time.time;
		rect = GetComponent<RectTransform>();
	}

	void Start () {
		rect.localScale = new Vector3(startScale,startScale,startScale);
	}

	void Update () {
		if (!scaleInProgress && (Time.time - levelStartTime) >= startTime) {
			scaleInProgress = true;
			StartCoroutine(TimeUtil.ChangeFloatOverTime(startScale, endScale, endTime-startTime, delegate(float x) 
			{
				rect.localScale = new Vector3(x,x,x);
			}));
		}
	}
}
