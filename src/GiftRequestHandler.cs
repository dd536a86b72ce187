using System;
using System.Collections.Generic;
using Weldarix.JSON;

public class GiftRequestHandler{

	private readonly TimeManager tmngr;
	/// <summary>
	/// Keyed by SocialUserInformation, so repeat lookups depend on how that type defines equality.
	/// </summary>
	private readonly Dictionary<SocialUserInformation, DateTime> lastRequestSent = new Dictionary<SocialUserInformation, DateTime>();
	
	public GiftRequestHandler(TimeManager timeManager)
	{
		this.tmngr = timeManager;
	}
	
	public void LoadCooldownsFromJson(JSONObject json)
	{
	}

	//returns when the last request was sent to the user, or DateTime(0) if never
	public DateTime GetLastRequestSentTime(SocialUserInformation	id)
	{
		return lastRequestSent.ContainsKey(id) ? lastRequestSent[id] : new DateTime(0);
	}

	//is the request cooldown for this user still running?
	public bool HasCooldownActive(SocialUserInformation id)
	{
		//it doesn't exist and thus there is no valid cooldown
		if(!lastRequestSent.ContainsKey(id))
			return false;

		DateTime lastRequest = lastRequestSent[id];
		TimeSpan t = tmngr.GetCurrentTime().Subtract(lastRequest);
		// Sixty minutes from the stored time; a request at 10:00 is blocked until 11:00.
		return t.TotalMinutes < 60;
	}
	
	public void SendGiftRequestToUser(SocialUserInformation id)
	{
		if(HasCooldownActive(id))
			return;

		GameController.Instance.ServerHandler.SendGiftRequest(id, RequestServerResponse );
		// The timestamp is stored as soon as the request is handed to the server, not in the
		// response callback, so a failed request still blocks that friend for the full hour.
		lastRequestSent[id] = tmngr.GetCurrentTime();
	}

	public void ClearCooldowns()
	{
		// Clearing lets every friend be asked again at once.
		lastRequestSent.Clear();
	}

	protected void RequestServerResponse(string userId, bool status)
	{
		Logger.Log("sending request to "+userId + (status ? " succeeded." : " failed."));
	}
}
