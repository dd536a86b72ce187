/*
 * Builds a card list screen. On Awake it collects every Enemy- or Player-side card id and groups
 * them by Pet, Item and Mount slot. It then sizes the grid to the largest group and fixes the
 * display order as pets, items, mounts. Each enable resets to the Weldarix tab, refreshes the
 * owned count and card widgets, and calls CardRead. Toggling between the Weldarix and boss tabs
 * restyles both buttons and switches the cards' status in a staggered coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_ChooseCards : MonoBehaviour
{
	public GameObject cardsPrefab;

	public Transform weldarixButton;

	public Transform bossButton;

	public Text haveCardsCountText;

	public Transform cardsList;

	public Sprite chooseImage;

	public Sprite unChosseImage;

	public Color[] typeStrColors;

	public Color[] typeObjColors;

	public ParticleSystem[] weldarixAndBossBtnParticle;

	private bool isWeldarix;

	/// <summary>
	/// All Enemy- or Player-side card ids; the count is the denominator of the owned-count text.
	/// </summary>
	private List<string> allCardsID = new List<string>();

	/// <summary>
	/// Card ids in display order; index i matches child i of cardsList, which Refresh and
	/// RefreshOneCard rely on.
	/// </summary>
	private List<string> cardsID = new List<string>();

	private List<string> cards_Pet = new List<string>();

	private List<string> cards_Item = new List<string>();

	private List<string> cards_Mount = new List<string>();

	private Dictionary<string, CardUI> allCardDict = new Dictionary<string, CardUI>();

	private void Awake()
	{
		foreach (KeyValuePair<string, CardDefinition> entry in GameDatas.cards.CardDefinitionDict)
		{
			if (entry.Value.Side == CardDefinition.CardSide.Enemy || entry.Value.Side == CardDefinition.CardSide.Player)
			{
				allCardsID.Add(entry.Value.ID);
			}
		}
		foreach (string cardId in allCardsID)
		{
			// Ids with no definition, or with a slot other than the three, are left out of cardsID
			// but still counted in allCardsID.
			CardDefinition definitionForCardId = CardDefinitions.GetDefinitionForCardId(cardId);
			if (definitionForCardId != null)
			{
				switch (definitionForCardId.Slot)
				{
				case CardDefinition.CardSlot.Pet:
					cards_Pet.Add(cardId);
					break;
				case CardDefinition.CardSlot.Item:
					cards_Item.Add(cardId);
					break;
				case CardDefinition.CardSlot.Mount:
					cards_Mount.Add(cardId);
					break;
				}
			}
		}
		List<int> slotCounts = new List<int>();
		slotCounts.Add(cards_Pet.Count);
		slotCounts.Add(cards_Item.Count);
		slotCounts.Add(cards_Mount.Count);
		// CompareInt sorts in descending order, so slotCounts[0] is the largest slot group.
		slotCounts.Sort(CompareInt);
		// Each card takes 140 units plus spacing, and the last one needs no trailing spacing: with
		// spacing 10 and a largest group of 5, the width is 150*5-10 = 740.
		float x = cardsList.GetComponent<GridLayoutGroup>().spacing.x + 140f;
		float listWidth = x * slotCounts[0] - cardsList.GetComponent<GridLayoutGroup>().spacing.x;
		cardsList.GetComponent<RectTransform>().sizeDelta = new Vector2(listWidth, cardsList.GetComponent<RectTransform>().sizeDelta.y);
		cardsID.AddRange(cards_Pet);
		cardsID.AddRange(cards_Item);
		cardsID.AddRange(cards_Mount);
	}

	private void OnEnable()
	{
		isWeldarix = true;
		SetInfo();
	}

	public void SetInfo()
	{
		SetWeldarixAndBossBtn();
		int count = Singleton<GameState>.Instance.cardManage.GetAllCard().Count;
		haveCardsCountText.text = count + "/" + allCardsID.Count;
		Refresh();
		Singleton<GameState>.Instance.CardDealer.CardRead();
	}

	private void SetWeldarixAndBossBtn()
	{
		Transform weldarixBoard = weldarixButton.FindChild("board");
		Transform bossBoard = bossButton.FindChild("board");
		weldarixBoard.localScale = (isWeldarix ? new Vector3(1f, 1f, 1f) : new Vector3(0.9f, 0.9f, 0.9f));
		bossBoard.localScale = ((!isWeldarix) ? new Vector3(1f, 1f, 1f) : new Vector3(0.9f, 0.9f, 0.9f));
		weldarixBoard.FindChild("bg").GetComponent<Image>().sprite = (isWeldarix ? chooseImage : unChosseImage);
		bossBoard.FindChild("bg").GetComponent<Image>().sprite = ((!isWeldarix) ? chooseImage : unChosseImage);
		// typeStrColors[1] marks the selected tab's label and [0] the other one; particle 0 shows
		// under Weldarix, particle 1 under boss.
		weldarixBoard.GetComponentInChildren<Text>().color = ((!isWeldarix) ? typeStrColors[0] : typeStrColors[1]);
		bossBoard.GetComponentInChildren<Text>().color = (isWeldarix ? typeStrColors[0] : typeStrColors[1]);
		weldarixAndBossBtnParticle[(!isWeldarix) ? 1 : 0].gameObject.SetActive(true);
		weldarixAndBossBtnParticle[(!isWeldarix) ? 0 : 1].gameObject.SetActive(false);
	}

	public void GoShop()
	{
		SceneSingleton<UIManage>.Instance.OpenLottery(NotCheckNetWork: false);
		SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("fitCards_goShop", isImmediate: false);
	}

	public void OnClickWeldarixOrBoss(bool isWeldarix)
	{
		if (this.isWeldarix != isWeldarix)
		{
			this.isWeldarix = isWeldarix;
			SetWeldarixAndBossBtn();
			// Cancels a stagger still running from an earlier toggle before starting the new one.
			StopAllCoroutines();
			StartCoroutine(ResetShowCardType());
		}
	}

	private IEnumerator ResetShowCardType()
	{
		// Splits the children into three runs of length childCount/3 and switches card i together
		// with i+n and i+2n, pausing 0.05 s between steps; with 12 children, n is 4 and the sweep
		// takes about 0.2 s.
		int groupSize = cardsList.childCount / 3;
		for (int i = 0; i < groupSize; i++)
		{
			CardUI card = cardsList.GetChild(i).GetComponent<CardUI>();
			card.SwitchStatus(isWeldarix);
			card = cardsList.GetChild(i + groupSize).GetComponent<CardUI>();
			card.SwitchStatus(isWeldarix);
			card = cardsList.GetChild(i + groupSize * 2).GetComponent<CardUI>();
			card.SwitchStatus(isWeldarix);
			yield return new WaitForSeconds(0.05f);
		}
	}

	public void UpGradeReset(string cardId)
	{
		allCardDict[cardId].UpGradeReset();
	}

	private void Refresh()
	{
		allCardDict.Clear();
		// Widgets are created only on the first refresh; later refreshes rebind the existing
		// children in place, so the dictionary is rebuilt each time from cardsID.
		if (cardsList.childCount == 0)
		{
			for (int i = 0; i < cardsID.Count; i++)
			{
				GameObject cardObject = Object.Instantiate(cardsPrefab);
				cardObject.GetComponent<Transform>().SetParent(cardsList.transform);
				// The fade flag is true for cards whose level is above zero.
				cardObject.GetComponent<UIFadOutEntity>().SetFadOut(Singleton<GameState>.Instance.cardManage.GetCardLevel(cardsID[i]) > 0);
				Utility.ResetRectTransform(cardObject);
				CardUI card = cardObject.GetComponent<CardUI>();
				card.SetCardUI(cardsID[i], CardUI.InScene.CardList, isShowUpgradeInfo: true);
				allCardDict.Add(cardsID[i], card);
			}
			return;
		}
		for (int j = 0; j < cardsList.childCount; j++)
		{
			cardsList.GetChild(j).GetComponent<UIFadOutEntity>().SetFadOut(Singleton<GameState>.Instance.cardManage.GetCardLevel(cardsID[j]) > 0);
			CardUI card = cardsList.GetChild(j).GetComponent<CardUI>();
			card.SetCardUI(cardsID[j], CardUI.InScene.CardList, isShowUpgradeInfo: true);
			allCardDict.Add(cardsID[j], card);
		}
	}

	public void RefreshOneCard(int index)
	{
		CardUI card = cardsList.GetChild(index).GetComponent<CardUI>();
		card.SetCardUI(cardsID[index], CardUI.InScene.CardList, isShowUpgradeInfo: true);
	}

	public void Close()
	{
		SceneSingleton<UIManage>.Instance.HideChooseCards();
		SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("fitCards_back", isImmediate: false);
	}

	public static int CompareInt(int x, int y)
	{
		// -1 sorts after every other value and the rest descend: [3, -1, 7] becomes [7, 3, -1].
		if (x == -1)
		{
			if (y == -1)
			{
				return 0;
			}
			return 1;
		}
		if (y == -1)
		{
			return -1;
		}
		return y.CompareTo(x);
	}
}
