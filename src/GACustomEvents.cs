/// <summary>
/// Names of the custom analytics events sent from the settings view.
/// </summary>
public static class GACustomEvents
{
	public enum CustomEventsType
	{
		setting_player_avatar,
		setting_sound,
		setting_push,
		setting_facebook,
		setting_wechat,
		setting_rename,
		setting_cdkey,
		setting_creater,
		setting_secret,
	}
}
