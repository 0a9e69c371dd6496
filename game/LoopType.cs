/*
 * Enumerates repetition modes for a loop; serializable so Unity can store the choice.
 */
using System;
using UnityEngine;

[System.Serializable]
public enum LoopType {
    Once, Cycled, PingPong, SeveralTimes
}
