/*
 * Places the top arena players at fixed spots on a scrolling tower and reuses entity objects
 * between openings. Each OnEnable scrolls the tower back to the origin and re-runs SetInfo against
 * the arena office's current top players.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Ranking : MonoBehaviour {

	public RectTransform allEntityParent;
	public RectTransform rankTower;
	public UI_Ranking_Entity rankEntityPrefab;

	private List<UI_Ranking_Entity> allRankEntities;

	/// <summary>
	/// One anchored position per rank slot, by list index, so ten slots are available.
	/// </summary>
	private List<Vector2> entityPositions = new List<Vector2>{
			new Vector2(32f, 2950f),
			new Vector2(363f, 2715f),
			new Vector2(-285f, 2540f),
			new Vector2(341f, 1571f),
			new Vector2(-265f, 1259f),
			new Vector2(341f, 928f),
			new Vector2(-311f, 739f),
			new Vector2(341f, 510f),
			new Vector2(-318f, 330f),
			new Vector2(305f, 165f)
		};

	void OnEnable () {
		rankTower.anchoredPosition = Vector2.zero;
		SetInfo();
	}

	private void SetInfo () {
		if (UtilityFunctions.IsNull(allRankEntities)) {
			allRankEntities = new List<UI_Ranking_Entity>();
		}

		List<RankingInfo> topPlayers = Singleton<GameState>.Instance.ArenaOffice.TopPlayers;

		int i = 0;
		// Existing entities are repositioned and refilled, or hidden when the list is shorter. The
		// second loop continues from the same i and creates only the entities still missing.
		for (; i < allRankEntities.Count; i++){
			if (i < topPlayers.Count) {
				allRankEntities[i].GetComponent<RectTransform>().anchoredPosition = entityPositions[i];
				allRankEntities[i].SetEntityInfo(topPlayers[i]);
				allRankEntities[i].gameObject.SetActive(true);
			} else {
				allRankEntities[i].gameObject.SetActive(false);
			}
		}

		for (; i < topPlayers.Count; i++) {

			var temp = Instantiate<UI_Ranking_Entity>(rankEntityPrefab);
			temp.transform.SetParent(allEntityParent);
			// Scale, position and rotation are reset after parenting; the anchored position then
			// places the entity in its slot.
			temp.transform.localScale = Vector3.one;
			temp.transform.localPosition = Vector3.zero;
			temp.transform.localEulerAngles = Vector3.zero;
			temp.GetComponent<RectTransform>().anchoredPosition = entityPositions[i];

			temp.SetEntityInfo(topPlayers[i]);
			temp.gameObject.SetActive(true);
			allRankEntities.Add(temp);
		}
	}

	public void OnBackClicked () {
		SceneSingleton<UIManage>.Instance.HideRanking();
	}
}
