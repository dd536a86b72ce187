using UnityEngine;

/// <summary>
/// Watches its battle entity and takes it out of the level once it is far behind or below the
/// camera.
/// </summary>
public class BattleEntityDaemon : MonoBehaviour
{
    public float distanceBehindCamera = 40f;
    public float distanceBelowCamera = 30f;

    protected BattleEntity entity;

    void Awake()
    {
        entity = GetComponent<BattleEntity>();
    }

    void Update()
    {
        if (entity.VitalityStatus == BattleEntity.EntityVitalityStatus.Dead)
        {
            return;
        }
        Vector3 camera = SceneSingletonRequireExisting<IngameController>.Instance.mainCameraController.transform.position;
        Vector3 position = transform.position;
        // The run goes toward -x, so behind the camera is the larger x.
        if (position.x - camera.x > distanceBehindCamera || camera.y - position.y > distanceBelowCamera)
        {
            entity.Die(BattleEntity.DamageSourceType.OutOfScreen, null);
        }
    }
}
