/*
 * Plain value pair of an enemy name and its tier.
 */
using UnityEngine;

public struct EnemyInfo
{
    public string name;
    public int tier;
}
