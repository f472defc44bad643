/*
 * Layer indices for Space and Model, looked up by name when the class initialises.
 */
using UnityEngine;

public static class LayerUtil
{
    public static LayerMask Space = LayerMask.NameToLayer("Space");
    public static LayerMask Model = LayerMask.NameToLayer("Model");
}
