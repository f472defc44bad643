/*
 * Four diagonal directions, in the order PushSpace turns into quarter rotations.
 */
using UnityEngine;

public enum Direction
{
    ForwardLeft,
    ForwardRight,
    BackwardRight,
    BackwardLeft
};
