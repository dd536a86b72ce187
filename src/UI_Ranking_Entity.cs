/*
 * Displays one ranked player and opens that player's details when clicked. The detailed overload
 * stores the full record and delegates to the basic one. Without a stored record, a click requests
 * the details from the arena office and opens them only on success.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Ranking_Entity : MonoBehaviour {

	/// <summary>
	/// A country value equal to this marker hides the flag image.
	/// </summary>
	public const string EmptyCountryFlag = "EMPTY_FLAG";

	public Image iconImage;
	public Image countryImage;
	public Text nameText;
	public Text rankTranslatable;

	private RankingInfo currentInfo;
	private RankingPlayerInfo currentDetailInfo;
	private int nameFontSize;

	public void SetEntityInfo (RankingInfo rankInfo) {
		this.currentInfo = rankInfo;

		// The local user's row gets its own colour, its own rank label key and a fixed 38-point
		// name size.
		bool isMe = rankInfo.userID == Singleton<GameController>.Instance.UserID;
		Color color = SceneSingleton<UI_SpritesManager>.Instance.GetPVPRankColor(isMe);

		// An empty avatar leaves the image's current sprite, which on a reused entity belongs to
		// the previous player.
		if (!string.IsNullOrEmpty(rankInfo.avatar)) {
			iconImage.sprite = SceneSingleton<UI_SpritesManager>.Instance.GetUserAvatarPhoto(rankInfo.avatar);
		}
		if (EmptyCountryFlag.Equals(rankInfo.country)) {
			countryImage.gameObject.SetActive(false);
		} else {
			countryImage.gameObject.SetActive(true);
			countryImage.sprite = SceneSingleton<UI_SpritesManager>.Instance.GetCountryFlag(rankInfo.country);
		}

		rankTranslatable.text = Translatable.GetTranslationWithParameter(isMe ? "UI.Common.myRank" : "UI.Common.Rank", rankInfo.rank);
		rankTranslatable.color = color;
		
		nameText.text = rankInfo.name;
		nameText.color = color;
		
        // The prefab's size, kept from the first call, so a reused entry loses the player's larger name.
        if(nameFontSize == 0)
            nameFontSize = nameText.fontSize;
        nameText.fontSize = isMe ? 38 : nameFontSize;
        
	}

	public void SetEntityInfo (RankingPlayerInfo playerInfo) {
		this.currentDetailInfo = playerInfo;
		SetEntityInfo(playerInfo.rankInfo);
	}

	public void OnEntityClicked () {
		// The first argument is true for a record stored by the detailed overload and false for
		// one just fetched.
		if (currentDetailInfo != null) {
			SceneSingleton<UIManage>.Instance.OpenRankingPlayerInfo(true, currentDetailInfo);
		} else {
			Singleton<GameState>.Instance.ArenaOffice.RequestRankingPlayerInfo(currentInfo, getDetailCallback);
		}
        // The analytics event is sent on every click, whichever path is taken and before any
        // request completes.
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("pvp_nearby_entity", false);
	}

	private void getDetailCallback (bool success, RankingPlayerInfo playerInfo) {
		if (success) {
			SceneSingleton<UIManage>.Instance.OpenRankingPlayerInfo(false, playerInfo);
		}
	}
}
