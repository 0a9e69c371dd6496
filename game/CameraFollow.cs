/*
 * Steers the camera toward a target: the actionDomino while it is active and gameOverTime is not
 * negative, else littleDragon unless gameOverTime is exactly 100, else nothing happens this frame.
 * When the actionDomino is reachList[i] and replaceList[i] is still Standing, replaceList[i]
 * becomes the target. The target keeps the camera's height, is shifted by zOffset and clamped to
 * the bounds of the CameraDrag on the same object. Following starts once the target is more than 4
 * units from where it last stopped, and ends on a mouse press or within 1 unit.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraFollow : MonoBehaviour
{
	public float lookAhead = 0.75f; // How far ahead the camera should look ahead.
	public float steerSpeed = 20.0f;
	public List<GameObject> reachList;
	public List<GameObject> replaceList;
	[HideInInspector] public bool doFollow;

	private CameraDrag cameraDrag;
	private Vector3 myVelocity = Vector3.zero;
	private Vector3 goalPosition;
	private Vector3 oldGoalPosition;
	private float zOffset;

	public float maxSpeed = 100.0f;

	private void Awake()
	{
		this.cameraDrag = this.gameObject.GetComponent<CameraDrag>();
	}

	private void Start()
	{
		this.oldGoalPosition = this.transform.position;
		// Derives how far back along z the camera sits to centre the target; eulerAngles are in
		// degrees, converted to the radians Mathf.Tan expects.
		this.zOffset = this.transform.position.y/Mathf.Tan(this.transform.rotation.eulerAngles.x*Mathf.Deg2Rad);
	}

	private void Update()
	{
        if ((PersistentSingleton<GameController>.inst.actionDomino != null) &&
            PersistentSingleton<GameController>.inst.actionDomino.activeSelf &&
            (LevelCounter.gameOverTime >= 0.0f))
        {
			this.goalPosition = PersistentSingleton<GameController>.inst.actionDomino.transform.position;
		}
        else if ((PersistentSingleton<GameController>.inst.littleDragon != null) &&
                 PersistentSingleton<GameController>.inst.littleDragon.gameObject.activeSelf &&
                 (LevelCounter.gameOverTime != 100.0f))
        {
			this.goalPosition = PersistentSingleton<GameController>.inst.littleDragon.gameObject.transform.position;
		}
		else
		{
			return;
		}
		for (int i = 0; i < this.reachList.Count; i++)
		{
			// replaceList is indexed alongside reachList, so it must be at least as long.
			if ((PersistentSingleton<GameController>.inst.actionDomino == this.reachList[i]) && (this.replaceList[i].GetComponent<DominoData>().dominoState == DominoState.Standing))
			{
				this.goalPosition = this.replaceList[i].transform.position;
				break;
			}
		}
		this.goalPosition.y = this.transform.position.y;
		this.goalPosition.z += this.zOffset;
		// finde Vektor, der nicht aus den Kamera-Grenzen herausfuehrt
		Vector3 pos = this.goalPosition;
		// Reads four entries, so the CameraDrag bounds must be set.
		pos.x = Mathf.Clamp(pos.x, cameraDrag.cameraBounds[0], this.cameraDrag.cameraBounds[1]);//XMin, XMax);
		pos.z = Mathf.Clamp(pos.z, cameraDrag.cameraBounds[2], this.cameraDrag.cameraBounds[3]);//ZMin, ZMax);
		this.goalPosition = pos;
		// -------------------------------------------
		if (this.doFollow)
		{
			if (Input.GetMouseButtonDown(0))
			{
				// A click hands control back to dragging; storing the goal means following resumes
				// only after the target moves another 4 units.
				this.doFollow = false;
				this.oldGoalPosition = this.goalPosition;
				return;
			}
			// Steering aims from the position predicted lookAhead seconds ahead rather than the
			// current one, so the velocity turns before the goal is reached.
			Vector3 target = this.transform.position+this.myVelocity*lookAhead;
			Vector3 diff = this.goalPosition-target;
			// Acceleration is a fixed steerSpeed units per second squared, whatever the distance.
			diff = diff.normalized*this.steerSpeed*Time.deltaTime;
			this.myVelocity += diff;
			if (this.myVelocity.magnitude > this.maxSpeed)
			{
				this.myVelocity = this.myVelocity.normalized*this.maxSpeed;
			}
			this.transform.position = this.transform.position+this.myVelocity*Time.deltaTime;
			// A squared distance under 1 means within 1 unit.
			if ((this.transform.position-this.goalPosition).sqrMagnitude < 1.0f)
			{		
				this.doFollow = false;
				this.oldGoalPosition = this.goalPosition;
			}
		}
		else
		{
			// 4*4 compares squared distances, so the threshold is 4 units.
			if ((this.oldGoalPosition-this.goalPosition).sqrMagnitude > 4.0f*4.0f)
			{
				this.doFollow = true;
			}
		}
	}
}
