/*
 * Exercises the store opened from a running level and the in-level inventory of bonuses. Trades
 * spend dominos and are refused past each cap, domino purchases are sent to Unibiller, and
 * rewarded videos pay dominos up to a daily limit. The inventory's time and slow motion bonuses
 * change the clock and the camera effects. Results are read from the newest notice, from
 * LevelCounter and from item labels.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Starts a fresh level, opens the store and returns its PopulateStore one frame later.
    /// </summary>
    static PopulateStore OpenStore()
    {
        Host.Fresh();
        Host.StartLevel();
        GameController.inst.ShowStore();
        Engine.Step();
        return Object.FindObjectOfType<PopulateStore>();
    }

    static Button[] Items() { return Host.Buttons("StoreItem(Clone)").ToArray(); }

    /// <summary>
    /// Returns the newest notice's text, since a trade can open a notice over another one.
    /// </summary>
    static string LastNotice() { return Host.NoticeText(Host.Notices().Last()); }

    [Fact]
    public void StoreListsItsItemsAndTradesAWorldKey()
    {
        OpenStore();
        Button[] items = Items();
        Assert.Equal(7, items.Length);
        // Item 1 is the world key at 12 500 dominos, item 5 a 5 000 domino pack and item 6 a free
        // video. The price is formatted with N2, which follows the current culture.
        Assert.Equal("<b>World Key</b>\n12 500 Dominos", items[1].transform.GetChild(1).GetChild(0).GetComponent<Text>().text);
        Assert.Equal("<b>5 000 Dominos</b>\n$" + 1.99f.ToString("N2"), items[5].transform.GetChild(1).GetChild(0).GetComponent<Text>().text);
        Assert.Equal("<b>Video</b>\nFREE", items[6].transform.GetChild(1).GetChild(0).GetComponent<Text>().text);

        items[1].Press();
        Assert.Contains("world key?", LastNotice());
        Host.Press("Trade");
        // With no dominos the trade is refused and no key is granted.
        Assert.StartsWith("The item you are trying to trade costs\n<color=yellow>12 500 dominos</color>", LastNotice());
        Assert.Equal(0, LevelCounter.worldKeys);
        Host.Press("OK");
        Engine.Step();

        // 20 000 − 12 500 leaves 7 500, and a restart and load show the key was saved.
        LevelCounter.SetDominos(20000);
        Items()[1].Press();
        Host.Press("Trade");
        Assert.Equal(1, LevelCounter.worldKeys);
        Assert.Equal(7500, LevelCounter.dominos);
        Assert.Contains(Analytics.events, e => e.Key == "itemBought" && (string)e.Value["itemTypeBought"] == "worldKey");
        Host.Restart();
        SaveLoad.Load();
        Assert.Equal(1, LevelCounter.worldKeys);
    }

    [Fact]
    public void TradesRefusePastTheirCapsAndSayWhenTheBalanceIsShort()
    {
        PopulateStore store = OpenStore();
        LevelCounter.SetDominos(1000);
        LevelCounter.SetLives(9995);
        // Each trade is refused when the new count would pass its cap: 9 995 + 10 lives, 9 + 1
        // keys, 98 + 3 time bonuses, 97 + 3 slow motion bonuses. None of them spends dominos.
        store.ChangeLivesCount(10, 100);
        Assert.Equal("You cannot own more than 9 999 lives.\nThe trade is canceled.", LastNotice());
        LevelCounter.SetWorldKeys(9);
        store.ChangeWorldKeyCount(1, 100);
        Assert.Equal("You cannot own more than 9 world keys.\nThe trade is canceled.", LastNotice());
        LevelCounter.SetBonusTime(98);
        store.ChangeBonusTimeCount(3, 100);
        Assert.Equal("You cannot own more than 99 time bonuses.\nThe trade is canceled.", LastNotice());
        LevelCounter.SetBonusSlowmo(97);
        store.ChangeBonusSlowmoCount(3, 100);
        Assert.Equal("You cannot own more than 99 slow motion bonuses.\nThe trade is canceled.", LastNotice());
        Assert.Equal(1000, LevelCounter.dominos);

        // A cost above the balance is refused. 97 + 2 = 99 at a cost of 150 is accepted and leaves
        // 850.
        store.ChangeBonusSlowmoCount(2, 1500);
        Assert.StartsWith("The item you are trying to trade costs", LastNotice());
        store.ChangeBonusSlowmoCount(2, 150);
        Assert.Equal(99, LevelCounter.bonusSlowmo);
        Assert.Equal(850, LevelCounter.dominos);

        // The dragon costs 800, leaving 850 − 800 = 50. A second dragon is refused at no cost.
        store.BuyLittleDragon(800);
        Assert.True(LevelCounter.dragonOwned);
        Assert.Equal(50, LevelCounter.dominos);
        store.BuyLittleDragon(0);
        Assert.Equal("The little dragon is already yours.", LastNotice());
        Assert.Equal(50, LevelCounter.dominos);
    }

    [Fact]
    public void BuyingDominosReachesBillingWhichAnswersUnpaid()
    {
        OpenStore();
        Items()[5].Press();
        Host.Press("Buy");
        // The billing request ends with Dominos5000, and no dominos are added because no payment
        // is reported.
        Assert.EndsWith("Dominos5000", Unibiller.requests.Single());
        Assert.Equal(0, LevelCounter.dominos);
    }

    [Fact]
    public void BuyingPastTheDominoCapOffersThePartialCredit()
    {
        PopulateStore store = OpenStore();
        LevelCounter.SetDominos(99999);
        // At 99 999 the purchase is refused. At 99 000 only 99 999 − 99 000 = 999 can be credited,
        // which the notice offers before any request is sent.
        store.BuyDominos(5000, 199);
        Assert.Equal("You cannot own more than 99 999 dominos.\nThe transaction is canceled.", LastNotice());
        Host.Press("OK");
        LevelCounter.SetDominos(99000);
        store.BuyDominos(5000, 199);
        Assert.EndsWith("999 dominos.</color>", LastNotice());
        Assert.Empty(Unibiller.requests);
        Host.Press("Buy");
        Assert.EndsWith("Dominos5000", Unibiller.requests.Single());
        Assert.Equal(99000, LevelCounter.dominos);
    }

    [Fact]
    public void FinishedVideoPaysFifteenDominosUpToSixADay()
    {
        PopulateStore store = OpenStore();
        // No video is ready yet, so a notice says none are available.
        store.ShowRewardedAd();
        Assert.StartsWith("Currently there are <color=yellow>no videos available.</color>", LastNotice());
        // A finished video pays 15 dominos and adds one to the daily count.
        Advertisement.SetVideoReadyForTest(ShowResult.Finished);
        Items()[6].Press();
        Host.Press("OK");
        Assert.Equal(15, LevelCounter.dominos);
        Assert.Equal(1, LevelCounter.nbVideosWatched);

        Advertisement.SetVideoReadyForTest(ShowResult.Skipped);
        store.ShowRewardedAd();
        Assert.Equal("The video was skipped, please watch to completion.", LastNotice());
        Advertisement.SetVideoReadyForTest(ShowResult.Failed);
        store.ShowRewardedAd();
        Assert.StartsWith("Displaying the video failed.", LastNotice());
        Assert.Equal(15, LevelCounter.dominos);

        // At 6 videos watched, a finished video pays nothing.
        LevelCounter.nbVideosWatched = 6;
        Advertisement.SetVideoReadyForTest(ShowResult.Finished);
        store.ShowRewardedAd();
        Assert.StartsWith("You already watched the maximum of", LastNotice());
        Assert.Equal(15, LevelCounter.dominos);

        // A save two days old: the count has started over, and the next video starts a new day.
        long twoDaysAgo = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 2 * 24 * 3600;
        // With a counter two days old the count starts over. The video pays 15 more for 30 in all,
        // the count becomes 1, and the counter is set to about now, within 2 s.
        LevelCounter.SetDailyRewardCounter(twoDaysAgo);
        store.ShowRewardedAd();
        Assert.Equal(30, LevelCounter.dominos);
        Assert.Equal(1, LevelCounter.nbVideosWatched);
        Assert.InRange(LevelCounter.dailyRewardCounter, twoDaysAgo + 2 * 24 * 3600 - 2, twoDaysAgo + 2 * 24 * 3600 + 2);
    }

    /// <summary>
    /// Builds a level with two vignettes on the camera, the second disabled with a chromatic
    /// aberration of 60. It adds a plasma filter, a pause button, a time counter and an inventory
    /// whose item prefab shows its count in its first child.
    /// </summary>
    static void InventoryLevel()
    {
        Levels.Start(() =>
        {
            GameObject camera = GameObject.FindWithTag("MainCamera");
            camera.AddComponent<Vignetting>();
            Vignetting strong = camera.AddComponent<Vignetting>();
            strong.chromaticAberration = 60f;
            strong.enabled = false;
            camera.AddComponent<CameraFilterPack_Vision_Plasma>();
            GameObject ui = Scenes.Obj("UICanvas", null, typeof(Canvas));
            Scenes.Obj("PauseButton", ui.transform, typeof(Button), typeof(PauseGame));
            Scenes.Obj("Time", ui.transform, typeof(Text), typeof(TimeCounter));
            GameObject item = Scenes.Obj("InventoryItem", null, typeof(Image));
            Scenes.Label("Count", item.transform);
            item.AddComponent<Button>();
            item.AddComponent<InventoryItemUpdater>();
            Scenes.Obj("Inventory", ui.transform).AddComponent<Inventory>().itemPrefab = Engine.MakePrefab(item);
        });
    }

    /// <summary>
    /// Reads the count label of the inventory item at the given index.
    /// </summary>
    static Text Count(int index) { return Host.Buttons("InventoryItem(Clone)").ElementAt(index).transform.GetChild(0).GetComponent<Text>(); }

    [Fact]
    public void TimeBonusGivesThirtySecondsBackAndCostsTheGoldTrophy()
    {
        Host.Fresh();
        InventoryLevel();
        // These are the starting counts: items 1 and 2, time and slow motion, hold 2 each.
        Assert.Equal(new[] { "0", "2", "2", "0" }, Enumerable.Range(0, 4).Select(i => Count(i).text));
        // After 40 s, a time bonus adds 30 s to timeLeft and takes 30 off the current time, 40 −
        // 30 = 10. It also records a −30 000 penalty and marks a bad bonus as used.
        Engine.Run(40f);
        float timeLeft = GameController.inst.timeLeft;
        Host.Buttons("InventoryItem(Clone)").ElementAt(1).Press();
        Host.Press("OK");
        Assert.Equal(timeLeft + 30f, GameController.inst.timeLeft, 1);
        Assert.Equal(10f, LevelCounter.currentTime, 0);
        Assert.Equal(-30000, GameController.inst.bonusPenalties);
        Assert.True(GameController.inst.badBonusUsed);
        Assert.Equal("1", Count(1).text);

        Host.Buttons("InventoryItem(Clone)").ElementAt(1).Press();
        Host.Press("OK");
        // A second bonus, from about 80 s left, stops at 90 instead of reaching 110.
        Assert.Equal(90f, GameController.inst.timeLeft);
        Assert.Equal(0, LevelCounter.bonusTime);
        // With no time bonus left, the press offers the store and pauses the game.
        Host.Buttons("InventoryItem(Clone)").ElementAt(1).Press();
        Assert.Equal("You do not own this bonus.\nWould you like to visit the store?", LastNotice());
        Assert.Equal(0f, Time.timeScale);
        Host.NoErrors();
    }

    [Fact]
    public void SlowMotionRunsAtHalfSpeedForThirtySeconds()
    {
        Host.Fresh();
        InventoryLevel();
        Vignetting[] vignettes = Camera.main.GetComponents<Vignetting>();
        CameraFilterPack_Vision_Plasma plasma = Camera.main.GetComponent<CameraFilterPack_Vision_Plasma>();
        Host.Buttons("InventoryItem(Clone)").ElementAt(2).Press();
        Host.Press("OK");
        Engine.Step();
        // Slow motion sets timeScale to 0.5, turns the plasma filter on and the first vignette
        // off.
        Assert.Equal(0.5f, Time.timeScale);
        Assert.True(plasma.enabled);
        Assert.False(vignettes[0].enabled);
        Assert.Equal(1, LevelCounter.bonusSlowmo);
        // Pressing slow motion again while it is active opens no notice.
        Host.Buttons("InventoryItem(Clone)").ElementAt(2).Press();
        Assert.Empty(Host.Notices());

        // At 29.5 s the game still runs at half speed. By 30.1 s it is back at full speed, with
        // the plasma off, the first vignette on again and the second vignette still off.
        Engine.Run(29.5f);
        Assert.Equal(0.5f, Time.timeScale);
        Engine.Run(0.6f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(plasma.enabled);
        Assert.True(vignettes[0].enabled);
        Assert.False(vignettes[1].enabled);
        Host.NoErrors();
    }
}
