/*
 * Shows the result of a card draw. SetShowCardsView resolves card ids to definitions, starts the
 * opening sequence and hides the buttons, while AddCard collects the card items that
 * RestShowCardsViewBtn later checks. Taps reach cards through a physics raycast in PointerUp, and
 * Update shows a pointing finger over an unexploded card after two idle seconds. Once every
 * collected card is open, the close button appears, plus the repeat button for deals. Closing
 * restores menu music, tells the lottery script and fires the tutorial event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShowCards : TouchEvent
{
	/// <summary>
	/// True when the view shows a deal. It decides whether the deal counter and the once-again
	/// button appear and where the close button sits.
	/// </summary>
	private bool IsCardDeal;
	
	public GridLayoutGroup content;
	public LotteryCardItem  cardItem;
	public Button onceAgain;
	public Button closeCardsView;
	public NewCardsSequence cardOpenning;
    public GameObject onceTimeObj;

    /// <summary>
    /// Reset by SetShowCardsView and filled through AddCard. Update reaches it through
    /// ShowFingerAnimation, so SetShowCardsView must run before the view's first frame.
    /// </summary>
    private List<LotteryCardItem> allCards;

    /// <summary>
    /// Real time of the last card tap or reset; Update measures the idle wait from it.
    /// </summary>
    private float lastPointTime;
    private bool isPlayingFingerAnimation;
	public override void PointerUp(PointerEventData eventData)
	{
		// Casts from the main camera through the release point. Only a hit whose collider object
		// has an UnopenedCard is forwarded, and only that case resets the idle timer.
		Ray ray = Camera.main.ScreenPointToRay(eventData.position);
		RaycastHit rayhit;
		if ( Physics.Raycast( ray, out rayhit ) ) 
		{
			GameObject target = rayhit.collider.gameObject;
			UnopenedCard card = target.GetComponent<UnopenedCard>();
			if(card != null)
			{
				card.OnEndClick(false,Input.mousePosition,ray);
                HideFingerAnimation();
			}
		}
	}

	public void SetShowCardsView(List<string> allCard, bool isCardDeal)
	{
		allCards = new List<LotteryCardItem>();

		List<CardDefinition> cards = new List<CardDefinition>();

		foreach (string card in allCard)
		{
			cards.Add(CardDefinitions.GetDefinitionForCardId(card));
		}

		cardOpenning.ShowCardOpenSequence(cards, null, null);
		
		this.IsCardDeal = isCardDeal;

		if (this.IsCardDeal)
		{

			int dealTimesTotal = 0;
			int dealTimesCurrent = 0;

			// The number of drawn cards picks the deal type: 1 card is a coin deal, 2 a first gem
			// deal, 3 a second gem deal. Any other count leaves the total at 0, which hides the
			// counter.
			if(allCard.Count == 1)
			{
				dealTimesTotal = GameDatas.configs.CoinDealsPerDay;
				dealTimesCurrent = Singleton<GameState>.Instance.CardDealer.RestCoinDeals;
			}
			else if(allCard.Count == 2)
			{
				dealTimesTotal = GameDatas.configs.Gem1DealsPerDay;
				dealTimesCurrent = Singleton<GameState>.Instance.CardDealer.RestGem1Deals;
			}
			else if(allCard.Count == 3)
			{
				dealTimesTotal = GameDatas.configs.Gem2DealsPerDay;
				dealTimesCurrent = Singleton<GameState>.Instance.CardDealer.RestGem2Deals;
			}

			if(dealTimesTotal>0)
			{
				// Shows used deals over total, written into the second Text child. With 5 per day
				// and 3 remaining it reads "2/5".
				onceTimeObj.GetComponentsInChildren<Text>()[1].text = ( dealTimesTotal - dealTimesCurrent) +"/"+ dealTimesTotal;
				onceTimeObj.SetActive(true);
			}
			else
			{
				onceTimeObj.SetActive(false);
			}
		}
		else
		{
			onceTimeObj.SetActive(false);
		}
		// Both buttons stay hidden until RestShowCardsViewBtn finds every card open, and the
		// finger timer restarts from now.
		this.onceAgain.gameObject.SetActive(false);

		this.closeCardsView.gameObject.SetActive(false);
        this.HideFingerAnimation();
		base.gameObject.SetActive(true);
	}

	public void AddCard(LotteryCardItem cardItem)
	{
		this.allCards.Add(cardItem);
	}

	public void RestShowCardsViewBtn()
	{
		// Returns on the first closed card, so the buttons appear only once all cards are open;
		// with an empty list they appear at once.
		foreach (LotteryCardItem card in this.allCards)
		{
			if (card.IsOpen == false)
			{
				return;
			}
		}
		this.onceAgain.gameObject.SetActive(this.IsCardDeal);
		
		Vector2 closePosition = this.closeCardsView.gameObject.GetComponent<RectTransform>().anchoredPosition;	
		// Places the close button at x 150 for deals, beside the once-again button, and at x 0
		// otherwise, keeping its y.
		this.closeCardsView.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2((IsCardDeal?150:0), closePosition.y);
		this.closeCardsView.gameObject.SetActive(true);
	}

	public void LotteryAgain()
	{
		SceneSingleton<UIManage>.Instance.HideShowCards();
		SceneSingleton<UIManage>.Instance.lotteryScript.ShowCardsViewClose(true);
	}
	
	public void CloseShowCardsView()
	{
		SoundManager<MenuSoundManager>.instance.PlayBGM(BGMType.Mainmenu);

		SceneSingleton<UIManage>.Instance.HideShowCards();

		if (SceneSingleton<UIManage>.Instance.lotteryScript != null)
		{
			SceneSingleton<UIManage>.Instance.lotteryScript.ShowCardsViewClose(false);
		}

		if (this.closeViewListenerForTutorial != null)
		{
			this.closeViewListenerForTutorial();
		}
	}
	public delegate void CloseViewEventForTutorial();

    public event ShowCards.CloseViewEventForTutorial closeViewListenerForTutorial;
	
	public void AddCloseViewListenerForTutorial(CloseViewEventForTutorial CardOpened)
	{
		// Removing first keeps a handler from being registered twice when the same delegate is
		// passed again.
		this.closeViewListenerForTutorial -= CardOpened;
		this.closeViewListenerForTutorial += CardOpened;
	}

    void Update()
    {
        // realtimeSinceStartup ignores time scale, so the two-second wait also runs while time is
        // scaled. Once the hint is shown the flag stays true, so it is not reissued each frame.
        if (!isPlayingFingerAnimation && Time.realtimeSinceStartup - lastPointTime > 2f)
            ShowFingerAnimation();
    }

    private void ShowFingerAnimation()
    {
        // Points at the first card not yet exploded. If every card has exploded, nothing is shown
        // and the flag stays false, so Update tries again on each frame.
        LotteryCardItem finger = allCards.Find(x => !x.IsCardExplode);
        if(finger!=null)
        {
            isPlayingFingerAnimation = true;
            SceneSingleton<UIManage>.Instance.ShowFingerAnimation(finger.GetComponent<RectTransform>().position);
        }
        
    }

    private void HideFingerAnimation()
    {
        // Restarting the idle clock here means the hint waits another two seconds after every tap
        // or view reset.
        lastPointTime = Time.realtimeSinceStartup;
        isPlayingFingerAnimation = false;
        SceneSingleton<UIManage>.Instance.HideFingerAnimation();
    }
}
