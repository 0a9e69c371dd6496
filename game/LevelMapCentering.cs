using UnityEngine;
using UnityEngine.UI;

public class LevelMapCentering: MonoBehaviour
{
    RectTransform rect;

    //Loads script on awake
    void Awake() 
    {
        rect = GetComponent<RectTransform>();
    }
    
    /// <summary>
    /// Start runs once per object, so later level changes leave the map where it is.
    /// </summary>
    void Start() 
    {
        CenterImage();
    }
    
    void CenterImage() 
    {
        /*
        if -> Level 1 to 8
        set map coordinates x -> 0, y -> 0 (meaning in center)
        else (level 9 and above)
            -> (x -1250, y 0)
        */
        if (LevelCounter.level <= 8) 
        {
            rect.anchoredPosition = new Vector3(0, 0, 0); 
        }
        else 
        {
            // Past level eight, the map sits 1250 units left of its anchor.
            rect.anchoredPosition = new Vector3(-1250, 0, 0);
        }
    }
}
