/*
 * Trigger sets the main camera's CameraFollow enabled state to activateOnTopple.
 */
using UnityEngine;

public class ActivateFollowCam : MonoBehaviour
{
	public bool activateOnTopple = true;
	
	public void Trigger()
	{
		Camera.main.GetComponent<CameraFollow>().enabled = this.activateOnTopple;
	}
}
