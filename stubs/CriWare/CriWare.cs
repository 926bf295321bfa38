// Stand-in for CRI's middleware (CRIWARE): the shared settings of its sound and file-system parts.
// Holds only the members the game calls.
using UnityEngine;

public static class CriWare
{
	/// <summary>Root of the files the middleware reads: the engine's streaming-assets folder.</summary>
	public static string streamingAssetsPath
	{
		get { return Application.streamingAssetsPath; }
	}
}
