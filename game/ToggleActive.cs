using UnityEngine;

/* Used on the toggle screen buttons in the Intro/Main Menu. Also toggles for the automatic resolution setting. */
public class ToggleActive : MonoBehaviour {
	
	/// <summary>
	/// Flips the active state of the given object.
	/// </summary>
	public void Toggle (GameObject toToggle) {
		/* Deactivates the toToggle gameobject if active. Does nothing if inactive. */
		if(toToggle.activeSelf) toToggle.SetActive(false);
		
		/* Activates toToggle when inactive. Does nothing if active. */
		else toToggle.SetActive(true);
	}

	/* Sets the resolution to the highest available fo the device. */
	public void SetHighres () {
		MenuController.inst.SetResolution(LevelCounter.nativeScreenWidth, LevelCounter.nativeScreenHeight);
	}

	/* Sets the resolution to a mid-tier value. */
	public void SetMidres () {
		MenuController.inst.SetResolution(960, 540);
	}

	/* Sets the resolution to the lowest allowed value. */
	public void SetLowres () {
		MenuController.inst.SetResolution(640, 360);
	}
}
