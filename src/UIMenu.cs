/*
 * Base class for menus. Subclasses implement HideMenu and ShowMenu and share three fade animation
 * parameter names.
 */
using UnityEngine;

public abstract class UIMenu : MonoBehaviour
{
    public const string FADE_OUT = "FadeOut";
    public const string FADE_IN = "FadeIn";
    public const string FADE_SPEED = "FadeSpeed";

    public abstract void HideMenu();
    public abstract void ShowMenu();
}
