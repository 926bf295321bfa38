/*
 * Keeps a singleton registry of live BaseObject instances, filled and emptied from their Awake and
 * OnDestroy. Initialize must run first, because it creates the list; before that the list is null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
	public class BaseObjectManager : SingletonMonoBehaviour<BaseObjectManager>
	{
		#region field

		private List<BaseObject> baseObjectList;

		#endregion

		#region method

		public static void Initialize()
		{
			var self = BaseObjectManager.Instance;

			// The list is presized to 256 entries. Calling Initialize again discards every
			// registered object.
			self.baseObjectList = new List<BaseObject>( 256 );
		}

		public static void Add( BaseObject baseObject )
		{
			var self = BaseObjectManager.Instance;
			// Duplicates are not checked, and Remove takes out only the first match.
			if( self != null ){ self.baseObjectList.Add( baseObject ); }
		}

		public static void Remove( BaseObject baseObject )
		{
			var self = BaseObjectManager.Instance;
			if( self != null ){ self.baseObjectList.Remove( baseObject ); }
		}

		public static List<BaseObject> GetList()
		{
			var self = BaseObjectManager.Instance;
			// Returns the live list itself, so changes made by callers alter the registry.
			return self.baseObjectList;
		}

		public static BaseObject GetBaseObject( string objName )
		{
			var self = BaseObjectManager.Instance;

			BaseObject baseObject = null;
			// Linear scan that returns the first object whose GameObject name matches, or null if
			// none does.
			for( int i = 0; i < self.baseObjectList.Count; i++ )
			{
				if( self.baseObjectList[i].name == objName )
				{
					baseObject = self.baseObjectList[i];
					break;
				}
			}

			return baseObject;
		}
		#endregion
	}
}
