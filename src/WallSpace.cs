/*
 * A Space subtype declared with an empty body.
 */
using UnityEngine;

public class WallSpace : Space
{
}
