/*
 * Counts the Text up from 0 to goalValue while growing it to twice its size over 0.45 s, then
 * shrinks it to scale 1 in 0.02 s; Scale starts this, and Start blanks the text beforehand.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScaleAndPopText : MonoBehaviour {

	Text text;
	RectTransform rect;

	void Awake () {
		text = GetComponent<Text>();
		rect = GetComponent<RectTransform>();
	}

	void Start () {
		text.text = string.Empty;
	}

	public void Scale (float goalValue) {
		StartCoroutine(PerformScaling(goalValue));
	}

	IEnumerator PerformScaling (float goalValue) {
		StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, goalValue, 0.45f, delegate (float x) 
		{
			// The value is truncated to int and formatted with a literal space before the last
			// three digits, e.g. 12345 shows as 12 345.
			text.text = ((int)x).ToString("# ##0");
		}));
		StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, 2f, 0.45f, delegate (float x) 
		{
			rect.localScale = new Vector3(x,x,x);
		}));
		// The first call passes true before the loop; the loop then yields frame by frame until
		// CheckTimer(0.45f) returns true, so the shrink follows the grow.
		TimeUtil.CheckTimer(0.45f, true);
		while (!TimeUtil.CheckTimer(0.45f)) {
			yield return 0;
		}
		StartCoroutine(TimeUtil.ChangeFloatOverTime(2f, 1f, 0.02f, delegate (float x) 
		{
			rect.localScale = new Vector3(x,x,x);
		}));
	}
}
