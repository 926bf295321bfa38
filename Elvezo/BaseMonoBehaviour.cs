using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// Base of the game's behaviours: the components they read by name are looked up once and
	/// kept.
	/// </summary>
	public class BaseMonoBehaviour : MonoBehaviour
	{
		#region property

		private Animator _animator = null;
		/// <summary>
		/// The Animator on this object or, for a character whose model is a child, in its
		/// children. While none exists, every read searches again.
		/// </summary>
		public Animator animator
		{
			get
			{
				if( this._animator == null ){ this._animator = this.GetComponentInChildren<Animator>(); }
				return this._animator;
			}
		}

		private Rigidbody _rigidbody = null;
		/// <summary>
		/// The Rigidbody on this object; while none exists, every read searches again.
		/// </summary>
		public Rigidbody rigidbody
		{
			get
			{
				if( this._rigidbody == null ){ this._rigidbody = this.GetComponent<Rigidbody>(); }
				return this._rigidbody;
			}
		}

		private Collider _collider = null;
		/// <summary>
		/// The Collider on this object; while none exists, every read searches again.
		/// </summary>
		public Collider collider
		{
			get
			{
				if( this._collider == null ){ this._collider = this.GetComponent<Collider>(); }
				return this._collider;
			}
		}

		#endregion
	}
}
