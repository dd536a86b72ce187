/*
 * Draws one day of the sign-in calendar. Init lays out the entry from the day's first reward,
 * using either a card layout with a translated name or an amount layout with a number, and picks
 * the reward sprite. SetState tints the whole entry white or gray by claim status and shows the
 * tick only for claimed days.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SigninEntry : MonoBehaviour {
	public GameObject cardBg;
	public GameObject otherBg;
	public GameObject tick;
	public Translatable itemText;
	public Text amountText;
	public Vector2 cardNumberRectSize;
	public Vector2 otherNumberRectSize;
	
	public Image rewardImage;
	public Image numberEntry;
	public Sprite[] numberSprites;

	public Sprite Sprite_COIN;
	public Sprite Sprite_GEM;
	public Sprite Sprite_POINTS;
	
	public void Init(int index, List<ResourceContent> rewards)
	{
		// Only the first reward of the day is drawn; an empty list throws here.
		ResourceContent first = rewards[0];
		bool cardReward = isCardReward(first.type);
		
		
		if (cardReward) 
		{
			this.cardBg.SetActive(true);
			this.otherBg.SetActive(false);
			this.itemText.SetTranslate(GetRewardNameKey(first.type), false);
			
			this.itemText.gameObject.SetActive(true);
			this.amountText.gameObject.SetActive(false);
			this.numberEntry.GetComponent<RectTransform>().sizeDelta = this.cardNumberRectSize;
			// Day sprites are offset by one, so day index 0 uses numberSprites[1], and the array
			// needs at least index + 2 entries.
			this.numberEntry.sprite = this.numberSprites [index + 1];
		} else 
		{
			this.cardBg.SetActive(false);
			this.otherBg.SetActive(true);
			
			this.itemText.gameObject.SetActive(false);
			this.amountText.text = first.amount.ToString();
			this.amountText.gameObject.SetActive(true);
			this.numberEntry.GetComponent<RectTransform>().sizeDelta = this.otherNumberRectSize;
			this.numberEntry.sprite = this.numberSprites [index + 1];
		}
		
		this.rewardImage.sprite = GetRewardSprite(first.type);
	}
	
	private string GetRewardNameKey(ResourceType type)
	{
		switch(type)
		{
		// Keys exist only for these five card kinds; any other type gets an empty key.
		case ResourceType.RANDOM_CARD: return "UI.PvPShop.Name.AllCard";
		case ResourceType.COMMON_CARD: return "UI.PvPShop.Name.CommonCard";
		case ResourceType.RARE_CARD: return "UI.PvPShop.Name.RareCard";
		case ResourceType.RARE_OR_EPIC_CARD: return "UI.PvPShop.Name.RareEpicCard";
		case ResourceType.EPIC_CARD: return "UI.PvPShop.Name.EpicCard";
		}
		
		return string.Empty;
	}
	
	private Sprite GetRewardSprite(ResourceType type)
	{
		switch(type)
		{
		// Coins, gems and points use this entry's own sprites; every other type comes from the
		// shared sprite manager.
		case ResourceType.COINS: return Sprite_COIN;
		case ResourceType.GEMS: return Sprite_GEM;
		case ResourceType.POINTS: return Sprite_POINTS;
		}
		
		return SceneSingleton<UI_SpritesManager>.Instance.GetResourceSprite(type);
	}
	/// <summary>
	/// A type counts as a card when its value shares any bit with the card group's value.
	/// </summary>
	private bool isCardReward(ResourceType type)
	{
		// Every card type carries the card group's bit.
		return ((int)type & (int)ResourceTypeGroup.CardsType) != 0;
	}
	
	public void SetState(bool claimed, bool canClaim = false)
	{
		// Takes inactive children too, so hidden parts already carry the right tint when shown
		// later. Claimed and claimable entries are white and all others gray.
		Image[] images = base.GetComponentsInChildren<Image>(true);
		if(claimed || canClaim)
		{
			foreach(Image image in images)
			{
				image.color = Color.white;
			}
		}
		else
		{
			foreach(Image image in images)
			{
				image.color = Color.gray;
			}
		}
		
		Text[] texts = base.GetComponentsInChildren<Text>(true);
		if(claimed || canClaim)
		{
			foreach(Text text in texts)
			{
				text.color = Color.white;
			}
		}
		else
		{
			foreach(Text text in texts)
			{
				text.color = Color.gray;
			}
		}

		this.tick.gameObject.SetActive(claimed);
	}
}
