/*
 * Builds the match selection list and a reusable rewards popup. Start creates one entity per match
 * definition and picks its background from entityBG by match type. OnEnable hides the popup and
 * re-applies the current match state to the button of every entity already created.
 * ShowRewardsInfo lays out one row per rank bracket and reuses rows between calls. The entities
 * call back into ShowRewardsInfo and OnStartClicked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_MatchPanel : SceneSingleton<UI_MatchPanel> {

	public UI_MatchEntity entityPrefab;
	public RectTransform entityPanel;
	public GameObject matchRewardPanel;
	public RectTransform matchRewardEntitiesPanel;
	public UI_MatchRewardEntity matchRewardPrefab;
	public Translatable matchNameText;
	public Sprite[] entityBG;

	private List<UI_MatchEntity> entities = new List<UI_MatchEntity>();
	private List<UI_MatchRewardEntity> rewardEntities = new List<UI_MatchRewardEntity>();

	void Start () {
		var defs = GameDatas.matches.GetAllMatchDef();
		bool matchEnabled = Singleton<GameState>.Instance.matchHandler.IsMatchEnabled;
		foreach(var def in defs){
			var entity = Instantiate<UI_MatchEntity>(entityPrefab);
			entity.transform.SetParent(entityPanel);
			entity.gameObject.ResetRectTransform();
			entity.Init(getEntityBG(def.type), def);
			entity.SetButtonState(matchEnabled);
			entities.Add(entity);
		}
	}

	void OnEnable () {
		matchRewardPanel.gameObject.SetActive(false);
		var matchEnabled = Singleton<GameState>.Instance.matchHandler.IsMatchEnabled;
		foreach (var item in entities) {
			item.SetButtonState(matchEnabled);
		}
	}

	/// <summary>
	/// Indexes up to 3, so entityBG needs at least four sprites; unknown types fall back to the
	/// first sprite.
	/// </summary>
	Sprite getEntityBG(MatchType type){
		switch(type){
			case MatchType.COIN:
				return entityBG[0];
			case MatchType.GEM_1:
				return entityBG[1];
			case MatchType.GEM_2:
				return entityBG[2];
			case MatchType.GEM_3:
				return entityBG[3];
			default:
				return entityBG[0];
		}
	}

	public void ShowRewardsInfo (GameDataMatches.MatchDatas def) {
		string matchKey = "UI.Match.Name_" + def.type;
		matchNameText.SetText(Translatable.GetTranslationWithInt(matchKey, def.ticketPrice));

		int activeCount = 0;
		int rankStart = 0;
		// Each key is the last rank of its bracket, and rankStart carries the previous key. Keys
		// 1, 3 and 10, in the order the collection yields them, give rank 1, ranks 2 to 3 and
		// ranks 4 to 10.
		foreach (var rankReward in def.rankRewards) {
			UI_MatchRewardEntity entity;
			if (activeCount < rewardEntities.Count) {
				entity = rewardEntities[activeCount];
			} else {
				entity = Instantiate<UI_MatchRewardEntity>(matchRewardPrefab);
				entity.transform.SetParent(matchRewardEntitiesPanel);
				entity.gameObject.ResetRectTransform();
				rewardEntities.Add(entity);
			}
			entity.Init(rankStart, rankReward.Key, rankReward.Value);
			activeCount++;
			rankStart = rankReward.Key;
		}

		// Rows left over from an earlier, longer list are hidden rather than destroyed.
		for (; activeCount < rewardEntities.Count; activeCount++) {
			rewardEntities[activeCount].gameObject.SetActive(false);
		}

		LayoutElement rewardLayout = matchRewardPrefab.GetComponent<LayoutElement>();
		VerticalLayoutGroup rewardsGroup = matchRewardEntitiesPanel.GetComponent<VerticalLayoutGroup>();
		int rewardsCount = def.rankRewards.Count;
		Vector2 delta = matchRewardEntitiesPanel.sizeDelta;
		// Height is the row count times the prefab's preferred height, plus the gaps between rows,
		// plus top and bottom padding. Three rows of 100 with spacing 10 and padding 20 and 20
		// give 300 + 20 + 40 = 360.
		delta.y = rewardsCount * rewardLayout.preferredHeight + (rewardsCount - 1) * rewardsGroup.spacing + rewardsGroup.padding.top + rewardsGroup.padding.bottom;
		matchRewardEntitiesPanel.sizeDelta = delta;

		matchRewardPanel.gameObject.SetActive(true);
	}

	public void OnStartClicked (MatchType type) {
		// The checkpoint screen opens only when the callback reports success; a failure does
		// nothing here.
		Singleton<GameState>.Instance.matchHandler.TryEnterMatch(type, (success) => {
			if (success) {
				SceneSingleton<UIManage>.Instance.OpenCheckPointsReady_Match(type);
			}
		});
	}

	public void OnCloseClicked () {
		SceneSingleton<UIManage>.Instance.HideChooseMatch();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("Match_Close", false);
	}
}
