/*
 * Adds each frame's scaled delta to LevelCounter.currentTime while time runs, and shows it as
 * minutes and seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeCounter : MonoBehaviour {

	Text text;
	int textInt = 0;

	void Awake () {
		text = GetComponent<Text>();
		textInt = (int)LevelCounter.currentTime;
		GetComponent<Text>().text = TimeUtil.SecondsToMinutesAndSeconds(textInt);
	}

	void OnEnable(){
		LevelCounter.OnCurrentTimeChange -= UpdateText;
		LevelCounter.OnCurrentTimeChange += UpdateText;
	}

	void OnDisable(){
		LevelCounter.OnCurrentTimeChange -= UpdateText;
	}

	// Update is called once per frame
	void Update () {
		if (Time.timeScale > 0) {
			LevelCounter.AddCurrentTime(Time.deltaTime);
		}
	}

	void UpdateText() {
		int newInt = (int)LevelCounter.currentTime;
		// Redraws only when the whole second changes; 61.2 and then 61.9 both stay at 61.
		if (newInt != textInt) {
			text.text = TimeUtil.SecondsToMinutesAndSeconds(newInt);
			textInt = newInt;
		}
	}
}
