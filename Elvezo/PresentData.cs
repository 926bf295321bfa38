/*
 * Holds the list of lot tables that make up one present record.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Elvezo
{
	/// <summary>
	/// PRESENT
	/// </summary>
	public class PresentData
	{
		public List<LotTable> tableList;
	}
}
