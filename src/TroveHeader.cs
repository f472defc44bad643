using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Script inteded for use on Prefabs for creativitly and simplicity,
/// used often and reliably in Trove menu.
/// Make two Prefabs, one with the properties of a standard header and
/// one with the propreties of a section titles, pass in and use accordingly.
/// </summary>
[RequireComponent(typeof(LayoutElement))]
public class TroveHeader : MonoBehaviour
{
    /// <summary>
    /// Font sizes for section titles and ordinary headers.
    /// </summary>
    private const int TITLE_SIZE = 150;
    private const int HEADER_SIZE = 100;

    private TextMeshProUGUI text;   /// The text.
    private LayoutElement layout;   /// The layout element.

    private void Awake()
    {
        text = GetComponentInChildren<TextMeshProUGUI>();
        layout = GetComponent<LayoutElement>();
    }

    /// <summary>
    /// !!!Note the height parameter works properly when added as a Child
    /// to the content of a ScrollRect object!!!
    /// Setup routine for defining Font Size and preferred height.
    /// </summary>
    /// <param name="_text">Text to display.</param>
    /// <param name="_height">Preferred height, as specified in the layout inspector.</param>
    /// <param name="_isTitle">Check if this is a section header.</param>
    public void Setup(string _text, float _height, bool _isTitle = false)
    {
        // Scale is forced to 1 so the header's size comes only from the layout values below.
        transform.localScale = Vector3.one;
        if (text != null)
        {
            text.text = _text;
            text.fontSize = (_isTitle) ? TITLE_SIZE : HEADER_SIZE;
        }

        // Min and preferred height are both set, so a layout group can't shrink the header below
        // _height.
        layout.minHeight = _height;
        layout.preferredHeight = _height;
    }
}
