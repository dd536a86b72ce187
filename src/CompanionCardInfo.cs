/*
 * Component that only stores a card id string on its object.
 */
using UnityEngine;

public class CompanionCardInfo : MonoBehaviour
{
	public string CardId { get; set; }
}
