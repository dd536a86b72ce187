/*
 * Routes one pointer at a time to registered input receivers. Each frame Update casts a ray from
 * the main camera through the mouse position. A press picks the receiver, and holds and releases
 * then go only to that receiver until the release or until it is unregistered.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands the touch (or left mouse button) to the registered receivers: a press goes to the nearest
/// enabled receiver whose HitTest passes, and that receiver gets the hold and the release.
/// </summary>
public class InputReceiverHandler : SceneSingleton<InputReceiverHandler>, IInputReceiverHandler
{
    protected readonly List<IInputReceiver> receivers = new List<IInputReceiver>();
    protected IInputReceiver current;

    public void RegisterIInputReceiver(IInputReceiver ir)
    {
        if (!receivers.Contains(ir))
        {
            receivers.Add(ir);
        }
    }

    public void UnregisterIInputReceiver(IInputReceiver ir)
    {
        receivers.Remove(ir);
        // Dropping the current receiver here means it gets no hold or release after being
        // unregistered.
        if (current == ir)
        {
            current = null;
        }
    }

    protected virtual void Update()
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return;
        }
        Vector2 position = Input.mousePosition;
        Ray ray = cam.ScreenPointToRay(position);
        if (Input.GetMouseButtonDown(0))
        {
            current = null;
            foreach (IInputReceiver receiver in receivers)
            {
                // The lower Depth wins; on equal depth the strict comparison keeps the receiver
                // registered first.
                if (receiver.InputEnabled && receiver.HitTest(ray) && (current == null || receiver.Depth < current.Depth))
                {
                    current = receiver;
                }
            }
            if (current != null)
            {
                current.OnStartClick(true, position, ray);
            }
        }
        else if (current != null && Input.GetMouseButton(0))
        {
            current.OnHoldClick(position, ray);
        }
        else if (current != null && Input.GetMouseButtonUp(0))
        {
            IInputReceiver ended = current;
            // current is cleared before OnEndClick, and the receiver learns whether the release
            // still lies over it.
            current = null;
            ended.OnEndClick(ended.HitTest(ray), position, ray);
        }
    }
}
