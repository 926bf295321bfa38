namespace Elvezo
{
	/// <summary>
	/// The playable characters' ids, in the order of the character parameters and of GameFlowInfo's
	/// Party* fields; 0 is no character (an empty party slot).
	/// </summary>
	public enum CHARACTER_ID
	{
		ELVEZO		= 1,
		SECTIONNER	= 2,
		TSUKUSHI	= 3,
		YOMI		= 4,
		KISHIL		= 5,
		SION		= 6,
		GRIMREAPER	= 7,
	}
}
