using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// A script to animate the pop-down effect of the main menu buttons.
/// </summary>
public class ButtonAnim : MonoBehaviour {

    /// <summary>
    /// Call this to scale the button to a specified percentage on both axes
    /// </summary>
	public void Scale(float percentage) {
        // Z is scaled too, so all three axes stay equal.
        GetComponent<RectTransform>().localScale = new Vector3(percentage, percentage, percentage);
    }
}
