namespace Elvezo
{
	/// <summary>
	/// Reasons a character's colliders are switched (BaseCharacter.EnableColliderFlag and
	/// DisableColliderFlag): SYSTEM lets the field collider be on, BATTLE puts the character on its
	/// battle collider.
	/// </summary>
	public enum COLLIDER_FLAG
	{
		SYSTEM = 0,
		BATTLE,
	}
}
