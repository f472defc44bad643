using UnityEngine;

/// <summary>
/// Which sides the player pressed this frame.
/// </summary>
public struct InputInfo
{
    // Input functions
    // Was the player attempting to move Left or Right?
    public bool left;
    public bool right;
}
