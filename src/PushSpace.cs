/*
 * A space that pushes the player one step in a set or random direction and turns the model to face
 * that way.
 */
using UnityEngine;

public class PushSpace : Space
{
    public Direction moveDirection;
    public bool randomizeDirection;
    Vector3 direction;

    public override void AdvancedSetup()
    {
        if (randomizeDirection)
        {
            // Integer Random.Range excludes the upper bound, so 0 to 3 covers all four Direction
            // values.
            moveDirection = (Direction)Random.Range(0, 4);
        }

        direction = Vector3.zero;

        switch (moveDirection)
        {
            case Direction.ForwardLeft:
                direction = Vector3.forward;
                break;
            case Direction.ForwardRight:
                direction = Vector3.right;
                break;
            case Direction.BackwardRight:
                direction = -Vector3.forward;
                break;
            case Direction.BackwardLeft:
                direction = -Vector3.right;
                break;
        }

        // Each Direction value is a quarter turn about Y. For example, BackwardRight (2) rotates
        // 180 degrees.
        transform.rotation = Quaternion.Euler((int)moveDirection * 90 * Vector3.up);
    }

    public override void SteppedOn(PlayerController _pc)
    {
        _pc.ForceMove(direction);
    }
}
