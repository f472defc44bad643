using UnityEngine;
using UnityEngine.UI;
using TMPro;
/// <summary>
/// Fades the alpha of an Image, or of a TextMeshProUGUI if there is no Image, toward a target at a
/// constant rate. With neither component it disables itself.
/// </summary>
public class FadeUIItem : MonoBehaviour
{
    Image image;
    TextMeshProUGUI text;

    float target;
    float current;

    float currentFadeTime = 1f;

    private void Awake()
    {
        image = GetComponent<Image>();
        text = GetComponent<TextMeshProUGUI>();

        if (image != null)
            current = image.color.a;
        else if (text != null)
            current = text.color.a;
        else
            enabled = false;

        target = current;
    }

    private void Update()
    {
        if (current != target)
        {
            // Rate is 1/currentFadeTime alpha per second, so a full 0 to 1 fade over 0.5 s moves 2
            // alpha per second; a partial fade finishes sooner.
            current = Mathf.MoveTowards(current, target, Time.deltaTime * (1 / currentFadeTime));

            if (image != null)
            {
                Color color = image.color;
                color.a = current;
                image.color = color;
            }
            else if (text != null)
            {
                Color color = text.color;
                color.a = current;
                text.color = color;
            }
        }
    }

    /// <summary>
    /// Fades this UI Item to fully transparent or fully opaque over the time provided
    /// </summary>
    /// <param name="_in">Fully opaque or fully transparent</param>
    /// <param name="_time">Time it takes in seconds</param>
    /// <param name="_target">Target value</param>
    public void Fade(bool _in, float _time = 1f, float _target = -1f)
    {
        // A zero time would divide by zero in Update; the tiny value makes the fade finish within
        // one frame instead.
        if (_time == 0f)
            _time = 0.00001f;

        // -1 means no explicit target, so any other value, even outside 0..1, is used as the
        // target alpha.
        if (_target == -1f)
            target = _in ? 1 : 0;
        else
            target = _target;

        currentFadeTime = _time;
    }

}
