/*
 * Carries two flags for a field event: isBattle and isEncounter.
 */
using UnityEngine;
using Elvezo;

namespace Elvezo
{
	//////////////////////////////////////////////////////

	public struct FieldEvent
	{
		public bool isBattle;
		public bool isEncounter;
	}
}
