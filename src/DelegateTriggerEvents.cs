using System;
using UnityEngine;

/// <summary>
/// Passes what enters its collider on to its listeners.
/// </summary>
public class DelegateTriggerEvents : MonoBehaviour
{
    public event Action<Collider> TriggerInListener;

    void OnTriggerEnter(Collider coll)
    {
        if (TriggerInListener != null)
        {
            TriggerInListener(coll);
        }
    }
}
