using UnityEngine;

/// <summary>
/// Screen effects in front of the camera, one particle system each, played by name.
/// </summary>
public class CameraVisualEffects : MonoBehaviour
{
    public ParticleSystem[] effects;

    public void PlayEffect(string effectName)
    {
        foreach (ParticleSystem effect in effects)
        {
            if (effect.name == effectName)
            {
                effect.gameObject.SetActive(true);
                effect.Play();
                return;
            }
        }
        Logger.Warning("No camera effect named " + effectName);
    }
}
