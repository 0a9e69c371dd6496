/*
 * Splits the Text on this object into one child object per character, each cloned from
 * singleLetterPrefab. The children are arranged by a HorizontalLayoutGroup added at Start. Awake
 * stores and then clears the text so the whole string does not show as well. Each letter's
 * SingleLetter gets its own random offset, rotation range, size range and pulsate duration.
 */
using UnityEngine;
using UnityEngine.UI;

public class LetterAnimation : MonoBehaviour {

	public GameObject singleLetterPrefab;
	Text textComponent;
	string allLetters;


	void Awake () {
		textComponent = GetComponent<Text>();
		allLetters = textComponent.text;
		textComponent.text = string.Empty;
	}

	void Start () {
		HorizontalLayoutGroup layoutGroup = this.gameObject.AddComponent<HorizontalLayoutGroup>();
		layoutGroup.childForceExpandHeight = false;
		layoutGroup.childForceExpandWidth = false;
		layoutGroup.childAlignment = TextAnchor.MiddleCenter;

		for (int i = 0; i < allLetters.Length; i++) {
			GameObject currentLetter = Instantiate(singleLetterPrefab);
			currentLetter.SetActive(true);
			// Passing false keeps the clone's local values instead of preserving its world
			// position under the new parent.
			currentLetter.transform.SetParent(gameObject.transform, false);
			Destroy(currentLetter.GetComponent<LetterAnimation>()); // destroy new one because we don't want to animate on this object and we already go parential variables from this script
			// The name and text hold the single character at index i, one clone per character
			// including spaces.
			currentLetter.name = allLetters[i].ToString();
			currentLetter.GetComponent<Text>().text = allLetters[i].ToString();
			float randomOffsetValue = Random.Range(10f, 500f);
			float randomRotMaxValue = Random.Range(5f, 15f);
			// Rotation bounds lie between 5 and 15 above zero and -15 and -5 below it, and size
			// bounds between 0.4–0.45 and 0.6–0.65, so each minimum stays below its maximum.
			float randomRotMinValue = Random.Range(-15f, -5f);
			float randomSizeMaxValue = Random.Range(0.6f, 0.65f);
			float randomSizeMinValue = Random.Range(0.4f, 0.45f);
			float randomPulsateDuration = Random.Range(10f, 15f);
			currentLetter.GetComponent<SingleLetter>().offset = randomOffsetValue;
			currentLetter.GetComponent<SingleLetter>().rotMinValue = randomRotMinValue;
			currentLetter.GetComponent<SingleLetter>().rotMaxValue = randomRotMaxValue;
			currentLetter.GetComponent<SingleLetter>().sizeMinValue = randomSizeMinValue;
			currentLetter.GetComponent<SingleLetter>().sizeMaxValue = randomSizeMaxValue;
			currentLetter.GetComponent<SingleLetter>().pulsateDuration = randomPulsateDuration;
		}
	}
}
