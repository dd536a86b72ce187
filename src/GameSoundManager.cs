using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;

/// <summary>
/// The running scene's sound manager: the level music, which slows down while the hero is dying,
/// and looping sounds such as footsteps, kept by their event path.
/// </summary>
public class GameSoundManager : SoundManager<GameSoundManager>
{
	private const float DyingPitch = 0.5f;

	private readonly Dictionary<string, EventInstance> loops = new Dictionary<string, EventInstance>();

	private void Start()
	{
		PlayBGM(BGMType.IngameRunning);
	}

	protected override void OnDestroy()
	{
		foreach (EventInstance loop in loops.Values)
		{
			loop.stop(STOP_MODE.IMMEDIATE);
		}
		loops.Clear();
		base.OnDestroy();
	}

	/// <summary>
	/// Starts the loop, replacing one already running for the same path; the caller may pause or
	/// stop it through the handle.
	/// </summary>
	public EventInstance PlayLoopSounds(string path)
	{
		StopSound(path);
		EventInstance loop = RuntimeManager.CreateInstance(path);
		loop.setPaused(muted);
		loop.start();
		loops[path] = loop;
		return loop;
	}

	public void StopSound(string path)
	{
		EventInstance loop;
		if (loops.TryGetValue(path, out loop))
		{
			loop.stop(STOP_MODE.IMMEDIATE);
			loops.Remove(path);
		}
	}

	public void PitchBGMDown()
	{
		if (playingBGM != null)
		{
			bgm.setPitch(DyingPitch);
		}
	}

	/// <summary>
	/// Back to normal speed, on the given track.
	/// </summary>
	public void PitchBGMUp(BGMType type)
	{
		PlayBGM(type);
		bgm.setPitch(1f);
	}
}
