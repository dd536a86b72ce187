/*
 * Fills one match card from a match definition and routes its two buttons to the match panel
 * singleton. Init must run before either click handler, since it stores the match type both of
 * them pass on. Init also sets the price label, builds the first-place reward text and shows the
 * card. The price and reward strings embed quad tags that the text component renders as inline
 * icon spaces.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_MatchEntity : MonoBehaviour {

	public Text rewardContent;
	public Text ticketPrice;
	public Button startButton;
	public Image BGImage;

	/// <summary>
	/// Set by Init and reused by both click handlers to look up and start this match.
	/// </summary>
	private MatchType currentType;

	public void Init (Sprite bg, GameDataMatches.MatchDatas def) {
		BGImage.sprite = bg;
		currentType = def.type;
		ticketPrice.text = GetPriceString(def.ticketType, def.ticketPrice);
		// Only the reward list under rank key 1 appears on the card; a definition without that key
		// leaves the reward text empty.
		if (def.rankRewards.ContainsKey(1)) {
			rewardContent.text = GetRewardContentString(def.rankRewards[1]);
		} else {
			rewardContent.text = string.Empty;
		}
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Any currency other than gems or coins produces the literal ERROR instead of a price.
	/// </summary>
	private string GetPriceString (Wallet.Currency currency, int price) {
		switch(currency){
			case Wallet.Currency.GEMS:
				return "<quad name=Gem size=24 width=1 offsetX=0 offsetY=-2 /> " + price;
			case Wallet.Currency.COINS:
				return "<quad name=Coin size=24 width=1 offsetX=0 offsetY=-2 /> " + price;
			default:
				return "ERROR";
		}
	}

	/// <summary>
	/// Each recognised resource adds one line: an icon tag, then X and the amount, then a newline.
	/// Unlisted types add nothing. The last newline is trimmed, so two rewards give two lines with
	/// no trailing break, and an empty list returns an empty string.
	/// </summary>
	private string GetRewardContentString (List<ResourceContent> rewards) {
		string result = string.Empty;
		foreach (var resources in rewards) {
			switch (resources.type)
			{
				case ResourceType.CHAMPIONSHIPS:
					result = result + "<quad name=ChampionShip size=36 width=1 offsetX=0 offsetY=-2 />X" + resources.amount + "\n";
					break;
				case ResourceType.COINS:
					result = result + "<quad name=Coin size=36 width=1 offsetX=0 offsetY=-2 />X" + resources.amount + "\n";
					break;
				case ResourceType.POINTS:
					result = result + "<quad name=point size=36 width=1 offsetX=0 offsetY=-2 />X" + resources.amount + "\n";
					break;
				case ResourceType.GEMS:
					result = result + "<quad name=Gem size=36 width=1 offsetX=0 offsetY=-2 />X" + resources.amount + "\n";
					break;
				case ResourceType.HEARTS:
					result = result + "<quad name=Strength size=36 width=1 offsetX=0 offsetY=-2 />X" + resources.amount + "\n";
					break;
			}
		}
		if (result.Length == 0) {
			return result;
		}
		return result.Substring(0, result.Length - 1);
	}

	public void SetButtonState(bool enabled){
		startButton.interactable = enabled;
	}

	public void OnHelpClicked () {
		var handle = GameDatas.matches.GetMatchData(currentType);
		// When the lookup returns null, the handler stops before the popup opens or the analytics
		// event is sent.
		if (handle == null) {
			return;
		}

		SceneSingleton<UI_MatchPanel>.Instance.ShowRewardsInfo(handle);
        // Concatenating the enum gives its member name, so the event is named Match_Help_ followed
        // by that name.
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("Match_Help_" + currentType, false);
	}

	public void OnStartClicked () {
		SceneSingleton<UI_MatchPanel>.Instance.OnStartClicked(currentType);
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("Match_Start_" + currentType, false);
	}
}
