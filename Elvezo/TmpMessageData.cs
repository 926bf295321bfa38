/*
 * Groups five message strings; each field is null until it is set.
 */
namespace Elvezo
{
	public struct TmpMessageData
	{
		public string name;
		public string shortName;
		public string desc;
		public string sublimationName;
		public string sublimationDesc;

	}
}
