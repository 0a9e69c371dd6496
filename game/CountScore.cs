using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A script to force updates in the score text whenever the numStandingStones changes.. OR increases
/// </summary>
public class CountScore : MonoBehaviour {
    
    private int numStandingStones;

	void Start () {
        numStandingStones = PersistentSingleton<GameController>.inst.standingStones.Count;
        GetComponent<Text>().text = numStandingStones.ToString();
    }
	
	void Update () {
	    // Updates the text only when the count changes, in either direction, so it is not rebuilt
	    // every frame.
	    if (PersistentSingleton<GameController>.inst.standingStones.Count != numStandingStones) {
            numStandingStones = PersistentSingleton<GameController>.inst.standingStones.Count;
            GetComponent<Text>().text = numStandingStones.ToString();
        }
	}
}
