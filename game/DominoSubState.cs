/// <summary>
/// Finer states of a domino; three of the four values refine Floating.
/// </summary>
[System.Serializable]
public enum DominoSubState {
    None, Floating_BasePosition, Floating_ReadyToShoot, Floating_Free
}
