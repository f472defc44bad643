using UnityEngine;

/// <summary>
/// Display states of a trove tier button.
/// </summary>
public enum TroveButtonState
{
    Locked, // Greyed out
    Available,
    Active,
    Unactive // Darker
}
