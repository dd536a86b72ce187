using UnityEngine;

/// <summary>
/// The level camera rig: it follows the player target on x at a fixed offset. The camera itself
/// sits below it with the shake controller.
/// </summary>
public class CameraController : MonoBehaviour
{
    public CameraShakeController shakeController;
    public Vector3 offsetFromTarget = new Vector3(-6f, 4f, -20f);

    protected virtual void LateUpdate()
    {
        PlayerTarget target = SceneSingletonRequireExisting<IngameController>.Instance.playerTarget;
        Vector3 pos = transform.position;
        pos.x = target.GetTargetPosition().x + offsetFromTarget.x;
        transform.position = pos;
    }

    /// <summary>
    /// Puts the rig at its offset from the target, as at the start of a run.
    /// </summary>
    public void SnapToTarget()
    {
        transform.position = SceneSingletonRequireExisting<IngameController>.Instance.playerTarget.GetTargetPosition() + offsetFromTarget;
    }
}
