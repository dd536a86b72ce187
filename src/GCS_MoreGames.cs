/*
 * Defines an editor-created asset holding one table of MoreGame rows, each pairing two identifier
 * strings with two button sprites.
 */
using ObtaRa;
using UnityEngine;

[System.Serializable]
public class MoreGame
{
	public string GameId;
	public string App_Id;
	public Sprite BtnSprite;
	public Sprite MoreViewSprite;
}

[System.Serializable]
public class MoreGameTable : DataTable<MoreGame> { }

[CreateAssetMenu(fileName = "moreGames", menuName = "Weldarix2/moreGames", order = 20)]
public class MoreGameDefinition : ScriptableObject
{
	[Table(typeof(MoreGame))]
	public MoreGameTable more;
}
