/*
 * Three ID kinds with explicit values zero, one and two.
 */
namespace Elvezo
{
	public enum TypeId
	{
		CHARA_ID	= 0,
		UNIQUE_ID	= 1,
		GIMMICK		= 2,
	}
}
