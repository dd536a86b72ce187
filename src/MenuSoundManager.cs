/// <summary>
/// The menu scene's sound manager; the menu music starts with the scene.
/// </summary>
public class MenuSoundManager : SoundManager<MenuSoundManager>
{
	private void Start()
	{
		PlayBGM(BGMType.Mainmenu);
	}
}
