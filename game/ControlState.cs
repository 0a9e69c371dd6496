/*
 * Enumerates touch-control states; marked serializable so Unity can store a chosen value.
 */
using UnityEngine;

[System.Serializable]
public enum ControlState {
    WaitingForFirstTouch, WaitingForSecondTouch, MovingCharacter,
    WaitingForMovement, ZoomingCamera, RotatingCamera, WaitingForNoFingers
}
