/*
 * Names an item and the tier of it that must be unlocked.
 */
using UnityEngine;

[System.Serializable]
public class Prerequisite {

    public ItemData item;
    [Range(0, 2)]
    public int tier;

}
