using UnityEngine;

/// <summary>
/// A script for destroying a domino on collision. 
/// Note this does NOT disable the domino 'countability', ergo you can destroy your own dominoes.
/// </summary>
public class KillDominoOnCollision : MonoBehaviour {

    public bool colliderIsTrigger;
    public float delayKillBy;
    public bool causeGameOverOnCollision = true;

    void OnCollisionEnter(Collision collision) {
        // Set this to match the collider so the same piece isn't handled twice.
        if (colliderIsTrigger) return; //if the attached collider is a trigger, then don't do collisions

        DominoData dData = collision.gameObject.GetComponent<DominoData>();
        DominoData_Floatable dData_Floatable = dData as DominoData_Floatable;
        if (dData == null) { //for edge-cases where dData is null, ignore
            return;
        }

        // Floating is cleared before destroying so the piece leaves no gravity state behind.
        if (dData.dominoState == DominoState.Floating && dData_Floatable != null) {
            dData_Floatable.RemoveFloating();
        }

        dData.DestroyDomino();

        // Losing the action domino ends the game; other pieces are only destroyed.
        if (causeGameOverOnCollision && PersistentSingleton<GameController>.inst.actionDomino == collision.gameObject) { //if the domino that got hit is the player's 'action domino'...
            PersistentSingleton<GameController>.inst.GameOver(true, false, true);
        }
    }


    void OnTriggerEnter(Collider other) {
        DominoData dData = other.gameObject.GetComponent<DominoData>();
        DominoData_Floatable dData_Floatable = dData as DominoData_Floatable;
        if (dData == null) { //for edge-cases where dData is null, ignore
            return;
        }

        // Same rules as OnCollisionEnter, for trigger colliders.
        if (dData.dominoState == DominoState.Floating && dData_Floatable != null) {
            dData_Floatable.RemoveFloating();
        }

        dData.DestroyDomino();

        if (causeGameOverOnCollision && PersistentSingleton<GameController>.inst.actionDomino == other.gameObject) { //if the domino that got hit is the player's 'action domino'...
            PersistentSingleton<GameController>.inst.GameOver(true, false, true);
        }
    }
}
