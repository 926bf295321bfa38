/*
 * Five sort keys; Id is zero and so the default value.
 */
namespace Elvezo
{
	public enum UiSortType
	{
		Id,
		SlotNum,
		Power,
		BattleMember,
		SubMember,
	}
}
