/*
 * A space that moves the player one more step along their last travel direction.
 */
using UnityEngine;

public class SlipSpace : Space
{
    public override void SteppedOn(PlayerController _pc)
    {
        _pc.ForceMove(_pc.lastTravelDirection);
    }
}
