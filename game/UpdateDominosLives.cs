/*
 * Shows LevelCounter's domino and lives counts on two lines of the Text on the same object,
 * refreshing whenever either change event fires while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateDominosLives : MonoBehaviour 
{
    Text text;

    void Awake () 
    {
        text = GetComponent<Text>();
    }

    void OnEnable()
    {
        // Refresh now, because changes made while the object was disabled reached no handler here.
        UpdateText();

        LevelCounter.OnDominoChange += UpdateText;
        LevelCounter.OnLivesChange += UpdateText;
    }

    void OnDisable()
    {
        LevelCounter.OnDominoChange -= UpdateText;
        LevelCounter.OnLivesChange -= UpdateText;
    }

    void UpdateText()
    {
        text.text = "Dominos: " + LevelCounter.dominos;
        text.text += "\n";
        text.text += "Lives: " + LevelCounter.lives;
    }
}
