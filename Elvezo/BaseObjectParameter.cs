/*
 * Serializable base holding the id, unique id and script path shared by the object parameter
 * types.
 */
using UnityEngine;

namespace Elvezo
{
	[System.Serializable]
	public class BaseObjectParameter
	{
		public	string										id;											// オブジェクトID

		public  string                                      uniqueId;                                   // ユニークID

		public	string										script;										// スクリプト
	}
}
