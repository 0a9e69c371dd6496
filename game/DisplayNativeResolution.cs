/*
 * Once a second, a coroutine writes LevelCounter's native width and height as width "x" height
 * into the Text on the same object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DisplayNativeResolution : MonoBehaviour 
{
    Text text;

    void Awake () 
    {
        text = GetComponent<Text>();
    }
    
    void Start () 
    {
        StartCoroutine(UpdateText());
    }

    IEnumerator UpdateText()
    {
        while (true) 
        {
            // Waiting first leaves the text unchanged for the first second.
            yield return new WaitForSeconds(1f);
            text.text = LevelCounter.nativeScreenWidth + "x" + LevelCounter.nativeScreenHeight;
        }
    }
}
