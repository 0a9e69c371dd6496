/*
 * Keeps a Text showing LevelCounter.lives, refreshing it on enable and on each OnLivesChange
 * event, and animates the RectTransform scale through TimeUtil.ChangeFloatOverTime with 2f when
 * the count rose or held and 0f when it fell.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateLives : MonoBehaviour {
	
	private Text text;
	private RectTransform rect;
	private int currentAmount;
	private int newAmount;
	
	void Awake () {
		text = GetComponent<Text>();
		rect = GetComponent<RectTransform>();
		rect.localScale = new Vector3(1,1,1);
	}

	void OnEnable () {
		UpdateText();
		LevelCounter.OnLivesChange += UpdateText;
	}
	
	void OnDisable () {
		LevelCounter.OnLivesChange -= UpdateText;
	}
	
	void UpdateText () {
		newAmount = LevelCounter.lives;

		// currentAmount starts at 0, so the first refresh takes this branch whenever lives is zero
		// or more; the else-if below holds whenever it is reached.
		if(newAmount >= currentAmount)
			StartCoroutine(TimeUtil.ChangeFloatOverTime(2f, 1f, 0.3f, x => {rect.localScale = new Vector3(x, x, x);}, 0, true));
		else if(newAmount < currentAmount)
			StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, 1f, 0.3f, x => {rect.localScale = new Vector3(x, x, x);}, 0, true));

		text.text = newAmount.ToString();
		currentAmount = newAmount;
	}
	
}
