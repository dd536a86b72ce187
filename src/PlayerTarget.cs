using UnityEngine;

/// <summary>
/// The point the hero, his companions and the camera follow. It runs toward -x at the run speed
/// plus the temporary speed modifier, and stands still while paused.
/// </summary>
public class PlayerTarget : MonoBehaviour
{
    public Transform targetTransform;
    public float runSpeed = 12f;

    protected float temporarySpeedModifier;

    public bool Paused { get; set; }

    public float CurrentRunSpeedInSeconds
    {
        get { return runSpeed; }
    }

    public float CurrentActualMoveSpeedInSeconds
    {
        get { return Paused ? 0f : Mathf.Max(0f, runSpeed + temporarySpeedModifier); }
    }

    protected virtual void Awake()
    {
        if (targetTransform == null)
        {
            targetTransform = transform;
        }
    }

    protected virtual void Update()
    {
        targetTransform.position += Vector3.left * (CurrentActualMoveSpeedInSeconds * Time.deltaTime);
    }

    public void AddTemporarySpeedModifier(float speed)
    {
        temporarySpeedModifier += speed;
    }

    public void SetTemporarySpeedModifier(float speed)
    {
        temporarySpeedModifier = speed;
    }

    public Vector3 GetTargetPosition()
    {
        return targetTransform.position;
    }

    public Transform GetTargetTransform()
    {
        return targetTransform;
    }

    public void SetTargetPositionX(float x)
    {
        Vector3 pos = targetTransform.position;
        pos.x = x;
        targetTransform.position = pos;
    }
}
