/*
 * Every 0.1 seconds compares this object's distance to the main camera position plus offsetVector
 * with activationDistance. Beyond it, all grandchildren are deactivated and the
 * ParticleSystemRenderer of each child is disabled; within it, they are turned back on. Awake
 * collects these objects once, so children added later are not affected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DeactivateByDistance : MonoBehaviour
{
	public Vector3 offsetVector = new Vector3(0.0f, -15.4f, 7.3f);
	public float activationDistance = 10.5f;
	
	private List<ParticleSystemRenderer> parentRenderers;
	private List<GameObject> children;
	private bool isActive = true;
	
	private void Awake()
	{
		this.children = new List<GameObject>();
		this.parentRenderers = new List<ParticleSystemRenderer>();
		for (int i = 0; i < this.gameObject.transform.childCount; i++)
		{
			for (int j = 0; j < this.gameObject.transform.GetChild(i).childCount; j++)
			{
				this.children.Add(this.gameObject.transform.GetChild(i).GetChild(j).gameObject);
			}
			this.parentRenderers.Add(this.gameObject.transform.GetChild(i).GetComponent<ParticleSystemRenderer>());
		}
	}

	private void Start()
	{
		this.StartCoroutine(this.CheckDistance());
	}
	
	private void DeactivateChildren()
	{
		ActivateChildren(false);
	}
	
	private void ActivateChildren(bool doActivate = true)
	{
		this.isActive = doActivate;
		for (int i = 0; i < this.children.Count; i++)
		{
			this.children[i].SetActive(doActivate);
		}
		for (int i = 0; i < this.parentRenderers.Count; i++)
		{
			this.parentRenderers[i].enabled = doActivate;
		}
	}
	
	private IEnumerator CheckDistance()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.1f);
			// Comparing squared lengths with the squared distance avoids a square root.
			Vector3 targetVector = this.transform.position-(Camera.main.transform.position+this.offsetVector);
			if (targetVector.sqrMagnitude > this.activationDistance*this.activationDistance)
			{
				// isActive makes the switch happen only when the state changes, not on every
				// check.
				if (this.isActive)
				{
					this.DeactivateChildren();
				}
			}
			else
			{
				if (!this.isActive)
				{
					this.ActivateChildren();
				}
			}
		}
	}
}
