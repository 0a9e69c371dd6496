/*
 * When an object with DominoData enters, removes it from standingStones and shows the canvas.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
	public GameObject canvas;
	
	void OnTriggerEnter(Collider other)
    {
        DominoData domino = other.GetComponent<DominoData>();
		if (domino != null) 
		{
			PersistentSingleton<GameController>.inst.standingStones.Remove(other.gameObject);
			canvas.SetActive(true);
		}
	}
}
