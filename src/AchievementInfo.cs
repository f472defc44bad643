/*
 * Serializable achievement record pairing an item name and tier with a stat name and a goal count.
 */
using UnityEngine;

[System.Serializable]
public struct AchievementInfo
{
    public string itemName;
    [Range(-1, 2)]
    public int tier;
    public string stat;
    public int goal;
}
