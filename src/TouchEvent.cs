/*
 * Base component for pointer and drag handling that subclasses extend through the empty virtual
 * hooks. Each event is dropped while more than one touch is active, and a pointer-up is forwarded
 * only when a physics raycast from Camera.main hits the same object that was hit at pointer-down.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchEvent : MonoBehaviour, IBeginDragHandler, IPointerDownHandler, IEndDragHandler, IDragHandler,
    IPointerUpHandler
{
    /// <summary>
    /// PointerDown is skipped while this is false; OnPointerUp sets it back to true.
    /// </summary>
    private bool AllowsTouch = true;

    private GameObject touchObj;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (GetTouchs())
        {
            return;
        }

        BeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (GetTouchs())
        {
            return;
        }

        Drag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (GetTouchs())
        {
            return;
        }

        EndDrag(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!AllowsTouch)
        {
            return;
        }

        if (GetTouchs())
        {
            return;
        }

        PointerDown(eventData);
        SetTouchCard(eventData.position);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (GetTouchs())
        {
            return;
        }

        // If nothing was hit at pointer-down, touchObj is null and Equals returns false, so
        // PointerUp is not called.
        var go = GetNowTouchCard(eventData.position);
        if (go == null || !go.Equals(touchObj))
        {
            return;
        }

        PointerUp(eventData);
        AllowsTouch = true;
    }

    private bool GetTouchs()
    {
        var PointerCount = 0;
        // Counts touches still in progress; with mouse input the list is empty and the count is 0.
        foreach (var touch in Input.touches)
        {
            if (touch.phase != UnityEngine.TouchPhase.Canceled && touch.phase != UnityEngine.TouchPhase.Ended)
            {
                PointerCount++;
            }
        }

        return PointerCount > 1;
    }

    public void SetTouchCard(Vector3 position)
    {
        var ray = Camera.main.ScreenPointToRay(position);
        // Uses 3D physics, so only objects with 3D colliders are found; a miss clears touchObj.
        if (Physics.Raycast(ray, out var hit))
        {
            touchObj = hit.collider.gameObject;
        }
        else
        {
            touchObj = null;
        }
    }

    public GameObject GetNowTouchCard(Vector3 position)
    {
        var ray = Camera.main.ScreenPointToRay(position);
        if (Physics.Raycast(ray, out var hit))
        {
            return hit.collider.gameObject;
        }

        return null;
    }

    public virtual void BeginDrag(PointerEventData eventData)
    {
    }

    public virtual void Drag(PointerEventData eventData)
    {
    }

    public virtual void EndDrag(PointerEventData eventData)
    {
    }

    public virtual void PointerDown(PointerEventData eventData)
    {
    }

    public virtual void PointerUp(PointerEventData eventData)
    {
    }
}
