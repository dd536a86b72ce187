/*
 * Shows the sign-in calendar and its claim button. Awake fills the entries from the configured
 * rewards once, and each OnEnable recolours them from the game state's sign-in count and today's
 * flag. A claim goes to the server; on success the rewards are shown and the main menu rechecks
 * its sign-in state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SigninPanel : MonoBehaviour {
	public Button claimButton;
	public Translatable claimText;
	
	public SigninEntry[] currentEntries;
	
	private void Awake()
	{
		int index = 0;
		foreach (var rewards in GameDatas.signinGifts.GetSigninRewards()) 
		{
			// Rewards beyond the number of entries are skipped, and entries beyond the number of
			// rewards are hidden by the loop below.
			if(index < this.currentEntries.Length)
			{
				this.currentEntries[index].Init (index, rewards);
			}

			index++;
		}
		
		for(;index<currentEntries.Length; index++)
		{
			this.currentEntries[index].gameObject.SetActive(false);
		}
	}
	
	private void OnEnable()
	{
		this.CheckCurrentEntriesState();
		this.CheckCurrentButtonState();
	}
	
	private void CheckCurrentEntriesState()
	{
		int cached = Singleton<GameState>.Instance.CurrentSigninCount;
		bool hasSignined = Singleton<GameState>.Instance.HasTodaySignined;

		// After a full cycle with no sign-in today, the count wraps to 0, so a new cycle starts on
		// the first entry. Once today is signed the count is kept, so a finished cycle shows every
		// entry claimed.
		if(!hasSignined && cached >= currentEntries.Length)
		{
			cached = 0;
		}

		// Entries before the count are claimed, and the entry at the count is claimable only if
		// today is not signed. With count 3 and no sign-in today, entries 0 to 2 are ticked, entry
		// 3 is white and the rest are gray.
		for (int i = 0; i < this.currentEntries.Length; i++)
		{	
			if(i == cached)
			{
				bool currentCanClaim = hasSignined ? false : true;
				this.currentEntries[i].SetState(i < cached, currentCanClaim);
			}
			else
			{
				this.currentEntries[i].SetState(i < cached);
			}
		}
	}
	
	private void CheckCurrentButtonState()
	{
		bool hasSignined = Singleton<GameState>.Instance.HasTodaySignined;
		this.claimButton.interactable = !hasSignined;
		this.claimText.SetTranslate(hasSignined ? "Sign.Claimed" : "Sign.Claim", false);
		
		// An ad is requested every time the panel is enabled, whatever the claim state.
		Singleton<AdvertisementManager>.Instance.PlayAd(AdId.signin, null);
	}
	
	public void OnClaimClicked()
	{
		Singleton<GameController>.Instance.ServerHandler.ClaimSigninReward(this.ClaimCallback);
	}
	 
	private void ClaimCallback(bool success, List<ResourceContent> rewards)
	{
		// A failed claim shows nothing and leaves the panel as it was.
		if (success)
		{
			SceneSingleton<UIManage>.Instance.ShowAward (rewards, null);

			if (SceneSingleton<UIManage>.Instance.mainMenuScript != null)
			{
				SceneSingleton<UIManage>.Instance.mainMenuScript.CheckSigninState();
			}
		}
	}
	
	public void OnCloseClicked()
	{
		SceneSingleton<UIManage>.Instance.HideSigninView();
	}
}
