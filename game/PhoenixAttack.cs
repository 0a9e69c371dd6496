using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PhoenixAttack : MonoBehaviour {
    public GameObject attackBoxesParent; //the parent gameobject for all the attack boxes

    private List<GameObject> attackBoxes; //list of all the attack boxes

    private Animation anim; //animation component

    private bool allowToppling; //prevent toppling on every frame, instead, topple every 1 seconds
    private bool audioPlaying;

    private AudioSource audioSource;

    // Use this for initialization
    void Awake() {
        audioSource = GetComponent<AudioSource>();
        // Starts muted; Update raises it only while the game runs at normal speed.
        audioSource.volume = 0;
        allowToppling = true;
        attackBoxes = new List<GameObject>();
        for (int i = 0; i < attackBoxesParent.transform.childCount; i++) { //populate the attack boxes
            attackBoxes.Add(attackBoxesParent.transform.GetChild(i).gameObject);
        }
        anim = GetComponent<Animation>();
    }

    void Update() {
        // Any timeScale below 1 mutes the sound, for example while slowed or paused. Nothing here
        // mutes it again when sound is turned off while playing.
        if (!audioPlaying && LevelCounter.useSound && Time.timeScale == 1) {
            audioSource.volume = 1;
            audioPlaying = true;
        } else if (audioPlaying && LevelCounter.useSound && Time.timeScale < 1) {
            audioSource.volume = 0;
            audioPlaying = false;
        }
    }

    void OnCollisionEnter(Collision collision) {
        DominoData dData = collision.gameObject.GetComponent<DominoData>();
        DominoData_Floatable dData_Floatable = dData as DominoData_Floatable;
        if (dData == null) { //for edge-cases where dData is null, ignore
            return;
        }

        // Hitting any floating piece, not only the action domino, destroys it and ends the game.
        if (dData.dominoState == DominoState.Floating && dData_Floatable != null) { //kill the domino on collision if it's floating
            dData_Floatable.RemoveFloating();
            dData.DestroyDomino();
            PersistentSingleton<GameController>.inst.GameOver(true, false, true);
        }
    }

    void OnTriggerEnter(Collider other) {
        if (attackBoxes.Contains(other.gameObject)) { //if collision with an attack box, attack!
            anim.CrossFade("flyClawsAttack", 0.25f);
            StartCoroutine(StopAttack());
        } else {  //collision with a domino... if it's standing, then topple it over if applicable
            DominoData dData = other.GetComponent<DominoData>();
            // Only standing pieces are pushed, and at most one per second for the whole phoenix.
            if (dData != null && dData.dominoState == DominoState.Standing && allowToppling) {
                // Pushes opposite to the phoenix's facing.
                other.GetComponent<Rigidbody>().AddForce(transform.forward.normalized * -220);
                StartCoroutine(DelayToppling());
            }
        }
    }

    IEnumerator DelayToppling() {
        allowToppling = false;
        yield return new WaitForSeconds(1);
        allowToppling = true;
    }

    IEnumerator StopAttack() {
        yield return new WaitForSeconds(0.75f);
        anim.CrossFade("fly", 0.25f);
    }

}
