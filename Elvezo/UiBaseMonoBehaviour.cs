using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
	/// <summary>
	/// Base of the UI behaviours. A window builds its parts from UI prefabs with
	/// CreateUiObjFromResCoroutine, which leaves each new part in createdUiObj, and sets createdUi
	/// once all of them stand.
	/// </summary>
	public class UiBaseMonoBehaviour : BaseMonoBehaviour
	{
		#region field

		/// <summary>
		/// Set by the window once its parts are built.
		/// </summary>
		[HideInInspector]
		public bool createdUi = false;

		/// <summary>
		/// The part built by the last CreateUiObjFromResCoroutine or CreateCharacterFrame; null when
		/// it failed.
		/// </summary>
		[HideInInspector]
		public UiObject createdUiObj = null;

		// Start of the span CheckProcessingTime is measuring; below 0 when none is open.
		private float processingStartTime = -1.0f;

		#endregion

		#region property

		private RectTransform _rectTransform = null;
		public RectTransform rectTransform
		{
			get
			{
				if( this._rectTransform == null ){ this._rectTransform = this.GetComponent<RectTransform>(); }
				return this._rectTransform;
			}
		}

		private Selectable _selectable = null;
		public Selectable selectable
		{
			get
			{
				if( this._selectable == null ){ this._selectable = this.GetComponent<Selectable>(); }
				return this._selectable;
			}
		}

		#endregion

		#region method

		/// <summary>
		/// Builds a UI object from the prefab UI/Prefab/[prefabName] under the UI object named
		/// parentName (in the root of rootType), names it objName (the prefab's name when null),
		/// and leaves it in createdUiObj. With unload, the prefab leaves the resource cache
		/// afterwards (a window building one prefab several times passes false but for the last).
		/// </summary>
		protected IEnumerator CreateUiObjFromResCoroutine( string prefabName, string parentName, string objName = null, bool unload = true, UI_ROOT_TYPE rootType = UI_ROOT_TYPE.BACK )
		{
			yield return this.StartCoroutine( this.CreateUiObjCoroutine( "UI/Prefab/" + prefabName, parentName, objName.IsNullOrEmpty() ? prefabName : objName, unload, rootType ) );
		}

		/// <summary>
		/// Builds a named frame from the prefab UI/Prefab/[prefabName] under the UI object named
		/// parentName and leaves it in createdUiObj; the prefab leaves the cache afterwards. With
		/// childParentName the frame goes under that child of the parent instead (the camp window
		/// keeps its character frames under ui_characterParent, whose CanvasGroup fades them).
		/// </summary>
		protected IEnumerator CreateCharacterFrame( string prefabName, string objName, string parentName, UI_ROOT_TYPE rootType = UI_ROOT_TYPE.BACK, string childParentName = "" )
		{
			yield return this.StartCoroutine( this.CreateUiObjCoroutine( "UI/Prefab/" + prefabName, parentName, objName, true, rootType ) );
			if( this.createdUiObj != null && !childParentName.IsNullOrEmpty() )
			{
				this.createdUiObj.transform.SetParent( this.createdUiObj.transform.parent.FindChild( childParentName ), false );
			}
		}

		private IEnumerator CreateUiObjCoroutine( string path, string parentName, string objName, bool unload, UI_ROOT_TYPE rootType )
		{
			this.createdUiObj = null;

			GameObject prefab = null;
			yield return this.StartCoroutine( ResourceLoader.LoadAsyncFromResourceCoroutine<GameObject>( path, ( key, obj ) => { prefab = obj; } ) );
			if( prefab == null )
			{
				Debug.LogError( path + " load error." );
				yield break;
			}

			this.createdUiObj = GuiManager.CreateUiObject( prefab, objName, rootType, parentName );

			if( unload ){ ResourceLoader.UnLoadFromResource( path ); }
		}

		/// <summary>
		/// Destroys every T component on this object.
		/// </summary>
		public void RemoveComponent<T>() where T : Component
		{
			T[] components = this.GetComponents<T>();
			for( int i = 0; i < components.Length; i++ )
			{
				Destroy( components[i] );
			}
		}

		/// <summary>
		/// Measures a span of work: the first call opens it, the next logs the time since then
		/// under the given name and closes it.
		/// </summary>
		protected void CheckProcessingTime( string name )
		{
			float now = Time.realtimeSinceStartup;
			if( this.processingStartTime < 0.0f )
			{
				this.processingStartTime = now;
				return;
			}
			Debug.Log( name + " : " + ( now - this.processingStartTime ).ToString( "F3" ) + " sec" );
			this.processingStartTime = -1.0f;
		}

		#endregion
	}
}
