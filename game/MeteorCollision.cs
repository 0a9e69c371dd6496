/*
 * Ends the level when a floating floatable domino touches this object: its floating is removed,
 * the meteor hint is set, and GameOver is called.
 */
using UnityEngine;

public class MeteorCollision : MonoBehaviour {

    void OnCollisionStay(Collision collisionInfo) {
        if (collisionInfo.gameObject.GetComponent<DominoData_Floatable>() != null) {
            DominoData_Floatable dData_Floatable = collisionInfo.gameObject.GetComponent<DominoData_Floatable>();
            // Contact with non-floating dominoes is ignored.
            if (dData_Floatable.dominoState == DominoState.Floating) {
                dData_Floatable.RemoveFloating();
                PersistentSingleton<GameController>.inst.SetHint(HintType.Meteor);
                PersistentSingleton<GameController>.inst.GameOver(true, false, true);
            }
        }
    }

}
