using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Kill the floaters on ALL gravity bomb elements when this gameobject falls over.
/// This is because a gravity bomb element may fall over from chain reactions before the gravity bomb itself.
/// In this case, those floaters need to be removed too.
/// </summary>
public class RemoveGravityFloaters : MonoBehaviour {

    /// <summary>
    /// Read every frame in Update, so a DominoData component must be on the same object by Start or
    /// the first Update throws.
    /// </summary>
    private DominoData dData;

    public bool affectGravityDominos = true; //this is set to false for the black hole

    private bool doCheck = true;

    void Start() {
        dData = GetComponent<DominoData>();
    }

    void Update() {
        if (!doCheck) return;
        if (dData.dominoState == DominoState.Fallen) { //IF THIS OBJECT FALLS OVER
            // Cleared before the loop so the sweep runs at most once, even if the state later
            // changes back and forth.
            doCheck = false; //only do this once
            for (int i = 0; i < PersistentSingleton<GameController>.inst.allStones.Count; i++) { //FIND OUT ALL THE OTHER FLOATERS!
                // The flag picks which kind gets released: gravity-field floaters tied to this
                // object, or every floating crater piece whatever caused it.
                if (affectGravityDominos) { //check every other domino that is a gravity domino
                    DominoData_GravityField gravityDominoData = PersistentSingleton<GameController>.inst.allStones[i].GetComponent<DominoData_GravityField>();
                    if (gravityDominoData != null) { 
                        //REMOVE THE FLOATING STATUS ON EVERY DOMINO THAT WAS FLOATING
                        if (gravityDominoData.dominoState == DominoState.Floating
                            && gravityDominoData.collisionDirection == gameObject) {
                            gravityDominoData.RemoveFloating();
                        }
                    }
                } else {
                    DominoData_Crater craterDominoData = PersistentSingleton<GameController>.inst.allStones[i].GetComponent<DominoData_Crater>();
                    if (craterDominoData != null) { 
                        //REMOVE THE FLOATING STATUS ON EVERY DOMINO THAT WAS FLOATING
                        if (craterDominoData.dominoState == DominoState.Floating) {
                            craterDominoData.RemoveFloating();
                        }
                    }
                }
                
            }
        }
    }

}
