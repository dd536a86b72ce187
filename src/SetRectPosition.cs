/*
 * Shifts a UI element horizontally once, on Awake, when Utility reports that the layout needs
 * resetting. The shift uses Utility's horizontal scale and the element's anchor type.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetRectPosition : MonoBehaviour {

    public enum AnchorType
    {
        left,
        right,
        middle
    }

    private const float screenFitSize = 1136.0f;

    public AnchorType type;

    private void Awake()
    {
        CheckSplashTextPosition();
    }

    private void CheckSplashTextPosition()
    {
        if (!Utility.NeedResetUI())
        {
            return;
        }

        RectTransform rectTransform = GetComponent<RectTransform>();
        if (rectTransform == null)
        {
            return;
        }

        var diffX = Utility.GetXScaleOnResetUI();
        var position = rectTransform.anchoredPosition;
        // Left-anchored elements move right and right-anchored ones move left by (1 − diffX) ×
        // 568. With diffX 0.9, that is 56.8 units. Middle elements have their x scaled instead, so
        // 100 becomes 90.
        switch (type)
        {
            case AnchorType.left:
                position.x += (1 - diffX) * (0.5f * screenFitSize);
                break;
            case AnchorType.right:
                position.x -= (1 - diffX) * (0.5f * screenFitSize);
                break;
            case AnchorType.middle:
                position.x *= diffX;
                break;
        }
        rectTransform.anchoredPosition = position;
    }
}
