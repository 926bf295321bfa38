using System.Collections;
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// 座標移動と回転を毎フレーム進めるコンポーネント。One move and one spin can run at the same
	/// time; both stop while the game is paused or selfPause is set.
	/// </summary>
	public class MovingTransformControl : BaseMonoBehaviour
	{
		#region constant field

		/// <summary>
		/// With useGravity the ground is searched from this height above the object, over this
		/// length downward.
		/// </summary>
		private const float GROUND_CHECK_HEIGHT = 1.0f;
		private const float GROUND_CHECK_LENGTH = 2.0f;

		private const string MOVE_MOTION = "f_walkLoop";
		private const string END_MOTION = "f_idleLoop";

		#endregion

		#region property

		public bool moving { get; private set; }
		public bool spinning { get; private set; }

		/// <summary>
		/// 移動先。y is only used by the XYZ moves.
		/// </summary>
		public float toX { get; private set; }
		public float toZ { get; private set; }

		/// <summary>
		/// The running move leaves the height to the ground instead of carrying it.
		/// </summary>
		public bool useGravity { get; private set; }

		#endregion

		#region field

		public bool selfPause = false;

		private float toY;
		private float moveSpeed;
		private bool isMoveY;
		private bool isMoveMotion;
		private string moveEndMotion;

		private float spinSpeed;
		private bool isSpinYaw;
		private float spinYawRest;
		private Quaternion spinToRotation;
		private bool isSpinGravity;

		private int hitGroundLayerMask = 0;

		#endregion

		#region method

		private bool IsPause()
		{
			return this.selfPause || Pauser.isPause;
		}

		void Update()
		{
			if( this.IsPause() ){ return; }

			if( this.spinning ){ this.UpdateSpin(); }
			if( this.moving ){ this.UpdateMove(); }
		}

		#region 移動

		/// <summary>
		/// XZ平面上で (x, z) へ移動する。With useGravity the height follows the ground, otherwise it
		/// stays as it is. isNext lets this move replace a running one; without it the request is
		/// dropped while moving. isMotion walks during the move and plays endMotion (idle when
		/// empty) on arrival.
		/// </summary>
		public void MoveToPos( float speed, float x, float z, bool useGravity = true, bool isNext = true, string endMotion = null, bool isMotion = false )
		{
			this.StartMove( speed, x, this.transform.position.y, z, false, useGravity, isNext, endMotion, isMotion );
		}

		/// <summary>
		/// (x, y, z) へ直線移動する。With useGravity only x and z are reached and the height
		/// follows the ground.
		/// </summary>
		public void MoveToPos( float speed, float x, float y, float z, bool useGravity = false, bool isNext = true, string endMotion = null, bool isMotion = false )
		{
			this.StartMove( speed, x, y, z, true, useGravity, isNext, endMotion, isMotion );
		}

		private void StartMove( float speed, float x, float y, float z, bool isMoveY, bool useGravity, bool isNext, string endMotion, bool isMotion )
		{
			if( this.moving && !isNext ){ return; }

			this.moveSpeed = speed;
			this.toX = x;
			this.toY = y;
			this.toZ = z;
			this.isMoveY = isMoveY && !useGravity;
			this.useGravity = useGravity;
			this.isMoveMotion = isMotion;
			this.moveEndMotion = endMotion;
			this.moving = true;

			if( isMotion ){ this.ChangeOwnerMotion( MOVE_MOTION ); }

			// A speed of zero or less arrives at once.
			if( speed <= 0.0f ){ this.UpdateMove(); }
		}

		private void UpdateMove()
		{
			Vector3 position = this.transform.position;
			float step = ( this.moveSpeed > 0.0f ) ? ( this.moveSpeed * Time.deltaTime ) : float.MaxValue;
			bool arrived;

			Vector3 to = new Vector3( this.toX, this.isMoveY ? this.toY : position.y, this.toZ );
			Vector3 rest = to - position;
			float restLength = rest.magnitude;
			arrived = ( restLength <= step );
			position = arrived ? to : ( position + rest * ( step / restLength ) );

			if( this.useGravity ){ this.FollowGround( ref position ); }
			this.transform.position = position;

			if( arrived )
			{
				this.moving = false;
				if( this.isMoveMotion )
				{
					this.ChangeOwnerMotion( string.IsNullOrEmpty( this.moveEndMotion ) ? END_MOTION : this.moveEndMotion );
				}
			}
		}

		public void MoveCancel()
		{
			this.moving = false;
		}

		#endregion

		#region 回転

		/// <summary>
		/// (x, z) を向くように回転する(speed は度/秒)。isRes keeps the turn about the vertical axis
		/// (the XZ forms always do); useGravity keeps the feet on the ground while turning; isNext
		/// lets this spin replace a running one; isShortest turns about the vertical axis the
		/// shorter way, otherwise always to the right (other turns take the shorter way).
		/// </summary>
		public void SpinToPos( float speed, float x, float z, bool isRes = true, bool useGravity = false, bool isNext = true, bool isShortest = true )
		{
			Vector3 from = this.transform.position;
			this.StartSpinToPos( speed, from, new Vector3( x, from.y, z ), true, useGravity, isNext, isShortest );
		}

		public void SpinToPos( float speed, float x, float y, float z, bool isRes = true, bool useGravity = false, bool isNext = true, bool isShortest = true )
		{
			this.StartSpinToPos( speed, this.transform.position, new Vector3( x, y, z ), isRes, useGravity, isNext, isShortest );
		}

		/// <summary>
		/// fromPos から見た (x, z) の方向を向く(fromPos may be where the object is going to be).
		/// </summary>
		public void SpinToPos( float speed, Vector3 fromPos, float x, float z, bool isRes = true, bool useGravity = false, bool isNext = true, bool isShortest = true )
		{
			this.StartSpinToPos( speed, fromPos, new Vector3( x, fromPos.y, z ), true, useGravity, isNext, isShortest );
		}

		public void SpinToPos( float speed, Vector3 fromPos, float x, float y, float z, bool isRes = true, bool useGravity = false, bool isNext = true, bool isShortest = true )
		{
			this.StartSpinToPos( speed, fromPos, new Vector3( x, y, z ), isRes, useGravity, isNext, isShortest );
		}

		/// <summary>
		/// SpinToPos を開始し、回転が終わるまで待つ。
		/// </summary>
		public IEnumerator SpinToPosCoroutine( float speed, Vector3 fromPos, float x, float y, float z, bool isRes = true, bool useGravity = false, bool isNext = true, bool isShortest = true )
		{
			this.SpinToPos( speed, fromPos, x, y, z, isRes, useGravity, isNext, isShortest );
			while( this.spinning )
			{
				yield return 0;
			}
		}

		/// <summary>
		/// Y軸の角度 y へ回転する。
		/// </summary>
		public void SpinToAngle( float speed, float y, bool isNext = true )
		{
			if( this.spinning && !isNext ){ return; }
			this.StartSpinYaw( speed, y, false, true );
		}

		/// <summary>
		/// オイラー角 (x, y, z) へ回転する。
		/// </summary>
		public void SpinToAngle( float speed, float x, float y, float z, bool isNext = true )
		{
			if( this.spinning && !isNext ){ return; }
			this.StartSpin( speed, Quaternion.Euler( x, y, z ), false );
		}

		private void StartSpinToPos( float speed, Vector3 fromPos, Vector3 toPos, bool isRes, bool useGravity, bool isNext, bool isShortest )
		{
			if( this.spinning && !isNext ){ return; }

			Vector3 direction = toPos - fromPos;
			if( isRes ){ direction.y = 0.0f; }
			// Facing a point at the object's own place is undefined, so nothing turns.
			if( direction == Vector3.zero ){ return; }

			Quaternion to = Quaternion.LookRotation( direction );
			if( isRes )
			{
				this.StartSpinYaw( speed, to.eulerAngles.y, useGravity, isShortest );
			}
			else
			{
				this.StartSpin( speed, to, useGravity );
			}
		}

		private void StartSpinYaw( float speed, float toYaw, bool useGravity, bool isShortest )
		{
			float fromYaw = this.transform.eulerAngles.y;
			this.spinSpeed = speed;
			this.isSpinYaw = true;
			// The turn to the right in [0, 360); the shorter way turns left past 180.
			float rest = toYaw - fromYaw;
			rest -= Mathf.Floor( rest / 360.0f ) * 360.0f;
			if( isShortest && rest > 180.0f ){ rest -= 360.0f; }
			this.spinYawRest = rest;
			this.isSpinGravity = useGravity;
			this.spinning = true;
			if( speed <= 0.0f ){ this.UpdateSpin(); }
		}

		private void StartSpin( float speed, Quaternion to, bool useGravity )
		{
			this.spinSpeed = speed;
			this.isSpinYaw = false;
			this.spinToRotation = to;
			this.isSpinGravity = useGravity;
			this.spinning = true;
			if( speed <= 0.0f ){ this.UpdateSpin(); }
		}

		private void UpdateSpin()
		{
			float step = ( this.spinSpeed > 0.0f ) ? ( this.spinSpeed * Time.deltaTime ) : float.MaxValue;

			if( this.isSpinYaw )
			{
				float angle = Mathf.Clamp( this.spinYawRest, -step, step );
				this.spinYawRest -= angle;
				Vector3 euler = this.transform.eulerAngles;
				euler.y += angle;
				this.transform.eulerAngles = euler;
				if( this.spinYawRest == 0.0f ){ this.spinning = false; }
			}
			else
			{
				float restAngle = Quaternion.Angle( this.transform.rotation, this.spinToRotation );
				if( restAngle <= step )
				{
					this.transform.rotation = this.spinToRotation;
					this.spinning = false;
				}
				else
				{
					this.transform.rotation = Quaternion.Slerp( this.transform.rotation, this.spinToRotation, step / restAngle );
				}
			}

			if( this.isSpinGravity )
			{
				Vector3 position = this.transform.position;
				this.FollowGround( ref position );
				this.transform.position = position;
			}
		}

		public void SpinCancel()
		{
			this.spinning = false;
		}

		#endregion

		/// <summary>
		/// Puts position on the HitGround layer below it; with no ground in reach it is left as
		/// it is.
		/// </summary>
		private void FollowGround( ref Vector3 position )
		{
			if( this.hitGroundLayerMask == 0 ){ this.hitGroundLayerMask = LayerMask.GetMask( "HitGround" ); }

			RaycastHit hit;
			Vector3 rayStart = position + new Vector3( 0.0f, GROUND_CHECK_HEIGHT, 0.0f );
			if( Physics.Raycast( rayStart, -Vector3.up, out hit, GROUND_CHECK_LENGTH, this.hitGroundLayerMask ) )
			{
				position.y = hit.point.y;
			}
		}

		/// <summary>
		/// Motions only change on an owner that can animate.
		/// </summary>
		private void ChangeOwnerMotion( string motionName )
		{
			BaseObject owner = this.GetComponent<BaseObject>();
			if( owner != null && owner.animator != null )
			{
				owner.ChangeMotion( motionName );
			}
		}

		#endregion
	}
}
