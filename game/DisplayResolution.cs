/*
 * Keeps the Text on the same object empty by clearing it at start and then every second in a
 * looping coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DisplayResolution : MonoBehaviour 
{
    Text text;

    void Awake () 
    {
        text = GetComponent<Text>();
    }
    
    void Start () 
    {
        StartCoroutine(UpdateText());
        // This runs after the coroutine reaches its first wait.
        text.text = string.Empty;
    }

    IEnumerator UpdateText()
    {
        while (true) 
        {
            yield return new WaitForSeconds(1f);
            text.text = string.Empty;
        }
    }
}
