/*
 * Slides animatedView up from one view height below its resting position when shown and back down
 * before the object is deactivated, using DOTween. The resting position is recorded once and is
 * shared by both directions.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A screen whose content slides up into place when shown and slides down before it is hidden.
/// </summary>
public class AnimationViewBase : MonoBehaviour
{
    public RectTransform animatedView;
    public float animationTime = 0.3f;

    private Vector2 shownPosition;
    private bool positionKnown;

    private Vector2 HiddenPosition
    {
        // With a shown position of (0, 0) and a height of 400, the hidden position is (0, -400).
        get { return shownPosition - new Vector2(0f, animatedView.sizeDelta.y); }
    }

    private void RememberShownPosition()
    {
        // Only the first call records the position, so a later call made mid-tween or after a hide
        // cannot overwrite the real resting place.
        if (!positionKnown)
        {
            shownPosition = animatedView.anchoredPosition;
            positionKnown = true;
        }
    }

    protected void ShowView()
    {
        RememberShownPosition();
        animatedView.anchoredPosition = HiddenPosition;
        animatedView.DOAnchorPos(shownPosition, animationTime).OnComplete(ViewShown);
    }

    protected virtual void ViewShown()
    {
    }

    public void HideView()
    {
        RememberShownPosition();
        animatedView.DOAnchorPos(HiddenPosition, animationTime).OnComplete(() =>
        {
            gameObject.SetActive(false);
            // After deactivating, the view is put back at its resting position, so the next
            // ShowView or the layout starts from it.
            animatedView.anchoredPosition = shownPosition;
        });
    }
}
