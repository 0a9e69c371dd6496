/*
 * Pans this object by dragging on the ground: a press raycasts against the Ground_Box collider to
 * store dragOrigin, and while the button is held the object moves by the gap between origin and
 * current hit point. x and z are then clamped to cameraBounds each frame.
 */
using UnityEngine;

public class CameraDrag : MonoBehaviour
{
	public float[] cameraBounds;

	private Ray ray;
	private RaycastHit rayHit;
	private GameObject groundPlane;
	private Vector3 dragOrigin;
	private Vector3 dragFinish;
	private int currentLevel;

	private void Awake()
	{
		this.groundPlane = GameObject.Find("Ground_Box");
	}
	
	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			// Stores the scene index at press time; holding continues to drag only while it is
			// unchanged.
			currentLevel = Application.loadedLevel-1;
			this.ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (this.groundPlane.GetComponent<Collider>().Raycast(this.ray, out this.rayHit, 1000.0f))
			{
				this.dragOrigin = this.rayHit.point;
				this.dragFinish = this.rayHit.point;
			}
		}
		if (Input.GetMouseButton(0) && Application.loadedLevel-1 == currentLevel)
		{
			this.ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (this.groundPlane.GetComponent<Collider>().Raycast(this.ray, out this.rayHit, 1000.0f))
			{
				this.dragFinish = this.rayHit.point;
			}
			// dragOrigin stays fixed, so speed scales with the offset: a 2-unit gap moves 10 units
			// per second.
			Vector3 diffVec = this.dragOrigin-this.dragFinish;
			Vector3 goalPosition = this.transform.position+diffVec*Time.deltaTime*5.0f;
			this.transform.position = goalPosition;
		}
		// halte Kamera innerhalb des Levels
		if (this.cameraBounds.Length == 4)
		{
			Vector3 pos = transform.position;
			pos.x = Mathf.Clamp(pos.x, this.cameraBounds[0], this.cameraBounds[1]);//XMin, XMax);
			pos.z = Mathf.Clamp(pos.z, this.cameraBounds[2], this.cameraBounds[3]);//ZMin, ZMax);
			transform.position = pos;
		}
		else
		{
			Debug.LogError("Achtung! Das Array cameraBounds muss aus exakt 4 Eintraegen bestehen: minX, maxX, minZ, maxZ");
		}
	}
}
