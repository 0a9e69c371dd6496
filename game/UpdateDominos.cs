/*
 * Keeps a Text showing LevelCounter.dominos, refreshing it on enable and on each OnDominoChange
 * event, and animates the RectTransform scale through TimeUtil.ChangeFloatOverTime with 2f when
 * the count rose or held and 0f when it fell.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateDominos : MonoBehaviour {
	
	private Text text;
	private RectTransform rect;
	private int currentAmount;
	private int newAmount;

	void Awake () {
		text = GetComponent<Text>();
		rect = GetComponent<RectTransform>();
	}

	void OnEnable () {
		UpdateText();
		LevelCounter.OnDominoChange += UpdateText;
	}

	void OnDisable () {
		// Removing the handler here pairs with the add in OnEnable, so re-enabling never stacks a
		// second subscription.
		LevelCounter.OnDominoChange -= UpdateText;
	}

	void UpdateText () {
		newAmount = LevelCounter.dominos;

		if(newAmount >= currentAmount)
			StartCoroutine(TimeUtil.ChangeFloatOverTime(2f, 1f, 0.3f, x => {rect.localScale = new Vector3(x, x, x);}, 0, true));
		else
			StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, 1f, 0.3f, x => {rect.localScale = new Vector3(x, x, x);}, 0, true));

		text.text = newAmount.ToString();
		currentAmount = newAmount;
	}

}
