/*
 * Score display positions: Off is -1, Top is 0 and Bottom is 1.
 */
using UnityEngine;

public enum ScoreDisplay
{
    Off = -1,
    Top = 0,
    Bottom
};
