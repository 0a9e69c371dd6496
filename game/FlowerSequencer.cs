using UnityEngine;

/// <summary>
/// A class to enable the flower element to periodically attack.
/// </summary>
public class FlowerSequencer : Sequencer {

    public GameObject shootDirection;
    [HideInInspector]
    public bool isAttacking;

    protected Animation anim;

    protected override void Awake() {
        base.Awake();
        anim = GetComponent<Animation>();
        isAttacking = false;
    }

    // Switch between idle and attack cycles
    protected override void SwitchAnimation() {
        // Toggles on whatever is playing now; any clip other than idle1 is treated as the attack
        // and crossfades back to idle.
        if (anim.IsPlaying("idle1")) {
            anim.CrossFade("attack", 0.25f);
            // isAttacking is set when the crossfade starts, not when the attack clip actually
            // plays.
            isAttacking = true;
        } else {
            anim.CrossFade("idle1", 0.25f);
            isAttacking = false;
        }
    }
}
