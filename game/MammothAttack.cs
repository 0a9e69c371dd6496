using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MammothAttack : MonoBehaviour {

    public GameObject attackBoxesParent; //the parent gameobject for all the attack boxes

    private AudioSource audioSource;

    private List<GameObject> attackBoxes; //list of all the attack boxes

    private Animation anim;

	// Use this for initialization
	void Awake () {
        audioSource = GetComponent<AudioSource>();
        attackBoxes = new List<GameObject>();
        for (int i = 0; i < attackBoxesParent.transform.childCount; i++) { //populate the attack boxes
            attackBoxes.Add(attackBoxesParent.transform.GetChild(i).gameObject);
        }
        anim = GetComponent<Animation>();
    }

    void OnTriggerEnter(Collider other) {
        // While the roar plays no new attack starts, even when sound is off and nothing actually
        // plays.
        if (attackBoxes.Contains(other.gameObject) && !audioSource.isPlaying) { //if collision with an attack box and audio isn't already playing
            if (LevelCounter.useSound) {
                audioSource.Play();
            }
            anim.CrossFade("Run Attack", 0.25f);
            StartCoroutine(StopAttack());
        }
    }

    IEnumerator StopAttack() {
        // Goes back to walking after 0.25 s, so the attack clip only shows as a short blend.
        yield return new WaitForSeconds(0.25f);
        anim.CrossFade("Walk", 0.25f);
    }
}
