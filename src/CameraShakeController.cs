using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shakes its transform around the local pose it started with. Each running effect yields an
/// offset every frame; the offsets of all effects add up.
/// </summary>
public class CameraShakeController : MonoBehaviour
{
    public class CameraEffectTransform
    {
        public Vector3 position;
        public Quaternion quat = Quaternion.identity;
    }

    protected readonly List<IEnumerator<CameraEffectTransform>> effects = new List<IEnumerator<CameraEffectTransform>>();
    protected Vector3 basePosition;
    protected Quaternion baseRotation;

    protected virtual void Awake()
    {
        basePosition = transform.localPosition;
        baseRotation = transform.localRotation;
    }

    /// <summary>
    /// A shake that fades out over time: the position swings by spatialForces at spatialSpeeds
    /// (radians per second on each axis), the roll by angularForce degrees at angularSpeed.
    /// </summary>
    public void Shake(Vector3 spatialForces, float angularForce, float time, Vector3 spatialSpeeds, float angularSpeed)
    {
        effects.Add(FadingShake(spatialForces, angularForce, time, spatialSpeeds, angularSpeed));
    }

    public void Shake(IEnumerator<CameraEffectTransform> effect)
    {
        effects.Add(effect);
    }

    protected IEnumerator<CameraEffectTransform> FadingShake(Vector3 spatialForces, float angularForce, float time, Vector3 spatialSpeeds, float angularSpeed)
    {
        CameraEffectTransform result = new CameraEffectTransform();
        for (float t = 0f; t < time; t += Time.deltaTime)
        {
            float fade = 1f - t / time;
            result.position = new Vector3(
                Mathf.Sin(t * spatialSpeeds.x) * spatialForces.x,
                Mathf.Sin(t * spatialSpeeds.y) * spatialForces.y,
                Mathf.Sin(t * spatialSpeeds.z) * spatialForces.z) * fade;
            result.quat = Quaternion.AngleAxis(Mathf.Sin(t * angularSpeed) * angularForce * fade, Vector3.forward);
            yield return result;
        }
    }

    protected virtual void LateUpdate()
    {
        if (effects.Count == 0)
        {
            return;
        }
        Vector3 offset = Vector3.zero;
        Quaternion rotation = Quaternion.identity;
        for (int i = effects.Count - 1; i >= 0; i--)
        {
            if (!effects[i].MoveNext())
            {
                effects.RemoveAt(i);
                continue;
            }
            offset += effects[i].Current.position;
            rotation *= effects[i].Current.quat;
        }
        transform.localPosition = basePosition + offset;
        transform.localRotation = baseRotation * rotation;
    }
}
