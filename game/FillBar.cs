using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Set the image to slowly change its percentage as the level current time increases
/// Exposes relevant parameters to the designer.
/// </summary>
public class FillBar : MonoBehaviour {

    public TrophyType trophyType; //only use this fillbar if you have the correct trophyType

    private float fillPercentage;
    private float goldRaw, silverRaw, bronzeRaw;

    void Start() {
        // The bars split the level time in sequence: gold first, silver next, bronze last.
        goldRaw = LevelCounter.goldTime;
        // With gold 10, silver 25, level 40, the lengths are 10, 15 and 15.
        silverRaw = LevelCounter.silverTime - LevelCounter.goldTime;
        bronzeRaw = LevelCounter.levelTime - LevelCounter.silverTime;
    }

    void Update() {

        switch (trophyType) {
            case TrophyType.Gold:
                // Each bar empties only over its own span and sits at 0 or 1 outside it; at time
                // 17 gold is 0, silver is about 0.53, bronze is 1.
                fillPercentage = 1 - LevelCounter.currentTime / goldRaw; //calculate fillpercentage based on position on bar
                fillPercentage = Mathf.Clamp01(fillPercentage); //force fillpercentage between 0 and 1
                GetComponent<Image>().fillAmount = fillPercentage;
                break;
            case TrophyType.Silver:
                // Equal silver and gold times make this span zero, and the division is no longer
                // finite.
                fillPercentage = 1 - (LevelCounter.currentTime - goldRaw) / silverRaw;
                fillPercentage = Mathf.Clamp01(fillPercentage); //force fillpercentage between 0 and 1
                GetComponent<Image>().fillAmount = fillPercentage;
                break;
            case TrophyType.Bronze:
                fillPercentage = 1 - (LevelCounter.currentTime - goldRaw - silverRaw) / bronzeRaw;
                fillPercentage = Mathf.Clamp01(fillPercentage); //force fillpercentage between 0 and 1
                GetComponent<Image>().fillAmount = fillPercentage;
                break;
        }
        
    }
}
