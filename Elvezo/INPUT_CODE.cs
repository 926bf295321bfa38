namespace Elvezo
{
	/// <summary>
	/// Command names that InputManager.GetButtonDown and the other input reads take.
	/// </summary>
	public static class INPUT_CODE
	{
		public const string Circle = "Circle";
		public const string Cross = "Cross";

		/// <summary>
		/// Every command InputManager binds (its keyBind names), the keys an event script may wait
		/// on.
		/// </summary>
		public static readonly string[] names =
		{
			Circle, Cross, "Square", "Triangle", "RightShoulder", "LeftShoulder", "Start", "Select", "RightStickR", "RightStickL", "R3",
		};
	}
}
