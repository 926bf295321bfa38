/*
 * Cursor memory modes; None, the default, is zero, Action three.
 */
using System;

namespace Elvezo
{
	public enum UiCursorMemoryType
	{
		None,
		All,
		Command,
		Action,
	}
}
