using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An abstract class used for class with switching animations
/// </summary>
public abstract class Sequencer : MonoBehaviour {
    public List<float> durations = new List<float>(); //the duration that the current style will last for

    protected int currentDurationIndex;
    protected float currentTime;

    protected virtual void Awake() {
        currentDurationIndex = 0;
        currentTime = Time.time;
    }

    protected virtual void Update() {
        if (durations.Count == 0) return; //lifesaver

        // Each entry is how long the current style lasts before the next switch; the list wraps
        // back to 0 after the last one.
        if (Time.time - currentTime > durations[currentDurationIndex]) { //switching logic
            currentTime = Time.time;
            currentDurationIndex = currentDurationIndex == durations.Count - 1 ? 0 : currentDurationIndex + 1;
            SwitchAnimation();
        }
    }

    protected abstract void SwitchAnimation(); //switch logic etc in respective subclasses
}
