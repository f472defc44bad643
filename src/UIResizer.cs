/*
 * Each frame, makes this RectTransform a square whose side is the reference height times
 * sizeRatio, for example 200 × 0.5 = 100.
 */
using UnityEngine;

public class UIResizer : MonoBehaviour
{
    [SerializeField]
    RectTransform reference = null;
    [SerializeField]
    float sizeRatio = 1;

    RectTransform rect;

    void Awake()
    {
        rect = (RectTransform)transform;
    }

    void Update()
    {
        float size = reference.rect.height * sizeRatio;
        rect.sizeDelta = new Vector2(size, size);
    }
}
