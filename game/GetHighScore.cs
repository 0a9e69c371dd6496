using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// The score format puts in one space, so 12345 shows as "12 345".
/// </summary>
public class GetHighScore: MonoBehaviour
{   
    private Text text;

    //Loads script on awake
    void Awake() 
    {
        // Awake runs before OnEnable, so text is set before the first UpdateText call; a Text is
        // needed on this object.
        text = GetComponent<Text>();
    }
    
    //Initialization value on Start
    void Start() 
    {
        //Calls UpdateText function
        UpdateText();
    }
    
    //Whenever this object is enabled, UpdateText function will be called
    void OnEnable()  
    {
        //Call UpdateText function
        UpdateText();
    } 
    
    /*
    
    Function -> 
    Get the value of High Score
    Print it on Text using String Concatenation
    
    */
    void UpdateText() 
    {
        //Adds text "Total score: " to number highscore in level counter (# ##0)
        text.text = "Total score: " + LevelCounter.ReturnHighScore().ToString("# ##0");
    }
}
