using UnityEngine;

/// <summary>
/// Switches the carrier bird between its normal and its fever look.
/// </summary>
public class CarrierVisualSwitcher : MonoBehaviour
{
    public GameObject normalVisuals;
    public GameObject feverVisuals;

    public void ChangeBirdVisuals(bool fever)
    {
        if (normalVisuals != null)
        {
            normalVisuals.SetActive(!fever);
        }
        if (feverVisuals != null)
        {
            feverVisuals.SetActive(fever);
        }
    }
}
