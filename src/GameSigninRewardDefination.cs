/*
 * Editor asset "signinGifts" of reward rows keyed by 签到日期. SigninGifts groups rows sharing a 签到日期,
 * so one day can give several rewards.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "signinGifts", menuName = "Weldarix2/signinGifts", order = 13)]
public class GameSigninRewardDefination : ScriptableObject
{
	[ObtaRa.Table(typeof(GameSigninReward))]
	public GameSigninRewardTable 签到奖励;

	[System.Serializable]
	public class GameSigninRewardTable : ObtaRa.DataTable<GameSigninReward> { }

	[System.Serializable]
	public class GameSigninReward
	{
		public int 签到日期;
		public ResourceType 奖励类型;
		public string 奖励ID;
		public int 奖励数量;
	}

}
