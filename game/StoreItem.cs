using UnityEngine;

/// <summary>
/// One entry of the store list. itemCost is in dominos, or in cents for Dominos items.
/// </summary>
[System.Serializable]
public class StoreItem {
    public StoreItemType itemType;
    public int itemCost;
    public int itemAmount;
    public Sprite itemSprite;
    public string itemDescription;
}
