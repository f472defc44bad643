/*
 * Shows one Trove item as a menu row. Setup stores the item, sizes the icon and the row, takes
 * animation frames from the tier that GetMaxTier returns, and sets up one button per tier while
 * hiding the rest of the three. Update cycles those frames at 40 per second. UpdateUI refreshes
 * the button states, the frames and the icon material after the item changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(LayoutElement))]
public class TroveMenuItemUI : MonoBehaviour
{
    // Static
    public static Color ActiveColor = new Color(0, 0, 0, 1);

    // Components
    [SerializeField]
    RawImage icon = null;
    [SerializeField]
    Material hiddenMaterial = null;
    [SerializeField]
    TextMeshProUGUI itemName = null;
    [SerializeField]
    List<TroveItemButton> buttons = null;
    LayoutElement layout = null;

    // Vars
    const int FPS = 40;
    TroveItem item;
    Texture[] frames;

    void Awake()
    {
        layout = GetComponent<LayoutElement>();
    }

    public void Setup(TroveItem _item, float _height)
    {
        item = _item;

        // The icon is a square 30% of the screen width, for example 324 pixels on a screen 1080
        // pixels wide.
        icon.rectTransform.sizeDelta = Vector2.one * Screen.width * 0.3f;
        frames = item.itemData.tierInfo[item.GetMaxTier()].iconFrames;

        UpdateIconMaterial();

        itemName.text = _item.itemData.itemName;
        layout.minHeight = _height;
        layout.preferredHeight = _height;

        for (int i = 0; i < _item.itemData.numTiers; ++i)
        {
            buttons[i].Setup(_item, i);
        }
        // The row holds three buttons, and any past the item's tier count are hidden.
        for (int i = _item.itemData.numTiers; i < 3; ++i)
        {
            buttons[i].gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (frames.Length > 0)
        {
            // The frame index comes from elapsed time. For example, at 40 fps with 8 frames, 1.3
            // seconds gives 52 % 8 = 4.
            int frame = (int)(Time.time * FPS) % frames.Length;

            // A null entry is skipped, so the previous texture stays on screen.
            if (frames[frame] != null)
            {
                icon.texture = frames[frame];
            }
        }
    }

    public void UpdateUI()
    {
        // Returns early when Setup has not yet given this row an item.
        if (item == null)
        {
            return;
        }

        for (int i = 0; i < item.itemData.numTiers; ++i)
        {
            buttons[i].SetState(TroveItemButton.DetermineState(item, i), item);
        }

        frames = item.itemData.tierInfo[item.GetMaxTier()].iconFrames;

        // Chosen again, so an effect whose prerequisites have been met since Setup shows its own material.
        UpdateIconMaterial();
    }

    void UpdateIconMaterial()
    {
        // Items that fail their prerequisites get the hidden material. Effects load a material
        // named after the item from Resources, and every other item uses the default material.
        if (!item.VerifyPrerequisites())
        {
            icon.material = hiddenMaterial;
        }
        else if (item.itemData.itemType == ItemType.Effect)
        {
            icon.material = Resources.Load("Materials/" + item.itemData.itemName, typeof(Material)) as Material;
        }
        else
        {
            icon.material = null;
        }
    }
}
