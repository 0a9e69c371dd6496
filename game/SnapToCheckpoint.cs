/*
 * Moves the camera over GameController.currentCheckpoint, keeping its height and adding a z offset
 * derived from its pitch. With no checkpoint yet (a zero vector) it waits for
 * LevelCounter.OnNewCheckpoint and jumps once.
 */
using UnityEngine;

public class SnapToCheckpoint : MonoBehaviour
{
	private Vector3 goalPosition;
	private float zOffset;

	private void Start()
	{
		if (PersistentSingleton<GameController>.inst.currentCheckpoint.sqrMagnitude == 0.0f)
		{
			// Removing before adding keeps the handler from being subscribed twice.
			LevelCounter.OnNewCheckpoint -= this.JumpToCheckpoint;
			LevelCounter.OnNewCheckpoint += this.JumpToCheckpoint;
		}
		else
		{
			this.JumpToCheckpoint();
		}
	}

	private void OnDisable()
	{
		LevelCounter.OnNewCheckpoint -= this.JumpToCheckpoint;
	}

	private void JumpToCheckpoint()
	{
		this.zOffset = this.transform.position.y/Mathf.Tan(this.transform.rotation.eulerAngles.x*Mathf.Deg2Rad);
		this.goalPosition = PersistentSingleton<GameController>.inst.currentCheckpoint;
		this.goalPosition.y = this.transform.position.y;
		this.goalPosition.z += this.zOffset;
		this.transform.position = this.goalPosition;
		// Unsubscribes, so only the first checkpoint after Start moves the camera.
		LevelCounter.OnNewCheckpoint -= this.JumpToCheckpoint;
	}
}
