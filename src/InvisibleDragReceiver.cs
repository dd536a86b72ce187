/*
 * Watches drags on its object and fires a callback once the drag has moved far enough in one
 * chosen direction. StartDragListener arms it with a direction and an action. OnBeginDrag resets
 * the running movement and OnDrag adds each delta. After firing, the listener disarms itself until
 * it is started again.
 */
using System;
using UnityEngine;

public class InvisibleDragReceiver : MonoBehaviour, UnityEngine.EventSystems.IBeginDragHandler,
    UnityEngine.EventSystems.IEndDragHandler, UnityEngine.EventSystems.IDragHandler
{
    protected bool dragEnable;
    protected Vector2 dragMovement = Vector2.zero;
    protected Vector2 directionVector = Vector2.one;
    protected Action action;

    public void StartDragListener(TutorialUI.FingerSlideDirection direction, Action action)
    {
        this.dragEnable = true;
        switch (direction)
        {
            case TutorialUI.FingerSlideDirection.Up:
                this.directionVector = new Vector2(0, 1);
                break;
            case TutorialUI.FingerSlideDirection.Left:
                this.directionVector = new Vector2(-1, 0);
                break;
            case TutorialUI.FingerSlideDirection.Down:
                this.directionVector = new Vector2(0, -1);
                break;
            case TutorialUI.FingerSlideDirection.Right:
                this.directionVector = new Vector2(1, 0);
                break;
            default:
                // Any other direction value falls back to up.
                this.directionVector = new Vector2(0, 1);
                break;
        }

        this.action = action;
    }

    public void StopDragListener()
    {
        this.dragEnable = false;
    }

    public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Each new drag starts from zero, so movement from an earlier drag that did not fire is
        // dropped.
        this.dragMovement = Vector2.zero;
    }

    public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
    }

    public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (this.dragEnable)
        {
            this.dragMovement += eventData.delta;
            // The projection onto the unit direction must exceed 50. Dragging left with a total
            // movement of (-60, 10) gives 60 and fires, and movement across the axis does not
            // count.
            var t = Vector2.Dot(this.dragMovement, this.directionVector);
            if (Vector2.Dot(this.dragMovement, this.directionVector) > 0
                && t / this.directionVector.magnitude > 50)
            {
                if (this.action != null)
                {
                    this.action();
                }

                this.StopDragListener();
                return;
            }
        }
    }
}
