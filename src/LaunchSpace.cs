/*
 * A space that plays Launch if it has an Animator and throws the player launchDistance steps along
 * their last travel direction.
 */
using UnityEngine;

public class LaunchSpace : Space
{
    // Jump Distance
    public int launchDistance = 2;

    public override void SteppedOn(PlayerController _pc)
    {
        Animator anim = GetComponent<Animator>();

        if (anim != null)
        {
            anim.SetTrigger(AnimUtil.GetState("Launch"));
        }

        _pc.ForceLaunch(_pc.lastTravelDirection * launchDistance);
    }
}
