using UnityEngine;

public class MammothHit : MonoBehaviour {

	void OnTriggerEnter(Collider other) {
        DominoData dData = other.gameObject.GetComponent<DominoData>();
        DominoData_Floatable dData_Floatable = dData as DominoData_Floatable;
        if (dData == null) { //for edge-cases where dData is null, ignore
            return;
        }

        if (dData.dominoState == DominoState.Floating && dData_Floatable != null) { //knock the domino away on collision if it's floating
            // A fixed world-space push, the same whichever way the mammoth faces.
            dData_Floatable.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(2500, 800, -1000));
            // Only floating pieces react; standing and fallen ones pass through untouched.
            dData_Floatable.RemoveFloating();
        }
    }

}
