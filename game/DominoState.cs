/// <summary>
/// A new domino stands; DominoData.FixedUpdate watches it topple.
/// </summary>
[System.Serializable]
public enum DominoState {
    Standing, Floating, Fallen
}
