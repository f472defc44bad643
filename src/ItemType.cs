/*
 * Item categories. None is -1, so the real types are numbered from zero.
 */
using UnityEngine;

public enum ItemType
{
    None = -1,
    Space,
    Enemy,
    Boss,
    Skin,
    Effect
};
