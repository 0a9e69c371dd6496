/// <summary>
/// The kinds of goods a StoreItem can sell.
/// </summary>
[System.Serializable]
public enum StoreItemType {
    Lives, WorldKey, Bonus_Time, Bonus_Slowmo, Dragon, Dominos, Video
}
