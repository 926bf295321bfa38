// Stand-in for CRI's middleware (CRI Atom): the sound source component. Sound output is a device
// that plays nothing: a started cue has no length, so a one-shot cue ends at the source's next
// Update, while a looping cue plays until it is stopped. The source keeps what the game reads back:
// its cue sheet and cue, volume, loop, and playing, paused or stopped status.
using System.Collections.Generic;
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
	public enum Status
	{
		Stop,
		PrePlaying,
		Playing,
		PlayEnd,
		Error,
	}

	public string cueSheet;
	public string cueName;
	public bool playOnStart;
	public bool use3dPositioning;
	public bool loop;
	public float volume = 1.0f;

	private readonly List<CriAtomExVoice> voices = new List<CriAtomExVoice>();
	/// <summary>The cue started last; null before any start and after Stop.</summary>
	private CriAtomExVoice lastVoice;
	private bool paused;
	private CriAtomExPlayer exPlayer;

	public CriAtomExPlayer player
	{
		get
		{
			if (exPlayer == null)
			{
				exPlayer = new CriAtomExPlayer();
			}
			return exPlayer;
		}
	}

	/// <summary>Status of the cue started last. Starting takes no preparation here, so PrePlaying never shows.</summary>
	public Status status
	{
		get
		{
			if (lastVoice == null)
			{
				return Status.Stop;
			}
			return lastVoice.ended ? Status.PlayEnd : Status.Playing;
		}
	}

	/// <summary>Milliseconds the cue started last has played.</summary>
	public long time
	{
		get { return lastVoice == null ? 0 : (long)(lastVoice.time * 1000.0f); }
	}

	private void Start()
	{
		if (playOnStart)
		{
			Play();
		}
	}

	private void Update()
	{
		foreach (CriAtomExVoice voice in voices)
		{
			if (voice.paused || voice.ended)
			{
				continue;
			}
			if (voice.loop)
			{
				voice.time += Time.deltaTime;
			}
			else
			{
				voice.ended = true;
			}
		}
		voices.RemoveAll(voice => voice.ended);
	}

	/// <summary>Starts the cue named by cueName.</summary>
	public CriAtomExPlayback Play()
	{
		// A paused source pauses what it starts, until Pause(false).
		CriAtomExVoice voice = new CriAtomExVoice(loop, paused);
		voices.Add(voice);
		lastVoice = voice;
		return new CriAtomExPlayback(voice);
	}

	public CriAtomExPlayback Play(string cueName)
	{
		this.cueName = cueName;
		return Play();
	}

	public CriAtomExPlayback Play(int cueId)
	{
		return Play();
	}

	/// <summary>Stops every cue this source started.</summary>
	public void Stop()
	{
		foreach (CriAtomExVoice voice in voices)
		{
			voice.ended = true;
		}
		voices.Clear();
		lastVoice = null;
	}

	public void Pause(bool sw)
	{
		paused = sw;
		foreach (CriAtomExVoice voice in voices)
		{
			voice.paused = sw;
		}
	}

	public bool IsPaused()
	{
		return paused;
	}
}
