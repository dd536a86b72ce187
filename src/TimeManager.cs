using System;

/// <summary>
/// The game's clock: the device clock moved by the offset to the server's time once the server has
/// told it.
/// </summary>
public class TimeManager
{
	private TimeSpan serverOffset = TimeSpan.Zero;

	public DateTime GetCurrentTime()
	{
		return DateTime.Now + serverOffset;
	}

	/// <summary>
	/// Called with the time the server reported, so later reads follow the server's clock.
	/// </summary>
	public void SetServerTime(DateTime serverTime)
	{
		serverOffset = serverTime - DateTime.Now;
	}
}
