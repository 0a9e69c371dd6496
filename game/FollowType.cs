/*
 * Enumerates follow modes with 2D variants; serializable so Unity can store selections.
 */
using System;
using UnityEngine;

[System.Serializable]
public enum FollowType {
    Simple, Facing, SmoothFacing, SmoothDamping,
    Simple2D, Facing2D, SmoothFacing2D
}
