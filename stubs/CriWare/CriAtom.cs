// Stand-in for CRI's middleware (CRI Atom): the table of cue sheets the game registers.
// Sound output is a device that plays nothing, so a cue sheet is kept as the record of what was
// added; its files are not read.
using System.Collections.Generic;

public static class CriAtom
{
	private static readonly Dictionary<string, CriAtomCueSheet> cueSheets = new Dictionary<string, CriAtomCueSheet>();

	/// <summary>Registers a cue sheet under name; an existing one of that name is kept.</summary>
	public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder)
	{
		CriAtomCueSheet cueSheet;
		if (!cueSheets.TryGetValue(name, out cueSheet))
		{
			cueSheet = new CriAtomCueSheet(acbFile, awbFile);
			cueSheets.Add(name, cueSheet);
		}
		return cueSheet;
	}

	/// <summary>The cue sheet registered under name, or null.</summary>
	public static CriAtomCueSheet GetCueSheet(string name)
	{
		CriAtomCueSheet cueSheet;
		if (name == null || !cueSheets.TryGetValue(name, out cueSheet))
		{
			return null;
		}
		return cueSheet;
	}

	public static void RemoveCueSheet(string name)
	{
		if (name != null)
		{
			cueSheets.Remove(name);
		}
	}
}

/// <summary>A registered cue sheet: the files it was added from.</summary>
public sealed class CriAtomCueSheet
{
	public readonly string acbFile;
	public readonly string awbFile;

	internal CriAtomCueSheet(string acbFile, string awbFile)
	{
		this.acbFile = acbFile;
		this.awbFile = awbFile;
	}
}
