/*
 * On enable, walks the game controller's selected cards, returning early at one card ID.
 */
using UnityEngine;

public class CustomSkills    : MonoBehaviour
{
	private void OnEnable()
	{
		foreach (CardDefinition card in Singleton<GameController>.Instance.SelectedCards)
		{
			if (card.ID == "44")
			{
				return;
			}
		}

	}
}
