/*
 * Builds the in-game inventory bar. On Start it reads counts from LevelCounter and instantiates
 * one prefab per item with its sprite, count and click handler; later count changes are left to
 * InventoryItemUpdater on each item. Clicking an item opens an InfoNotice. For the two bonuses,
 * the notice's OK button calls ActivateBonusTime or ActivateBonusSlowmo, or, when none are owned,
 * the game pauses and a store prompt appears. Activating a bonus spends one, lowers
 * GameController's bonusPenalties, saves and sends an analytics event; slow motion then runs as a
 * coroutine that changes Time.timeScale and camera effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Analytics;

public class Inventory : MonoBehaviour {

	public AudioClip soundSuccess;
	public AudioClip soundFailure;

	public GameObject itemPrefab;
	public List<ItemMapping> itemMappings = new List<ItemMapping>();
	List<InventoryItem> itemList = new List<InventoryItem>();
	/// <summary>
	/// True from ActivateBonusSlowmo until CalculateBonusSlowmo finishes; DescriptionBonusSlowmo
	/// ignores clicks while it is set.
	/// </summary>
	bool bonusActive = false;

	Vignetting[] vignettes;
	Vignetting vignettingComponent;
	CameraFilterPack_Vision_Plasma superPlasma;

	PauseGame pauseGame;

	void Start(){
		pauseGame = FindObjectOfType<PauseGame>();
		vignettes = Camera.main.GetComponents<Vignetting>();
		foreach (Vignetting v in vignettes) {
			// Picks the first vignette that starts disabled with strong chromatic aberration, so
			// it can be switched off again after slow motion re-enables every vignette.
			if (!v.enabled && v.chromaticAberration > 50f) {
				vignettingComponent = v;
				break;
			}
		}

		superPlasma = Camera.main.GetComponent<CameraFilterPack_Vision_Plasma>();
		// The plasma filter stays off except while slow motion runs.
		superPlasma.enabled = false;

		itemList.Add(new InventoryItem(StoreItemType.WorldKey, LevelCounter.worldKeys));
		itemList.Add(new InventoryItem(StoreItemType.Bonus_Time, LevelCounter.bonusTime));
		itemList.Add(new InventoryItem(StoreItemType.Bonus_Slowmo, LevelCounter.bonusSlowmo));
		// A Dragon shows 2 when owned and 0 otherwise; its label is then redrawn from
		// GameController.inst.dragons by InventoryItemUpdater.
		itemList.Add(new InventoryItem(StoreItemType.Dragon, LevelCounter.dragonOwned ? 2 : 0));

		Transform t = this.gameObject.transform;
		for (int i = 0; i < itemList.Count; i ++) {
			GameObject item = (GameObject)Instantiate(itemPrefab);
			item.transform.SetParent(t, false);
			// Must be set before the updater's Start runs, because Start uses it to choose which
			// LevelCounter event to follow.
			item.GetComponent<InventoryItemUpdater>().itemType = itemList[i].itemType;

			Image im = item.GetComponent<Image>();
			im.sprite = GetSprite(itemList[i].itemType);

			// The prefab's first child is expected to hold the count Text.
			GameObject textGO = item.transform.GetChild(0).gameObject;
			Text text = textGO.GetComponent<Text>();
			text.text = itemList[i].itemAmount.ToString();

			Button button = item.GetComponent<Button>();
			// Any type outside these four gets no click listener.
			switch (itemList[i].itemType) {
				case StoreItemType.WorldKey:
				button.onClick.AddListener(() => DescriptionWorldKey());
				break;

				case StoreItemType.Bonus_Slowmo:
				button.onClick.AddListener(() => DescriptionBonusSlowmo());
				break;

				case StoreItemType.Bonus_Time:
				button.onClick.AddListener(() => DescriptionBonusTime());
				break;

				case StoreItemType.Dragon:
				button.onClick.AddListener(() => DescriptionDragon());
				break;
			}
		}
	}

	/// <summary>
	/// Linear search of the inspector mappings: the first match wins, and an unmapped type gives a
	/// null sprite.
	/// </summary>
	public Sprite GetSprite (StoreItemType itemType){
		foreach (ItemMapping i in itemMappings) {
			if (i.itemType == itemType) {
				return i.itemSprite;
			}
		}
		return null;
	}

	public void DescriptionDragon(){
		GameObject notice = (GameObject)Instantiate(GameController.inst.infoNotice);
		InfoNotice infoNotice = notice.GetComponent<InfoNotice>();
		string text = "The <color=yellow>Little Dragon</color> helps you twice per level,\nexcept when facing a big enemy.\n";
		text += "<color=yellow>You don't need to tap here</color>,\nthe dragon knows when you need help!";
		infoNotice.SetText(text);
		infoNotice.ActivateOK();
	}

	public void DescriptionWorldKey(){
		GameObject notice = (GameObject)Instantiate(GameController.inst.infoNotice);
		InfoNotice infoNotice = notice.GetComponent<InfoNotice>();
		string text = "<color=yellow>World keys</color> are needed to enter new worlds.\n";
		text += "You don't have to use one right now.";
		infoNotice.SetText(text);
		infoNotice.ActivateOK();
	}

	public void DescriptionBonusSlowmo(){
		// Three outcomes: owned and not running offers the bonus; none owned plays the failure
		// sound and prompts for the store; owned but already running does nothing.
		if (LevelCounter.bonusSlowmo > 0 && !bonusActive) {
			GameObject notice = (GameObject)Instantiate(GameController.inst.infoNotice);
			InfoNotice infoNotice = notice.GetComponent<InfoNotice>();
			string text = "The <color=yellow>slow motion bonus</color> slows down time for 30 seconds.\n";
			text += "Would you like to use it?";
			infoNotice.SetText(text);
			Button okButton = infoNotice.ActivateOK();
			okButton.onClick.AddListener(() => ActivateBonusSlowmo());
			infoNotice.ActivateCancel();
		}  else if (LevelCounter.bonusSlowmo <= 0) {
			if (MenuController.inst != null) {
				MenuController.inst.PlaySound(soundFailure);
			}
			BonusCountZeroDialog();
		}
	}

	public void DescriptionBonusTime(){
		// Unlike slow motion, there is no running check, so it can be used repeatedly while any
		// remain.
		if (LevelCounter.bonusTime > 0) {
			GameObject notice = (GameObject)Instantiate(GameController.inst.infoNotice);
			InfoNotice infoNotice = notice.GetComponent<InfoNotice>();
			string text = "The <color=yellow>time bonus</color> rewinds your level timer by 30 seconds.\n";
			text += "Would you like to use it?";
			infoNotice.SetText(text);
			Button okButton = infoNotice.ActivateOK();
			okButton.onClick.AddListener(() => ActivateBonusTime());
			infoNotice.ActivateCancel();
		} else {
			if (MenuController.inst != null) {
                MenuController.inst.PlaySound(soundFailure);
            }
			BonusCountZeroDialog();
		}
	}

	public void ActivateBonusTime(float reduction = 30f){
		if (MenuController.inst != null) {
            MenuController.inst.PlaySound(soundSuccess);
        }
		GameController.inst.badBonusUsed = true;
		// The cast applies to reduction before the multiply: 30f gives 30 * 1000 = 30000, and
		// 30.7f would give the same.
		GameController.inst.bonusPenalties -= (int)reduction*1000;
		GameController.inst.timeLeft +=	reduction;
		// Capped at bronzeTime; for example, timeLeft 50 plus 30 with bronzeTime 60 ends at 60.
		if (GameController.inst.timeLeft > GameController.inst.bronzeTime) {
			GameController.inst.timeLeft = GameController.inst.bronzeTime;
		}
		LevelCounter.AddCurrentTime(-reduction);
		LevelCounter.AddBonusTime(-1);
		// Saves after both counters change, so the spent bonus and the adjusted time are stored
		// together.
		SaveLoad.Save();
		CallBonusUsedAnalytics ("Time_Bonus");
	}

	public void ActivateBonusSlowmo(float fadeDuration = 0.55f, float duration = 30f, float slowDownPercentage = 0.5f){
		if (MenuController.inst != null) {
            MenuController.inst.PlaySound(soundSuccess);
        }
		// A flat 2000 reduction, whatever the duration arguments are.
		GameController.inst.bonusPenalties -= 2000;
		bonusActive = true;
		LevelCounter.AddBonusSlowmo(-1);
		SaveLoad.Save();
		CallBonusUsedAnalytics ("Slowmo_Bonus");
		// The count is spent and saved before the effect starts.
		StartCoroutine(CalculateBonusSlowmo(fadeDuration, duration, slowDownPercentage) );
	}

	void CallBonusUsedAnalytics(string bonusType){
		// Uses the loaded scene index minus one; scene 3 gives "bonusUsed_2".
		string eventId = "bonusUsed_" + (Application.loadedLevel-1);
		Dictionary<string, object> eventData = new Dictionary<string, object>();
		eventData.Add("bonusType", bonusType);
		Analytics.CustomEvent(eventId, eventData);
	}

	void BonusCountZeroDialog(){

		// Pauses first so the game does not keep running behind the store prompt.
		pauseGame.CallPauseDialog();

		GameObject infoNoticeGO = (GameObject)Instantiate(GameController.inst.infoNotice);
		Canvas infoNoticeCanvas = infoNoticeGO.GetComponent<Canvas>();
		// Sorting order 6 draws this canvas above canvases with a lower order.
		infoNoticeCanvas.sortingOrder = 6;

		InfoNotice infoNotice = infoNoticeGO.GetComponent<InfoNotice>();
		infoNotice.SetText("You do not own this bonus.\nWould you like to visit the store?");
		Button okButton = infoNotice.ActivateStore();
		infoNotice.ActivateCancel();
		okButton.onClick.AddListener(() => CallStore());
		// Listeners run in the order added: the store opens, then this dialog is destroyed.
		okButton.onClick.AddListener(() => DestroyDialog(infoNoticeGO));
	}

	void DestroyDialog(GameObject dialog){
		Destroy(dialog);
	}


	void CallStore () {
		if (MenuController.inst != null) {
			MenuController.inst.PlaySound(soundSuccess);
		}
		GameController.inst.ShowStore();
	}

	public IEnumerator CalculateBonusSlowmo (float fadeDuration, float duration, float slowDownPercentage){
		// The fade argument is overwritten, so both timeScale changes get a zero fade duration.
		fadeDuration = 0;
		superPlasma.enabled = true;
		// WaitForSeconds counts scaled time. At a scale of 0.5, 30 * 0.5 = 15 scaled seconds lasts
		// 30 real seconds.
		duration = duration * slowDownPercentage;
		StartCoroutine(TimeUtil.ChangeFloatOverTime(1f, slowDownPercentage, fadeDuration, x => Time.timeScale = x));


		// All vignettes stay off for the whole effect.
		foreach (Vignetting vignette in vignettes) {
			vignette.enabled = false;
		}
		// With the fade at 0 this waits the full 15 scaled seconds.
		yield return new WaitForSeconds(duration - (fadeDuration * slowDownPercentage) );
		StartCoroutine(TimeUtil.ChangeFloatOverTime(slowDownPercentage, 1f, fadeDuration, x => Time.timeScale = x));
		yield return new WaitForSeconds(fadeDuration * slowDownPercentage);
		// Re-enables every vignette, then switches the one chosen in Start back off, so it returns
		// to its starting state.
		foreach (Vignetting vignette in vignettes) {
			vignette.enabled = true;
		}
		if (vignettingComponent != null) {
			vignettingComponent.enabled = false;
		}

		superPlasma.enabled = false;
		// Clearing this lets the slow-motion bonus be offered again.
		bonusActive = false;
	}
}
