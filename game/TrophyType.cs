/// <summary>
/// A new level has no trophy; the others rise in value.
/// </summary>
[System.Serializable]
public enum TrophyType {
    None, Bronze, Silver, Gold
}
