/*
 * Serializable pairing of a purchase product ID with an item name.
 */
using UnityEngine;

[System.Serializable]
public struct PremiumItem
{
    public string productID;
    public string itemName;
}
