// Stand-in for CRI's middleware (CRI Atom Ex): the sound device's playbacks, player, listener and
// categories. Sound output is a device that plays nothing; a playback keeps the state the game
// reads back (playing, paused, removed). Holds only the members the game calls.

public static class CriAtomEx
{
	public enum ResumeMode
	{
		AllPlayback,
	}

	/// <summary>Registers the sound project's settings file; the silent device has none to apply.</summary>
	public static void RegisterAcf(CriFsBinder binder, string acfPath)
	{
	}
}

public static class CriAtomExCategory
{
	/// <summary>Sets an AISAC control of a category; the silent device has no effect to drive.</summary>
	public static void SetAisac(int categoryIndex, int controlId, float value)
	{
	}
}

/// <summary>The listener that positional sound is heard from; nothing is heard on this device.</summary>
public sealed class CriAtomEx3dListener
{
	public void SetPosition(float x, float y, float z)
	{
	}

	public void SetDistanceFactor(float distanceFactor)
	{
	}

	public void Update()
	{
	}

	public void Dispose()
	{
	}
}

/// <summary>The player behind a CriAtomSource.</summary>
public sealed class CriAtomExPlayer
{
	public void Set3dListener(CriAtomEx3dListener listener)
	{
	}
}

/// <summary>
/// Handle to one started cue. The default value stands for no playback and reads as Removed.
/// </summary>
public struct CriAtomExPlayback
{
	public enum Status
	{
		Playing,
		Removed,
	}

	private readonly CriAtomExVoice voice;

	internal CriAtomExPlayback(CriAtomExVoice voice)
	{
		this.voice = voice;
	}

	public Status GetStatus()
	{
		return (voice == null || voice.ended) ? Status.Removed : Status.Playing;
	}

	public bool IsPaused()
	{
		return voice != null && !voice.ended && voice.paused;
	}

	public void Pause()
	{
		if (voice != null)
		{
			voice.paused = true;
		}
	}

	public void Resume(CriAtomEx.ResumeMode mode)
	{
		if (voice != null)
		{
			voice.paused = false;
		}
	}

	public void Stop(bool ignoresReleaseTime)
	{
		if (voice != null)
		{
			voice.ended = true;
		}
	}
}

/// <summary>State of one started cue, shared by its source and every copy of its playback.</summary>
internal sealed class CriAtomExVoice
{
	public readonly bool loop;
	public bool paused;
	public bool ended;
	/// <summary>Seconds played, not counting pauses.</summary>
	public float time;

	public CriAtomExVoice(bool loop, bool paused)
	{
		this.loop = loop;
		this.paused = paused;
	}
}
