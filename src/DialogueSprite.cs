using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A portrait for the dialogue UI: the picture and how far it sits from its slot's rest point.
/// </summary>
[Serializable]
public class DialogueSprite
{
    public Sprite sprite;
    // Shift from the slot's point, toward the screen centre in x; mirrored for the right side.
    public Vector2 offset;

    /// <summary>
    /// Places the portrait at position (plus its offset) with the given scale.
    /// </summary>
    public void SetImage(Image image, Vector2 scale, Vector2 position, bool isLeft)
    {
        RectTransform rect = image.rectTransform;
        rect.localScale = new Vector3(scale.x, scale.y, 1);
        rect.anchoredPosition = position + (isLeft ? offset : new Vector2(-offset.x, offset.y));
    }
}
