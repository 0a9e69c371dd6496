/*
 * Fills a level's stats label from LevelCounter.levelsData each time SaveLoad reports a finished
 * load, and shows trophy icons held as child objects. Awake caches the Text and the first three
 * children, in the order bronze, silver, gold, so the object needs at least three children. Start
 * hides every icon. The label refreshes only while the component is enabled, because that is when
 * it is subscribed to SaveLoad.OnLoadCompleted.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLevelData : MonoBehaviour
{
    private Text text;

    private GameObject bronzeIcon;
    private GameObject silverIcon;
    private GameObject goldIcon;

    void Awake()
    {
        text = GetComponent<Text>();
        bronzeIcon = gameObject.transform.GetChild(0).gameObject;
        silverIcon = gameObject.transform.GetChild(1).gameObject;
        goldIcon = gameObject.transform.GetChild(2).gameObject;
    }

    void Start()
    {
        bronzeIcon.SetActive(false);
        silverIcon.SetActive(false);
        goldIcon.SetActive(false);
    }

    void OnEnable()
    {
        SaveLoad.OnLoadCompleted += UpdateText;
    }

    void OnDisable()
    {
        SaveLoad.OnLoadCompleted -= UpdateText;
    }

    void UpdateText()
    {
        // Level data is indexed one below the scene index, so scene 3 reads entry 2.
        LevelData tempData = LevelCounter.levelsData[Application.loadedLevel - 1];

        text.text = "<b>Best Score: <color=cyan>";

        // A zero value counts as no record and is shown as "---"; the same rule holds for every
        // stat below.
        if (tempData.bestScore == 0)
        {
            text.text += "---";
        }
        else
        {
            // The space in the format is a literal separator, so 12345 is shown as 12 345.
            text.text += tempData.bestScore.ToString("# ##0");
        }

        text.text += "</color></b>\nBest Time: <color=cyan>";

        if (tempData.bestTime == 0)
        {
            text.text += "---";
        }
        else
        {
            text.text += TimeUtil.SecondsToMinutesAndSeconds(tempData.bestTime, true);
        }

        text.text += "</color>\nBest Gold Time: <color=cyan>";

        if (tempData.bestGoldTime == 0)
        {
            text.text += "---";
        }
        else
        {
            text.text += TimeUtil.SecondsToMinutesAndSeconds(tempData.bestGoldTime, true);
        }

        text.text += "</color>\nDominos Won: <color=cyan>";

        if (tempData.dominosWon == 0)
        {
            text.text += "---";
        }
        else
        {
            text.text += tempData.dominosWon;
        }

        text.text += "</color>\nTrophies Owned: ";

        // Trophies stack: Silver also shows the bronze icon, and Gold shows all three.
        if (tempData.trophy == TrophyType.Bronze)
        {
            bronzeIcon.SetActive(true);
        }

        if (tempData.trophy == TrophyType.Silver)
        {
            bronzeIcon.SetActive(true);
            silverIcon.SetActive(true);
        }

        if (tempData.trophy == TrophyType.Gold)
        {
            bronzeIcon.SetActive(true);
            silverIcon.SetActive(true);
            goldIcon.SetActive(true);
        }
    }
}
