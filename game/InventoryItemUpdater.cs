/*
 * Keeps one inventory item's count label in sync with LevelCounter. OnEnable subscribes UpdateText
 * to all four change events. Start then re-subscribes to the one matching itemType and draws the
 * first value. OnDisable removes all four, and removing before each add keeps at most one
 * subscription per event.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemUpdater : MonoBehaviour {

	[HideInInspector]
	public StoreItemType itemType;

	Text text;

	void Awake () {
		text = this.transform.GetChild(0).gameObject.GetComponent<Text>();
	}

	// Use this for initialization
	void Start () {

		switch (itemType) {
			case StoreItemType.Bonus_Slowmo:
			LevelCounter.OnBonusSlowmoChange -= UpdateText;
			LevelCounter.OnBonusSlowmoChange += UpdateText;
			break;

			case StoreItemType.Bonus_Time:
			LevelCounter.OnBonusTimeChange -= UpdateText;
			LevelCounter.OnBonusTimeChange += UpdateText;
			break;

			case StoreItemType.WorldKey:
			LevelCounter.OnWorldKeysChange -= UpdateText;
			LevelCounter.OnWorldKeysChange += UpdateText;
			break;

			case StoreItemType.Dragon:
			LevelCounter.OnDragonsChange -= UpdateText;
			LevelCounter.OnDragonsChange += UpdateText;
			break;
		}


		UpdateText();
	}

	void OnEnable(){
		// OnEnable runs right after Awake, before Start, so the label is fetched again here.
		text = this.transform.GetChild(0).gameObject.GetComponent<Text>();
		LevelCounter.OnBonusTimeChange -= UpdateText;
		LevelCounter.OnBonusSlowmoChange -= UpdateText;
		LevelCounter.OnWorldKeysChange -= UpdateText;
		LevelCounter.OnDragonsChange -= UpdateText;
		LevelCounter.OnBonusTimeChange += UpdateText;
		LevelCounter.OnBonusSlowmoChange += UpdateText;
		LevelCounter.OnWorldKeysChange += UpdateText;
		LevelCounter.OnDragonsChange += UpdateText;
	}

	void OnDisable(){
		LevelCounter.OnBonusTimeChange -= UpdateText;
		LevelCounter.OnBonusSlowmoChange -= UpdateText;
		LevelCounter.OnWorldKeysChange -= UpdateText;
		LevelCounter.OnDragonsChange -= UpdateText;
	}

	/// <summary>
	/// Any of the four events triggers this, but it reads only the value for its own itemType. A
	/// Dragon uses GameController.inst.dragons instead of LevelCounter, and an unmatched type
	/// clears the label.
	/// </summary>
	void UpdateText() {
		if (text == null) {
			return;
		}

		string newText = string.Empty;
		switch (itemType) {
			case StoreItemType.Bonus_Slowmo:
			newText = LevelCounter.bonusSlowmo.ToString();
			break;

			case StoreItemType.Bonus_Time:
			newText = LevelCounter.bonusTime.ToString();
			break;

			case StoreItemType.WorldKey:
			newText = LevelCounter.worldKeys.ToString();
			break;

			case StoreItemType.Dragon:
			newText = GameController.inst.dragons.ToString();
			break;
		}

		text.text = newText;
	}
}
