/*
 * Defeat methods; Outlast is the only value defined.
 */
using UnityEngine;

public enum DefeatMethod
{
    Outlast
};
