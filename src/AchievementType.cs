/*
 * Categories an achievement can belong to: general, enemy or miscellaneous.
 */
using UnityEngine;

public enum AchievementType
{
    General,
    Enemy,
    Misc
};
