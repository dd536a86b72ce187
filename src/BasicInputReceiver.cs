using UnityEngine;

/// <summary>
/// A touch target in world space whose hit area is explicitBounds around its position. Depth
/// follows the object's z, so the nearest receiver can take a touch first.
/// </summary>
public class BasicInputReceiver : MonoBehaviour, IInputReceiver
{
    public Bounds explicitBounds;

    public float Depth { get; set; }

    public bool InputEnabled { get; set; } = true;

    protected virtual void OnEnable()
    {
        SceneSingleton<InputReceiverHandler>.Instance.RegisterIInputReceiver(this);
    }

    protected virtual void OnDisable()
    {
        if (SceneSingleton<InputReceiverHandler>.DoesInstanceExist)
        {
            SceneSingleton<InputReceiverHandler>.Instance.UnregisterIInputReceiver(this);
        }
    }

    public virtual bool HitTest(Ray ray)
    {
        float distance;
        Bounds worldBounds = new Bounds(transform.position + explicitBounds.center, explicitBounds.size);
        return InputEnabled && worldBounds.IntersectRay(ray, out distance);
    }

    public virtual void OnStartClick(bool clickStarted, Vector2 position, Ray ray)
    {
    }

    public virtual void OnHoldClick(Vector2 position, Ray ray)
    {
    }

    public virtual void OnEndClick(bool hit, Vector2 position, Ray ray)
    {
    }

    public virtual void OnMouseWheel(Ray ray, Vector2 position, float delta)
    {
    }

    protected virtual void Update()
    {
        Depth = transform.position.z;
    }
}
