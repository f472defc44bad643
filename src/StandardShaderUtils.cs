using UnityEngine;

/// <summary>
/// Switches a standard-shader material between its rendering modes at run time. The inspector does
/// this through the shader's editor, which doesn't exist in a build, so every property and keyword
/// that the editor would set is set here.
/// </summary>
public static class StandardShaderUtils
{
    public enum BlendMode { Fade, Transparent }

    // Blend factors, as the shader's "_SrcBlend"/"_DstBlend" read them (the values of
    // UnityEngine.Rendering.BlendMode).
    const int BLEND_ONE = 1;
    const int BLEND_SRC_ALPHA = 5;
    const int BLEND_ONE_MINUS_SRC_ALPHA = 10;

    // The see-through modes draw in the transparent queue, after opaque geometry, so what lies
    // behind them is drawn first.
    const int QUEUE_TRANSPARENT = 3000;

    public static void ChangeRenderMode(Material _standardShaderMaterial, BlendMode _blendMode)
    {
        switch (_blendMode)
        {
            case BlendMode.Fade:
                // Fade scales the lighting with alpha too, so the object vanishes completely.
                SetMode(_standardShaderMaterial, BLEND_SRC_ALPHA, "_ALPHABLEND_ON");
                break;
            case BlendMode.Transparent:
                // Premultiplied: highlights and reflections stay visible on a clear surface.
                SetMode(_standardShaderMaterial, BLEND_ONE, "_ALPHAPREMULTIPLY_ON");
                break;
        }
    }

    /// <summary>
    /// Both modes blend over what lies behind by one minus alpha. The three alpha keywords exclude
    /// one another, so all are turned off before the mode's own one is turned on. See-through modes
    /// don't write depth, so objects behind still draw.
    /// </summary>
    static void SetMode(Material _material, int _srcBlend, string _keyword)
    {
        _material.SetInt("_SrcBlend", _srcBlend);
        _material.SetInt("_DstBlend", BLEND_ONE_MINUS_SRC_ALPHA);
        _material.SetInt("_ZWrite", 0);
        _material.DisableKeyword("_ALPHATEST_ON");
        _material.DisableKeyword("_ALPHABLEND_ON");
        _material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
        _material.EnableKeyword(_keyword);
        _material.renderQueue = QUEUE_TRANSPARENT;
    }
}
