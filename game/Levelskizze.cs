using UnityEngine;
using System.Collections.Generic; //Needed for Lists collection types

public class Levelskizze : MonoBehaviour
{
    /// <summary>
    /// Hides only this object, so it can be shown again later; nothing is destroyed.
    /// </summary>
    public void DeactivateMe()
    {
        gameObject.SetActive(false);
    }
}
