using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Script for detecting when a sliders value has been altered.
/// Used to play a noise when the value is changed and the user
/// has finished interacting witht he slider.
/// </summary>
public class SliderEventHandler : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// The user has begun sliding the slider.
    /// </summary>
    public void OnBeginDrag(PointerEventData _data)
    {

    }

    /// <summary>
    /// The user has stopped sliding the slider.
    /// </summary>
    public void OnEndDrag(PointerEventData _data)
    {
        // Plays once when a drag ends, not on every value change. A tap that doesn't drag plays
        // nothing.
        AudioManager.RequestSound("Menu Sound Dong");
    }
}
