using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// Setting single components of a Transform's position, rotation and scale.
	/// </summary>
	public static class TransformExtension
	{
		#region position

		public static void SetPosition( this Transform transform, float x, float y, float z )
		{
			transform.position = new Vector3( x, y, z );
		}

		/// <summary>
		/// Keeps z.
		/// </summary>
		public static void SetPosition( this Transform transform, float x, float y )
		{
			transform.position = new Vector3( x, y, transform.position.z );
		}

		public static void SetPositionY( this Transform transform, float y )
		{
			Vector3 pos = transform.position;
			pos.y = y;
			transform.position = pos;
		}

		/// <summary>
		/// The position on the ground plane (x, z).
		/// </summary>
		public static Vector2 GetV2PositionXZ( this Transform transform )
		{
			Vector3 pos = transform.position;
			return new Vector2( pos.x, pos.z );
		}

		public static void ClampLocalPositionY( this Transform transform, float min, float max )
		{
			Vector3 pos = transform.localPosition;
			pos.y = Mathf.Clamp( pos.y, min, max );
			transform.localPosition = pos;
		}

		/// <summary>
		/// True when the position lies in front of the transform on the ground plane: within
		/// angle degrees of its forward on either side.
		/// </summary>
		public static bool FrontCheck( this Transform transform, ref Vector3 position, float angle )
		{
			Vector3 toPos = position - transform.position;
			toPos.y = 0.0f;
			Vector3 forward = transform.forward;
			forward.y = 0.0f;
			return Vector3.Angle( forward, toPos ) <= angle;
		}

		#endregion

		#region rotation

		/// <summary>
		/// Turns toward the rotation by the fraction t (1 turns all the way).
		/// </summary>
		public static void SlerpRotate( this Transform transform, Quaternion rotation, float t )
		{
			transform.rotation = Quaternion.Slerp( transform.rotation, rotation, t );
		}

		public static void SetEulerAngles( this Transform transform, float x, float y, float z )
		{
			transform.eulerAngles = new Vector3( x, y, z );
		}

		public static void SetEulerAnglesY( this Transform transform, float y )
		{
			Vector3 angles = transform.eulerAngles;
			angles.y = y;
			transform.eulerAngles = angles;
		}

		public static void SetEulerAnglesZ( this Transform transform, float z )
		{
			Vector3 angles = transform.eulerAngles;
			angles.z = z;
			transform.eulerAngles = angles;
		}

		#endregion

		#region scale

		public static void SetLocalScale( this Transform transform, float x, float y, float z )
		{
			transform.localScale = new Vector3( x, y, z );
		}

		public static void SetLocalScaleX( this Transform transform, float x )
		{
			Vector3 scale = transform.localScale;
			scale.x = x;
			transform.localScale = scale;
		}

		public static void SetLocalScaleY( this Transform transform, float y )
		{
			Vector3 scale = transform.localScale;
			scale.y = y;
			transform.localScale = scale;
		}

		public static void SetLocalScaleZ( this Transform transform, float z )
		{
			Vector3 scale = transform.localScale;
			scale.z = z;
			transform.localScale = scale;
		}

		#endregion
	}
}
