using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

/// <summary>
/// Builds the store list and handles every store action: trading dominos for items, buying dominos
/// with real money through Unibill, and rewarded videos. Each trade checks the item cap first and
/// the domino balance second, and saves only after a successful trade.
/// </summary>
public class PopulateStore : MonoBehaviour {

	/*
	 * A notice (popup) that can display information text and a confirm button.
	 */
	public GameObject infoNotice;

	/* Prefab for the store items */
	public GameObject itemPrefab;

	/*
	 * The items that are availabe.
	 */
	public List<StoreItem> itemList;

	/*
	 * Instantiates panels for all available items and initializes them.
	 */
	void Start () {
	
		// Get our content object
		Transform itemContent = gameObject.transform.GetChild(2).GetChild(1).GetChild(0);

		// Create a element for each available item.
		for (int i = 0; i < itemList.Count; i++) {

			// Create a panel instance.
			GameObject go = Instantiate(itemPrefab) as GameObject;

			// Add the panel to the content view.
			go.transform.SetParent(itemContent, false);

			// Display appropriate item image.
			go.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = itemList[i].itemSprite;

			// Get handle to text.
			Text text = go.transform.GetChild(1).GetChild(0).gameObject.GetComponent<Text>();

			// Set item detail text. When item type is Dominos, show the price in dollars.
			if(itemList[i].itemType == StoreItemType.Dominos) {
				// itemCost for Dominos items is held in cents, so 199 displays as "1.99".
				string cents = (itemList[i].itemCost / 100f).ToString("N2");
				text.text = "<b>" + itemList[i].itemDescription + "</b>" + "\n" + "$" + cents; 
			}

			// Or video item type, so say free!
			else if(itemList[i].itemType == StoreItemType.Video) {
				text.text = "<b>" + itemList[i].itemDescription + "</b>" + "\n" + "FREE";
			}

			// Then all other item types, show the cost in dominos.
			else {
				// The "# ##0" format groups thousands with a space, so 12500 displays as "12 500".
				text.text = "<b>" + itemList[i].itemDescription + "</b>" + "\n" + itemList[i].itemCost.ToString("# ##0") + " Dominos"; 
			}

			// Add a click listener to the button, passing in information on the item clicked.
			Button panelButton = go.GetComponent<Button>();
			// Copy the item into a loop-local variable so that each listener keeps its own item
			// instead of sharing the loop index.
			StoreItem currentItem = itemList[i];
			panelButton.onClick.AddListener(() => StoreItemInfoPopup(currentItem));
		}
	}

	/*
	 * Sends a notice to Unity Analytics that the store has been opened, and which
	 * level the player is at.
	 */
	void OnEnable() {
		// A loaded level index above 1 counts as being inside a level.
		Analytics.CustomEvent("storeEntered", new Dictionary<string, object>
			{
				{ "isALevelActive", Application.loadedLevel > 1 }
			});
	}

	/*
	 * This method will make to the ad system check to see if there are ads
	 * for the player to watch. If there are, the ad will begin playing (if all the
	 * conditions are met). If no ad can be displayed, the player gets a popup asking
	 * them to try again later.
	 */
	public void ShowRewardedAd() {
		Analytics.CustomEvent("dominoStoreItemClicked", new Dictionary<string, object>
			{
				{ "typeClicked", "video" }
			});
		
		// If the player has exceeded the 6 videos per day limit.
		if(LevelCounter.nbVideosWatched >= 6) {
			GameObject go = Instantiate(infoNotice) as GameObject;
			InfoNotice i = go.GetComponent<InfoNotice>();
			string s = "You already watched the maximum of" + "\n" + 
				"<color=yellow>6 videos per 24 hours.</color>";
			i.SetText(s);
			i.ActivateOK();

			Analytics.CustomEvent("videoRequested", new Dictionary<string, object>
				{
					{ "resultType", "limitReached" }
				});
		}
	
		// Otherwise, make sure that there are videos available and that the player is
		// allowed to view this video (within the daily or lifetime video limit).
		else if (Advertisement.IsReady("rewardedVideo")) {
			// The reward is granted only from the result callback, never at the moment the ad is
			// shown.
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show("rewardedVideo", options);
		} 
		else {
			GameObject go = Instantiate(infoNotice) as GameObject;
			InfoNotice i = go.GetComponent<InfoNotice>();
			string s = "Currently there are <color=yellow>no videos available.</color>" + "\n" +
				"Please try again later.";
			i.SetText(s);
			i.ActivateOK();

			Analytics.CustomEvent("videoRequested", new Dictionary<string, object>
				{
					{ "resultType", "unavailable" }
				});
		}
	}

	/*
	 * Defines the action to perform when the player has finished with the ad. It should
	 * either indicate to the player to try again, whatever, or give the player 15 free 
	 * dominos if the player has watched the whole thing.
	 */
	void HandleShowResult (ShowResult result)
	{
		switch (result)	{
		case ShowResult.Finished:
			// Give the player 15 free dominos.
			LevelCounter.AddDominos(15);
			// The video counter goes up only on Finished, so skipped or failed videos do not use
			// up the daily cap.
			LevelCounter.nbVideosWatched += 1;
			// Save immediately so the reward and the counter are persisted together.
			SaveLoad.Save();

			Analytics.CustomEvent("videoRequested", new Dictionary<string, object>
				{
					{ "resultType", "watchedCompletely" }
				});
			break;
		case ShowResult.Skipped:
			GameObject skippedGo = Instantiate(infoNotice) as GameObject;
			InfoNotice skippedI = skippedGo.GetComponent<InfoNotice>();
			skippedI.SetText("The video was skipped, please watch to completion.");
			skippedI.ActivateOK();

			Analytics.CustomEvent("videoRequested", new Dictionary<string, object>
				{
					{ "resultType", "skipped" }
				});
			break;
		case ShowResult.Failed:
			GameObject failedGo = Instantiate(infoNotice) as GameObject;
			InfoNotice failedI = failedGo.GetComponent<InfoNotice>();
			failedI.SetText("Displaying the video failed." + "\n" +
				"We are very sorry for the inconvenience!");
			failedI.ActivateOK();

			Analytics.CustomEvent("videoRequested", new Dictionary<string, object>
				{
					{ "resultType", "failed" }
				});
			break;
		}
	}

	/*
	 * Displays popup information about the item when clicked in the list. 
	 */
	public void StoreItemInfoPopup(StoreItem item) {
		GameObject go = Instantiate(infoNotice) as GameObject;
		InfoNotice i = go.GetComponent<InfoNotice>();

		// Set the popup to show both buttons.
		i.ActivateCancel();

		// Clear the info text and have a default that will never be seen.
		string s = string.Empty;

		// Holds either the purchase or trade button.
		Button purchaseButton = null;
		// Only one of purchaseButton and tradeButton is set for a given item type, and the switch
		// below uses only that one.
		Button tradeButton = null;

		// If the item is to purchase with a credit card, enable the purchase button
		// to work as expected. Otherwise activate the trade button.
		if(item.itemType == StoreItemType.Dominos) {
			purchaseButton = i.ActivateBuy();
		}
		else if(item.itemType == StoreItemType.Video) {
			purchaseButton = i.ActivateOK();
		}
		else {
			tradeButton = i.ActivateTrade();
		}

		// Depending on the type of item, some text is displayed.
		string cost;
		switch (item.itemType) {
		case StoreItemType.Lives:
			s = "New lives are required to continue whenever your domino line breaks." + "\n" + "\n";
			s += "Trade " + "<color=yellow>" + item.itemCost + " dominos</color>" + " for " + "<color=yellow>" +
				item.itemAmount + " new lives?</color>";

			tradeButton.onClick.AddListener(() => ChangeLivesCount(item.itemAmount, item.itemCost));
			break;
		case StoreItemType.WorldKey:
			s = "In your journey across the Domino Galaxy you need world keys to unlock new worlds." + "\n" + "\n";
			s += "Trade " + "<color=yellow>" + item.itemCost + " dominos</color>" + " for " + "<color=yellow>" +
				item.itemAmount + " world key?</color>";

			tradeButton.onClick.AddListener(() => ChangeWorldKeyCount(item.itemAmount, item.itemCost));
			break;
		case StoreItemType.Bonus_Time:
			s = "The time bonus rewinds your level countdown by 30 seconds." + "\n" + "\n";
			s += "Trade " + "<color=yellow>" + item.itemCost + " dominos</color>" + " for " + "<color=yellow>" +
				item.itemAmount + " time bonuses?</color>";

			tradeButton.onClick.AddListener(() => ChangeBonusTimeCount(item.itemAmount, item.itemCost));
			break;
		case StoreItemType.Bonus_Slowmo:
			s = "The slowmotion bonus slows down time for 30 seconds or until you lose a live." + "\n" + "\n";
			s += "Trade " + "<color=yellow>" + item.itemCost + " dominos</color>" + " for " + "<color=yellow>" +
				item.itemAmount + " slowmotion bonuses?</color>";

			tradeButton.onClick.AddListener(() => ChangeBonusSlowmoCount(item.itemAmount, item.itemCost));
			break;
		case StoreItemType.Dragon:
			s = "The little dragon helps you twice per level when your domino line breaks, except when facing a big enemy. He will forever be your companion as you journey across the Domino Galaxy." + "\n" + "\n";
			s += "Trade " + "<color=yellow>" + item.itemCost + " dominos</color>" + " for the " + "<color=yellow>Little Dragon?</color>";
			
			tradeButton.onClick.AddListener(() => BuyLittleDragon(item.itemCost));
			break;
		case StoreItemType.Dominos:
			s = "Dominos are used across the Domino Galaxy to trade for items such as new lives or bonuses." + "\n" + "\n";
			// Convert cents to dollars, as in the list text.
			cost = (item.itemCost / 100f).ToString("N2");
			s += "Buy " + "<color=yellow>" + item.itemAmount.ToString("# ##0") + " dominos</color>" + " for " + "<color=yellow>$" +
				cost + "?</color>";
			
			purchaseButton.onClick.AddListener(() => BuyDominos(item.itemAmount, item.itemCost));
			break;
		case StoreItemType.Video:
			s = "Watch a short video to earn" + "\n" + "<color=yellow>15 free dominos.</color>" + "\n" + "\n";
			s += "Watch video now?";
			
			purchaseButton.onClick.AddListener(() => ShowRewardedAd());
			break;
		}

		i.SetText(s);
		i.ActivateImage(item.itemSprite);
	}

	/// <summary>
	/// actualAmount of -1 means "credit the full purchaseAmount". The capped retry passes the
	/// reduced amount, but the product id and price still come from purchaseAmount and dollarCost.
	/// </summary>
	public void BuyDominos(int purchaseAmount, int dollarCost, int actualAmount = -1) {
		Analytics.CustomEvent("dominoStoreItemClicked", new Dictionary<string, object>
			{
				{ "typeClicked", "dominos" + purchaseAmount.ToString() }
			});
		
		if(actualAmount == -1) {
			actualAmount = purchaseAmount;
		}

		// If the player has 99 999 dominos, then they have reached the maximum and cannot
		// buy any more.
		if(LevelCounter.dominos >= 99999) {
			GameObject maxGo = Instantiate(infoNotice) as GameObject;
			InfoNotice maxI = maxGo.GetComponent<InfoNotice>();
			maxI.SetText("You cannot own more than 99 999 dominos.\nThe transaction is canceled.");
			maxI.ActivateOK();
		}

		// If the player will be over 99 999 dominos when they purchase the full amount of dominos,
		// then tell the player what the maximum is and what it will cost.
		else if(LevelCounter.dominos + actualAmount > 99999) {
			GameObject go = Instantiate(infoNotice) as GameObject;
			InfoNotice i = go.GetComponent<InfoNotice>();
			// Example: owning 99 000 and buying 5 000 leaves room for only 999, while the full
			// price is still charged.
			actualAmount = 99999 - LevelCounter.dominos;
			string cents = (dollarCost / 100f).ToString("N2");
			string s = "You cannot own more than 99 999 dominos.\n";
			s += "If you buy now for " + "<color=yellow>$" + cents + "</color>, ";
			s += "your account will only be credited with an additional <color=yellow>" + actualAmount.ToString("# ##0") + " " + "dominos.</color>";
			i.SetText(s);
			Button purchaseButton = i.ActivateBuy();
			// Passing a non-default actualAmount makes the retry skip the -1 reset. Because it
			// recomputes from the current balance, it can still reach the capped branch again.
			purchaseButton.onClick.AddListener(() => BuyDominos(purchaseAmount, dollarCost, actualAmount));
			i.ActivateCancel();
		}

		// When the player will not be over 99 999 dominos, initiate the full purchase amount.
		else {
			// The product id is the fixed prefix plus the pack size, so 500 gives "...Dominos500".
			// The actual crediting is not done here.
			Unibiller.initiatePurchase("com.Gallemex.Dominos" + purchaseAmount, string.Empty);
		}
	}

	/*
	 * This is a helper method for when the player does not have enough dominos to trade for the
	 * item they wish. Its general function is to show an informational popup when the trade conditions
	 * are not satisfied.
	 */
	public void PopupLackOfCredit(int cost) {
		GameObject go = Instantiate(infoNotice) as GameObject;
		InfoNotice i = go.GetComponent<InfoNotice>();
		// This shows the balance at the moment the popup opens.
		string s = "The item you are trying to trade costs" + "\n"  + "<color=yellow>" + cost.ToString("# ##0") + " dominos</color>" + "." + "\n" +
			"You only own " + "<color=yellow>" + LevelCounter.dominos.ToString("# ##0") + " dominos</color>" + "." + "\n" +
			"You earn dominos during gameplay and when launching the game daily. Or get more dominos right here inside the store.";
		i.SetText(s);
		i.ActivateOK();
	}

	public void PopupDragonOwnedAlready() {
		GameObject go = Instantiate(infoNotice) as GameObject;
		InfoNotice i = go.GetComponent<InfoNotice>();
		string s = "The little dragon is already yours.";
		i.SetText(s);
		i.ActivateOK();
	}

	// Helper method to add or remove dominos.
	public void ChangeDominoCount(int dominos) {
		LevelCounter.AddDominos(dominos);
	}

	public void BuyLittleDragon(int cost) {
		// The dragon is a one-time purchase, so ownership is checked before cost.
		if(LevelCounter.dragonOwned) {
			PopupDragonOwnedAlready();
		}
		else if(cost <= LevelCounter.dominos) {
			// Ownership is set before the balance is deducted, and both are persisted by the
			// single Save that follows.
			LevelCounter.dragonOwned = true;
			ChangeDominoCount(-cost);
			SaveLoad.Save();
			GameObject go = Instantiate(infoNotice) as GameObject;
			InfoNotice i = go.GetComponent<InfoNotice>();
			i.SetText("The little dragon will automatically begin assisting you the next time you start a level.");
			i.ActivateOK();

			Analytics.CustomEvent("itemBought", new Dictionary<string, object>
				{
					{ "itemTypeBought", "dragon" }
				});
		}
		else {
			PopupLackOfCredit(cost);
		}
	}

	public void ChangeLivesCount(int lives, int cost) {
		// Lives are capped at 9 999. A trade that would exceed the cap is refused in full rather
		// than partly filled.
		if(lives + LevelCounter.lives > 9999) {
			GameObject go = Instantiate(infoNotice) as GameObject;
			InfoNotice i = go.GetComponent<InfoNotice>();
			i.SetText("You cannot own more than 9 999 lives.\nThe trade is canceled.");
			i.ActivateOK();
			return;
		}
		if(cost <= LevelCounter.dominos) {
			LevelCounter.AddLives(lives);
			ChangeDominoCount(-cost);
			SaveLoad.Save();

			Analytics.CustomEvent("itemBought", new Dictionary<string, object>
				{
					{ "itemTypeBought", lives.ToString() + "lives" }
				});
		}
		else {
			PopupLackOfCredit(cost);
		}
	}

	public void ChangeWorldKeyCount(int amount, int cost) {
		// World keys are capped at 9.
		if(amount + LevelCounter.worldKeys > 9) {
			GameObject go = Instantiate(infoNotice) as GameObject;
			InfoNotice i = go.GetComponent<InfoNotice>();
			i.SetText("You cannot own more than 9 world keys.\nThe trade is canceled.");
			i.ActivateOK();
			return;
		}
		if(cost <= LevelCounter.dominos) {
			LevelCounter.AddWorldKeys(amount);
			ChangeDominoCount(-cost);
			SaveLoad.Save();

			Analytics.CustomEvent("itemBought", new Dictionary<string, object>
				{
					{ "itemTypeBought", "worldKey" }
				});
		}
		else {
			PopupLackOfCredit(cost);
		}
	}

	public void ChangeBonusTimeCount(int amount, int cost) {
		// Time bonuses are capped at 99.
		if(amount + LevelCounter.bonusTime > 99) {
			GameObject go = Instantiate(infoNotice) as GameObject;
			InfoNotice i = go.GetComponent<InfoNotice>();
			i.SetText("You cannot own more than 99 time bonuses.\nThe trade is canceled.");
			i.ActivateOK();
			return;
		}
		if(cost <= LevelCounter.dominos) {
			LevelCounter.AddBonusTime(amount);
			ChangeDominoCount(-cost);
			SaveLoad.Save();

			Analytics.CustomEvent("itemBought", new Dictionary<string, object>
				{
					{ "itemTypeBought", "bonusTime" }
				});
		}
		else {
			PopupLackOfCredit(cost);
		}
	}

	public void ChangeBonusSlowmoCount(int amount, int cost) {
		// Slow-motion bonuses are capped at 99.
		if(amount + LevelCounter.bonusSlowmo > 99) {
			GameObject go = Instantiate(infoNotice) as GameObject;
			InfoNotice i = go.GetComponent<InfoNotice>();
			i.SetText("You cannot own more than 99 slow motion bonuses.\nThe trade is canceled.");
			i.ActivateOK();
			return;
		}
		if(cost <= LevelCounter.dominos) {
			LevelCounter.AddBonusSlowmo(amount);
			ChangeDominoCount(-cost);
			SaveLoad.Save();

			Analytics.CustomEvent("itemBought", new Dictionary<string, object>
				{
					{ "itemTypeBought", "bonusSlowmo" }
				});
		}
		else {
			PopupLackOfCredit(cost);
		}
	}

}
