using UnityEngine;

/// <summary>
/// Moves its BattleEntity each frame by the forces that subclasses compute, in units per second,
/// once StartMoving was called and while the entity can move.
/// </summary>
public class BattleEntityMover : MonoBehaviour
{
    protected BattleEntity entity;
    protected Transform cachedTransform;
    protected float depth;

    public bool MovingStarted { get; protected set; }

    public virtual Vector3 Center
    {
        get { return cachedTransform.position; }
    }

    public virtual float Radius
    {
        get { return 0f; }
    }

    protected virtual void Awake()
    {
        entity = GetComponent<BattleEntity>();
        cachedTransform = transform;
    }

    public virtual void StartMoving()
    {
        MovingStarted = true;
        depth = cachedTransform.position.z;
    }

    protected virtual void Update()
    {
        if (!MovingStarted || !entity.Moverable)
        {
            return;
        }
        MoveCharacter(new Vector3(GetForceX(), GetForceY(), 0f) * Time.deltaTime);
    }

    protected virtual float GetForceX()
    {
        return 0f;
    }

    protected virtual float GetForceY()
    {
        return 0f;
    }

    protected virtual void MoveCharacter(Vector3 move)
    {
        cachedTransform.position += move;
        SetForceDepth();
    }

    /// <summary>
    /// Keeps the entity at the depth it started moving at.
    /// </summary>
    public void SetForceDepth()
    {
        Vector3 pos = cachedTransform.position;
        pos.z = depth;
        cachedTransform.position = pos;
    }
}
