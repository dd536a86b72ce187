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

	private List<string> allCardsID = new List<string>();

	private List<string> cardsID = new List<string>();

	private List<string> cards_Pet = new List<string>();

	private List<string> cards_Item = new List<string>();

	private List<string> cards_Mount = new List<string>();

	private Dictionary<string, CardUI> allCardDict = new Dictionary<string, CardUI>();

	/// <summary>
	/// Cards are grouped by slot in the order Pet, Item, Mount; cards in any other slot are dropped
	/// from cardsID but still counted in allCardsID.
	/// </summary>
	private void Awake()
	{
		foreach (KeyValuePair<string, CardDefinition> cardDefinitionDict in GameDatas.cards.CardDefinitionDict)
		{
			if (cardDefinitionDict.Value.Side == CardDefinition.CardSide.Enemy || cardDefinitionDict.Value.Side == CardDefinition.CardSide.Player)
			{
				allCardsID.Add(cardDefinitionDict.Value.ID);
			}
		}
		foreach (string item in allCardsID)
		{
			CardDefinition definitionForCardId = CardDefinitions.GetDefinitionForCardId(item);
			if (!(definitionForCardId == null))
			{
				switch (definitionForCardId.Slot)
				{
				case CardDefinition.CardSlot.Pet:
					cards_Pet.Add(item);
					break;
				case CardDefinition.CardSlot.Item:
					cards_Item.Add(item);
					break;
				case CardDefinition.CardSlot.Mount:
					cards_Mount.Add(item);
					break;
				}
			}
		}
		List<int> list = new List<int>();
		list.Add(cards_Pet.Count);
		list.Add(cards_Item.Count);
		list.Add(cards_Mount.Count);
		// CompareInt sorts in descending order, so list[0] is the largest slot group.
		list.Sort(CompareInt);
		float x = cardsList.GetComponent<GridLayoutGroup>().spacing.x + 140f;
		// The list is as wide as the largest group; for 10 cards and spacing 20, that is 160 * 10
		// - 20 = 1560.
		float num = x * (float)list[0] - cardsList.GetComponent<GridLayoutGroup>().spacing.x;
		cardsList.GetComponent<RectTransform>().sizeDelta = new Vector2(num, cardsList.GetComponent<RectTransform>().sizeDelta.y);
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
		Transform transform = weldarixButton.FindChild("board");
		Transform transform2 = bossButton.FindChild("board");
		transform.localScale = (isWeldarix ? new Vector3(1f, 1f, 1f) : new Vector3(0.9f, 0.9f, 0.9f));
		transform2.localScale = ((!isWeldarix) ? new Vector3(1f, 1f, 1f) : new Vector3(0.9f, 0.9f, 0.9f));
		transform.FindChild("bg").GetComponent<Image>().sprite = (isWeldarix ? chooseImage : unChosseImage);
		transform2.FindChild("bg").GetComponent<Image>().sprite = ((!isWeldarix) ? chooseImage : unChosseImage);
		transform.GetComponentInChildren<Text>().color = ((!isWeldarix) ? typeStrColors[0] : typeStrColors[1]);
		transform2.GetComponentInChildren<Text>().color = (isWeldarix ? typeStrColors[0] : typeStrColors[1]);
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
			StopAllCoroutines();
			StartCoroutine(ResetShowCardType());
		}
	}

	private IEnumerator ResetShowCardType()
	{
		// Assumes the children form three equal slot groups, and switches one card from each group
		// per step, 0.05 s apart.
		int num = cardsList.childCount / 3;
		for (int i = 0; i < num; i++)
		{
			CardUI component = cardsList.GetChild(i).GetComponent<CardUI>();
			component.SwitchStatus(isWeldarix);
			component = cardsList.GetChild(i + num).GetComponent<CardUI>();
			component.SwitchStatus(isWeldarix);
			component = cardsList.GetChild(i + num * 2).GetComponent<CardUI>();
			component.SwitchStatus(isWeldarix);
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
		// Card objects are created on first use only; later calls reuse the children by index, so
		// their number must match cardsID.
		if (cardsList.childCount == 0)
		{
			for (int i = 0; i < cardsID.Count; i++)
			{
				GameObject gameObject = Object.Instantiate(cardsPrefab);
				gameObject.GetComponent<Transform>().SetParent(cardsList.transform);
				gameObject.GetComponent<UIFadOutEntity>().SetFadOut(Singleton<GameState>.Instance.cardManage.GetCardLevel(cardsID[i]) > 0);
				Utility.ResetRectTransform(gameObject);
				CardUI component = gameObject.GetComponent<CardUI>();
				component.SetCardUI(cardsID[i], CardUI.InScene.CardList, isShowUpgradeInfo: true);
				allCardDict.Add(cardsID[i], component);
			}
			return;
		}
		for (int j = 0; j < cardsList.childCount; j++)
		{
			cardsList.GetChild(j).GetComponent<UIFadOutEntity>().SetFadOut(Singleton<GameState>.Instance.cardManage.GetCardLevel(cardsID[j]) > 0);
			CardUI component2 = cardsList.GetChild(j).GetComponent<CardUI>();
			component2.SetCardUI(cardsID[j], CardUI.InScene.CardList, isShowUpgradeInfo: true);
			allCardDict.Add(cardsID[j], component2);
		}
	}

	public void RefreshOneCard(int index)
	{
		CardUI component = cardsList.GetChild(index).GetComponent<CardUI>();
		component.SetCardUI(cardsID[index], CardUI.InScene.CardList, isShowUpgradeInfo: true);
	}

	public void Close()
	{
		SceneSingleton<UIManage>.Instance.HideChooseCards();
		SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("fitCards_back", isImmediate: false);
	}

	/// <summary>
	/// Sorts in descending order, but puts -1 values last.
	/// </summary>
	public static int CompareInt(int x, int y)
	{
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
