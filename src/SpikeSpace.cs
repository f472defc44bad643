/*
 * A Space subtype with no members beyond those it inherits.
 */
using UnityEngine;

public class SpikeSpace : Space
{
}
