using UnityEngine;
using System.Collections.Generic;

public class DragonAttack : MonoBehaviour {

    /// <summary>
    /// Attack box i fires at fireball goal i, so both parents need their children in matching order
    /// and at least as many goals as boxes.
    /// </summary>
    public GameObject attackBoxesParent; //all the attackboxes must be children of this
    public GameObject fireballGoalsParent; //the goal positions for the fireballs are children of this
    public GameObject fireballEmitter; //the Empty gameobject that is the emitter of the fireballs
    public GameObject fireballPrefab; //the main fireball prefab
    public GameObject fireballHitPrefab; //the 'hit effect' when a fireball reaches its destination
    
    private List<GameObject> attackBoxes;
    private List<GameObject> fireballGoals;

    private AudioSource audioSource;

    void Awake() {
        audioSource = GetComponent<AudioSource>();
        attackBoxes = new List<GameObject>();
        fireballGoals = new List<GameObject>();

        for (int i = 0; i < attackBoxesParent.transform.childCount; i++) {
            attackBoxes.Add(attackBoxesParent.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < fireballGoalsParent.transform.childCount; i++) {
            fireballGoals.Add(fireballGoalsParent.transform.GetChild(i).gameObject);
        }
    }

    void OnTriggerEnter(Collider other) {
        if (attackBoxes.Contains(other.gameObject)) {
            // The index is the child order under attackBoxesParent, and it indexes fireballGoals
            // directly.
            ShootFireball(attackBoxes.IndexOf(other.gameObject)); //shoot a fireball towards the indexed position of fireballGoals
            if (LevelCounter.useSound) {
                audioSource.Play();
            }
        }
    }

    /// <summary>
    /// Instantiate a fireball and send it towards the specified indexed position
    /// </summary>
    private void ShootFireball(int index) {
        GameObject fireballInstance = (GameObject)Instantiate(fireballPrefab, fireballEmitter.transform.position, Quaternion.identity); //instantiate prefab
        fireballInstance.GetComponent<DragonFireball>().hitPrefab = fireballHitPrefab; //set hit prefab reference
        fireballInstance.GetComponent<DragonFireball>().goalPosition = fireballGoals[index].transform.position; //set hit position reference
        // Speed grows with distance so the flight takes about 0.2 s whatever the range: 10 units
        // away gives a speed of 50.
        fireballInstance.GetComponent<Rigidbody>().velocity = 5*(fireballGoals[index].transform.position - fireballInstance.transform.position); //set it off towards its destination
    }

}
