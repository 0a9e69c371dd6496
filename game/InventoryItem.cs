/*
 * Serializable data pairs: an item type with an amount, and an item type with the sprite shown for
 * it.
 */
using UnityEngine;
using System;

[Serializable]
public class InventoryItem {
    public StoreItemType itemType;
    public int itemAmount;

    public InventoryItem(StoreItemType itemType, int itemAmount) {
        this.itemType = itemType;
        this.itemAmount = itemAmount;
    }
}

[Serializable]
public class ItemMapping {
    public StoreItemType itemType;
    public Sprite itemSprite;
}
