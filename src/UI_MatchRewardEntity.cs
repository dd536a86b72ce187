/*
 * Renders one reward bracket row: a rank label, either a rank sprite or the rank number, and the
 * bracket's rewards as a single line of icon tags. Init takes the last rank of the previous
 * bracket and the last rank of this bracket.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_MatchRewardEntity : MonoBehaviour {

	public Sprite[] rankSprites;
	public Image rankImage;
	public Text rankNumText;
	public Text rankText;
	public Text rewardText;

	public void Init (int lastRank, int rank, IEnumerable<ResourceContent> rewards) {
		// A gap of 1 means a single rank, for example 0 to 1. Otherwise the label spans lastRank +
		// 1 to rank, so 3 and 10 give 4 to 10.
		int delta = rank - lastRank;
		if (delta == 1) {
			rankText.text = Translatable.GetTranslationWithParameter("UI.Match.RewardRankSingle", rank);
		}else{
			rankImage.gameObject.SetActive(false);
			rankText.text = Translatable.GetTranslationWithParameters("UI.Match.RewardRankFromTo", new object[]{lastRank + 1, rank});
		}

		// The image's final visibility is decided here, after the branch above. Ranks up to the
		// number of sprites use sprite rank - 1, so with three sprites rank 2 shows the second
		// one. Higher ranks show the number as text.
		if(rank <= rankSprites.Length){
			rankImage.sprite = rankSprites[rank - 1];
			rankImage.gameObject.SetActive(true);
			rankNumText.gameObject.SetActive(false);
		}
		else{
			rankNumText.text = rank.ToString();
			rankNumText.gameObject.SetActive(true);
			rankImage.gameObject.SetActive(false);
		}

		rewardText.text = GetRewardText(rewards);
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Rewards are joined on one line, each prefixed by two spaces. Unlisted resource types are
	/// skipped, and an empty input returns an empty string.
	/// </summary>
	private string GetRewardText (IEnumerable<ResourceContent> rewards) {
		string result = string.Empty;
		foreach (var resources in rewards) {
			switch (resources.type)
			{
				case ResourceType.CHAMPIONSHIPS:
					result = result + "  <quad name=ChampionShip size=20 width=1 offsetX=0 offsetY=20 />X" + resources.amount;
					break;
				case ResourceType.COINS:
					result = result + "  <quad name=Coin size=20 width=1 offsetX=0 offsetY=20 />X" + resources.amount;
					break;
				case ResourceType.POINTS:
					result = result + "  <quad name=point size=20 width=1 offsetX=0 offsetY=20 />X" + resources.amount;
					break;
				case ResourceType.GEMS:
					result = result + "  <quad name=Gem size=20 width=1 offsetX=0 offsetY=20 />X" + resources.amount;
					break;
				case ResourceType.HEARTS:
					result = result + "  <quad name=Strength size=20 width=1 offsetX=0 offsetY=20 />X" + resources.amount;
					break;
			}
		}
		return result;
	}
}
