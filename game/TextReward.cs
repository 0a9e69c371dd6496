/*
 * Shows the domino reward still available for one trophy tier in the current level, recalculated
 * each time SaveLoad reports a finished load. The tier's value comes from GameController and is
 * reduced by the dominos already won in that level. For the gold tier, it also shows the
 * per-second bonus threshold.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextReward : MonoBehaviour
{
    public TrophyType trophyType;

    private Text text;

    void Awake()
    {
        text = GetComponent<Text>();
        // Awake and OnEnable both subscribe, and each removes the handler first, so it stays
        // registered only once.
        SaveLoad.OnLoadCompleted -= UpdateText;
        SaveLoad.OnLoadCompleted += UpdateText;
    }

    void Start()
    {
    }

    void OnEnable()
    {
        SaveLoad.OnLoadCompleted -= UpdateText;
        SaveLoad.OnLoadCompleted += UpdateText;
    }

    void OnDisable()
    {
        SaveLoad.OnLoadCompleted -= UpdateText;
    }

    void UpdateText()
    {
        LevelData tempData = LevelCounter.levelsData[Application.loadedLevel - 1];

        text.text = "Reward: <b><color=yellow>";


        int tempDominos = 0;

        switch (trophyType)
        {
            case TrophyType.Bronze:
                tempDominos = PersistentSingleton<GameController>.inst.valueBronze;
                break;
            case TrophyType.Silver:
                tempDominos = PersistentSingleton<GameController>.inst.valueSilver;
                break;
            case TrophyType.Gold:
                tempDominos = PersistentSingleton<GameController>.inst.valueGold;
                break;
        }

        int tempWin = tempData.dominosWon;
        // Only the part not yet won is offered: a tier worth 50 with 30 already won shows 20, and
        // a result below zero shows as 0.
        int reward = tempDominos - tempWin;


        if (reward < 0)
        {
            reward = 0;
        }

        text.text += reward + " dominos</color></b>";

        float tempTime = PersistentSingleton<GameController>.inst.goldTime;

        // A player who already holds gold with a faster time gets that time as the threshold,
        // replacing GameController.goldTime.
        if ((tempData.bestGoldTime < tempTime) && (tempData.trophy == TrophyType.Gold))
        {
            tempTime = tempData.bestGoldTime;
        }

        if (trophyType == TrophyType.Gold)
        {
            // The threshold is cast to int, so fractional seconds are dropped before formatting.
            text.text += "\n<b><color=yellow>+ 5 dominos per second below " + TimeUtil.SecondsToMinutesAndSeconds((int)tempTime, true) + "</color></b>";
        }
    }
}
