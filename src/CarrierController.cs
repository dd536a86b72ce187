using UnityEngine;

/// <summary>
/// Holds the carriers that belong to the level itself, such as the one that flies the hero into
/// the fever area.
/// </summary>
public class CarrierController : MonoBehaviour
{
    public Carrier feverCarrier;

    public Carrier GetFeverCarrier()
    {
        return feverCarrier;
    }
}
