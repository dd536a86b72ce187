using FMOD.Studio;
using FMODUnity;
using UnityEngine;

/// <summary>
/// The sound player of a scene, reached through SoundManager&lt;T&gt;.instance while that scene's
/// manager exists (null otherwise). It plays one background track at a time and one-shot sounds;
/// the player's sound setting mutes both.
/// </summary>
public abstract class SoundManager<T> : MonoBehaviour where T : SoundManager<T>
{
	public static T instance;

	[EventRef]
	public string mainmenuBGM = "event:/music/mainmenu";
	[EventRef]
	public string ingameRunningBGM = "event:/music/ingame_running";
	[EventRef]
	public string feverBGM = "event:/music/fever";

	protected EventInstance bgm;
	protected bool muted;
	protected BGMType? playingBGM;

	protected virtual void Awake()
	{
		instance = (T)this;
		muted = !Singleton<GameController>.Instance.MusicEnable;
	}

	protected virtual void OnDestroy()
	{
		StopBGM();
		if (instance == this)
		{
			instance = null;
		}
	}

	public void PlaySoundOnce(string path)
	{
		if (!muted && !string.IsNullOrEmpty(path))
		{
			RuntimeManager.PlayOneShot(path);
		}
	}

	/// <summary>
	/// Starting the track already playing does nothing; another one replaces it.
	/// </summary>
	public void PlayBGM(BGMType type)
	{
		if (playingBGM == type)
		{
			return;
		}
		StopBGM();
		playingBGM = type;
		bgm = RuntimeManager.CreateInstance(GetBGMPath(type));
		bgm.setPaused(muted);
		bgm.start();
	}

	/// <summary>
	/// Muting pauses the background track and silences new sounds until unmuted.
	/// </summary>
	public void SetMute(bool mute)
	{
		muted = mute;
		if (playingBGM != null)
		{
			bgm.setPaused(mute);
		}
	}

	protected void StopBGM()
	{
		if (playingBGM != null)
		{
			bgm.stop(STOP_MODE.IMMEDIATE);
			playingBGM = null;
		}
	}

	private string GetBGMPath(BGMType type)
	{
		switch (type)
		{
			case BGMType.IngameRunning:
				return ingameRunningBGM;
			case BGMType.FeverMusic:
				return feverBGM;
			default:
				return mainmenuBGM;
		}
	}
}
