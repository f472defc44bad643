using UnityEngine;

// Basic, Ordinary Space
public class NormalSpace : Space
{
    /// <summary>
    /// Has no effect when stepped on.
    /// </summary>
    public override void SteppedOn(PlayerController _pc) { }
}
