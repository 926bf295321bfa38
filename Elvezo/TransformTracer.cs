using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// 対象のTransformの位置・角度・拡縮に毎フレーム追従させるコンポーネント。
	/// Tracing ends when the target is destroyed; the object stays where it was last put.
	/// </summary>
	public class TransformTracer : BaseMonoBehaviour
	{
		private Transform target = null;
		private Vector3 offsetPos;
		private Vector3 offsetAngle;
		private Vector3 offsetScale;
		private bool tracePos;
		private bool traceAngle;
		private bool traceScale;
		private bool isWorldOffset;

		/// <summary>
		/// 追従を開始する。offsetPos is added in world axes when isWorldOffset is set, otherwise
		/// in the target's own axes; offsetAngle is added to the target's angles and offsetScale to
		/// its world scale.
		/// </summary>
		public void StartTrace( Transform target, Vector3 offsetPos, Vector3 offsetAngle, Vector3 offsetScale, bool tracePos, bool traceAngle, bool traceScale, bool isWorldOffset )
		{
			this.target = target;
			this.offsetPos = offsetPos;
			this.offsetAngle = offsetAngle;
			this.offsetScale = offsetScale;
			this.tracePos = tracePos;
			this.traceAngle = traceAngle;
			this.traceScale = traceScale;
			this.isWorldOffset = isWorldOffset;
			this.Trace();
		}

		/// <summary>
		/// Runs after the target's animation and movement of this frame.
		/// </summary>
		void LateUpdate()
		{
			this.Trace();
		}

		private void Trace()
		{
			// A destroyed target compares equal to null; the reference is dropped for good.
			if( this.target == null )
			{
				this.target = null;
				return;
			}

			if( this.tracePos )
			{
				this.transform.position = this.target.position + ( this.isWorldOffset ? this.offsetPos : this.target.rotation * this.offsetPos );
			}
			if( this.traceAngle )
			{
				this.transform.eulerAngles = this.target.eulerAngles + this.offsetAngle;
			}
			if( this.traceScale )
			{
				this.transform.localScale = this.target.lossyScale + this.offsetScale;
			}
		}
	}
}
