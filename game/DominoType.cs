/// <summary>
/// Kinds of domino that SetupDomino makes; the plain domino of its default branch comes first.
/// </summary>
[System.Serializable]
public enum DominoType {
    Standard, Pushable, Floater, Crater
}
