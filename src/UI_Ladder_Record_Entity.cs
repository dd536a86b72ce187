/*
 * Fills one ladder match-history row: the opponent's name and avatar, the player's own avatar, and
 * the win or lose markers with the matching rank arrow.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_Ladder_Record_Entity : MonoBehaviour
{
	public Translatable opponentName;
	public Image userPhoto;
	public Image headPhoto;
	public GameObject RankUp;
	public GameObject RankDown;
	public GameObject win;
	public GameObject lose;
	public Text rankDelta;

	public void SetInfo(PVPRecord record)
	{
		opponentName.SetText(record.opponentName, false);
		this.headPhoto.sprite = SceneSingleton<UI_SpritesManager>.Instance.GetUserAvatarPhoto(record.opponentAvatar);
		this.userPhoto.sprite = SceneSingleton<UI_SpritesManager>.Instance.GetUserAvatarPhoto(Singleton<GameController>.Instance.UserAvatar);
		this.win.SetActive(record.win);
		this.lose.SetActive(!record.win);
		RankUp.SetActive(record.win);
		RankDown.SetActive(!record.win);
		// The absolute value drops the sign, so a loss of 12 shows as "12". The direction comes
		// only from RankUp or RankDown, which is chosen by record.win.
		this.rankDelta.text = Mathf.Abs(record.rankDelta).ToString();
	}
}
