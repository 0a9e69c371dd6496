/*
 * Gives every direct child of this object a domino data component matching dominoType, then copies
 * that type and the drag value into it.
 */
using UnityEngine;

public class SetupDomino : MonoBehaviour {

    public DominoType dominoType;

    public GameObject Pushable_ParticleEffect;

    public float drag = 0.01f;


    void Awake() {
        for (int i = 0, childCount = transform.childCount; i < childCount; i++) {
            DominoData dData;
            switch (dominoType) {
                case DominoType.Floater:
                    dData = transform.GetChild(i).gameObject.AddComponent<DominoData_GravityField>();
                    break;
                case DominoType.Crater:
                    dData = transform.GetChild(i).gameObject.AddComponent<DominoData_Crater>();
                    break;
                case DominoType.Pushable:
                    dData = transform.GetChild(i).gameObject.AddComponent<DominoData_Pushable>();
                    ((DominoData_Pushable)dData).particleEffect = Pushable_ParticleEffect;
                    break;
                // Any other type gets the base DominoData.
                default:
                    dData = transform.GetChild(i).gameObject.AddComponent<DominoData>();
                    break;
            }
            // These values are set after AddComponent, so they are not present yet when the added
            // component's own Awake runs.
            dData.dominoType = dominoType;
            dData.drag = drag;
        }
    }

}
