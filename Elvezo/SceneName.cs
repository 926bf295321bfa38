using System.Collections.Generic;

namespace Elvezo
{
	/// <summary>
	/// Names of the game's map scenes.
	/// </summary>
	public static class SceneName
	{
		/// <summary>
		/// Every map of DebugSceneChanger's jump table, once each, in table order.
		/// </summary>
		public static string[] names
		{
			get
			{
				List<string> list = new List<string>();
				for( int i = 0; i < DebugSceneChanger.attributes.Length; i++ )
				{
					string map = DebugSceneChanger.attributes[i].Map;
					if( !list.Contains( map ) ){ list.Add( map ); }
				}
				return list.ToArray();
			}
		}
	}
}
