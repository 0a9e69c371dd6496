using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A class to enable the crystal elements to periodically shrink and grow on their own or occasionally teleport
/// </summary>
public class CrystalSequencer : Sequencer {

    public GameObject teleportPositionObject;
    public List<int> teleportIndices;

    private Vector3 teleportPosition;
    private Vector3 initialPosition;
    private Vector3 initialSize;

    private float initialRotation;

    private float sizePercentage;
    protected override void Awake() {
        base.Awake();
        sizePercentage = 1; //set scale percentage to 1
        // The teleport target is read once, so moving that object later has no effect.
        teleportPosition = teleportPositionObject.transform.position;
        initialPosition = transform.position;
        initialSize = transform.localScale;
        initialRotation = transform.rotation.eulerAngles.y;
    }

    /// <summary>
    /// Switch between grow and shrink cycles
    /// </summary>
    protected override void SwitchAnimation () {
        // Above 0.9 counts as full size: shrink to 0.01 over 0.2 s, otherwise grow back to 1.
        if (sizePercentage > 0.9f) { //if currently full size
            StartCoroutine(TimeUtil.ChangeFloatOverTime(1, 0.01f, 0.2f, (x) => sizePercentage = x));
        } else {
            StartCoroutine(TimeUtil.ChangeFloatOverTime(0.01f, 1, 0.2f, (x) => sizePercentage = x));
        }
        // The index has already been advanced by Sequencer, so these are indices of the new
        // duration.
        if (teleportIndices.Contains(currentDurationIndex)) {
            StartCoroutine(Teleport(0.2f));
        }
    }
    /// <summary>
    /// Teleport thecrystal after a slight time... This is because the growth animation has to finish before teleport, relative to how big the crystal is
    /// </summary>
    protected IEnumerator Teleport(float duration) {
        // Waits the same 0.2 s as the scale change, so the jump happens while the crystal is at
        // its smallest or just grown.
        yield return new WaitForSeconds(duration);

        // Toggles: within about 0.32 units of the target it goes back home, otherwise it goes to
        // the target.
        if ((transform.position - teleportPosition).sqrMagnitude < 0.1f) {
            transform.position = initialPosition;
        } else {
            transform.position = teleportPosition;
        }
    }

    protected override void Update() {
        base.Update();
        transform.localScale = initialSize * sizePercentage; //scale based on the sizePercentage
        // Spins as it shrinks: at sizePercentage 0.01 the crystal is turned about 297 degrees past
        // its starting yaw.
        Quaternion qtn = Quaternion.Euler(0, initialRotation + (1 - sizePercentage) * 300, 0);
        transform.rotation = qtn;
    }

}
