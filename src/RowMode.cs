/*
 * Named row layout modes, from Random to Zigzag.
 */
using UnityEngine;

public enum RowMode
{
    Random
    , Linear
    , Checkerboard
    , LinearWithCorners
    , Center
    , Nonedges
    , Zigzag
};
