/*
 * Places a gold or silver marker along a 200-unit bar, chosen by the object's name.
 */
using UnityEngine;

public class PositionIndicator : MonoBehaviour {
	// Use this for initialization
	void Start () {
		if (gameObject.name == "GoldIndicator") {
			// Example: goldTime 30 and levelTime 60 put the marker at x = 100.
			var goldPos = LevelCounter.goldTime / LevelCounter.levelTime;
			GetComponent<RectTransform>().anchoredPosition3D = new Vector3(200 * goldPos, 0, 0);
		} else {
			var silverPos = LevelCounter.silverTime / LevelCounter.levelTime;
			GetComponent<RectTransform>().anchoredPosition3D = new Vector3(200 * silverPos, 0, 0);
		}
	}
}
