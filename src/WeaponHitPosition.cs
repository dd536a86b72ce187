using UnityEngine;

/// <summary>
/// Marks the point of a weapon that does the hitting; the weapon hands it to TakeDamage.
/// </summary>
public class WeaponHitPosition : MonoBehaviour
{
}
