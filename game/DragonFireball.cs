using UnityEngine;

public class DragonFireball : MonoBehaviour {
    [HideInInspector]
    public GameObject hitPrefab; //the prefab to spawn when this fireball reaches its destination
    [HideInInspector]
    public Vector3 goalPosition; //the position to spawn the prefab at, and also to add force to

    void OnTriggerEnter(Collider other) {

        // Matched by exact object name; only hitting the ground spawns the hit effect and removes
        // the fireball a second later.
        if (other.gameObject.name == "Ground_Box") {
            //play the hit animation
            Destroy(this.gameObject, 1);
            Instantiate(hitPrefab, goalPosition, Quaternion.identity);
        }

        // Any piece touched in flight is pushed as well, not only at the goal.
        DominoData dData = other.gameObject.GetComponent<DominoData>();
        if (dData != null) {
            float forceMagnitude = 0;
            if (dData.dominoState == DominoState.Fallen) {
                // Already fallen pieces get a tenth of the backward push, so they are nudged, not
                // thrown.
                forceMagnitude = -150;
            } else {
                forceMagnitude = -1500;
            }
            Vector3 hitForce = other.gameObject.transform.forward.normalized * forceMagnitude;
            Vector3 directionForce = this.gameObject.GetComponent<Rigidbody>().velocity;
            // The sideways push follows the fireball's horizontal heading with a fixed size of
            // 2000; vertical speed is dropped.
            directionForce.y = 0;
            directionForce = directionForce.normalized * 2000;
            other.gameObject.GetComponent<Rigidbody>().AddForce(hitForce + directionForce);
        }
    }
}
