using System.Collections;
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// フィールド上のキャラクター(プレイヤー、NPC、敵)の基底クラス。
	/// 当たり判定、壁判定、地面への高さ合わせ、向きの変更、ステートの毎フレーム更新を受け持つ。
	/// </summary>
	public class BaseCharacter : BaseObject
	{
		#region constant field

		/// <summary>
		/// Reasons a character's colliders are switched (EnableColliderFlag and DisableColliderFlag):
		/// SYSTEM lets the field collider be on, BATTLE puts the character on its battle collider.
		/// </summary>
		public enum COLLIDER_FLAG
		{
			SYSTEM = 0,
			BATTLE,
		}

		/// <summary>
		/// The ground is searched from this height above the feet; a step down of up to
		/// GROUND_FOLLOW_DEPTH is followed, anything deeper starts a fall.
		/// </summary>
		private const float GROUND_CHECK_HEIGHT = 1.0f;
		private const float GROUND_FOLLOW_DEPTH = 0.5f;
		/// <summary>
		/// Fall speed grows by GRAVITY per second in the air, up to FALL_SPEED_MAX.
		/// </summary>
		private const float GRAVITY = 9.8f;
		private const float FALL_SPEED_MAX = 30.0f;
		/// <summary>
		/// FrontHitCheck sweeps a sphere a little inside the capsule this far forward, so what
		/// touches the capsule's front is met and what touches its back is not.
		/// </summary>
		private const float FRONT_CHECK_LENGTH = 0.2f;
		private const float FRONT_CHECK_RADIUS_RATE = 0.9f;
		/// <summary>
		/// A hit whose normal points up more than this counts as floor, not as an obstacle.
		/// </summary>
		private const float FLOOR_NORMAL_Y = 0.7f;

		private const string BATTLE_COLLIDER_NAME = "BattleCollider";

		#endregion

		#region property

		/// <summary>
		/// The height is tracked every frame even when the character has not moved.
		/// </summary>
		public bool IsForceUpdateHeight { get; set; }

		private CapsuleCollider _capsule = null;
		/// <summary>
		/// フィールドでの体の当たり判定。A character without one gets one standing on its feet.
		/// </summary>
		public CapsuleCollider Capsule
		{
			get
			{
				if( this._capsule == null )
				{
					this._capsule = this.GetComponent<CapsuleCollider>();
					if( this._capsule == null )
					{
						this._capsule = this.gameObject.AddComponent<CapsuleCollider>();
						this._capsule.center = new Vector3( 0.0f, this._capsule.height * 0.5f, 0.0f );
					}
				}
				return this._capsule;
			}
		}

		private SphereCollider _sphere = null;
		/// <summary>
		/// 話しかけ・エンカウント用の球(トリガー)。Null until the creator adds one.
		/// </summary>
		public SphereCollider Sphere
		{
			get
			{
				if( this._sphere == null )
				{
					this._sphere = this.GetComponent<SphereCollider>();
				}
				return this._sphere;
			}
		}

		private CapsuleCollider _battleCollider = null;
		/// <summary>
		/// 戦闘用の当たり判定。A child object on the battle collision layer, shaped like Capsule
		/// each time it is read, off until battle turns it on.
		/// </summary>
		public CapsuleCollider battleCollider
		{
			get
			{
				if( this._battleCollider == null )
				{
					GameObject obj = new GameObject( BATTLE_COLLIDER_NAME );
					obj.layer = LayerMask.NameToLayer( "BattleCollision" );
					obj.transform.SetParent( this.transform, false );
					this._battleCollider = obj.AddComponent<CapsuleCollider>();
					this._battleCollider.enabled = false;
				}

				CapsuleCollider capsule = this.Capsule;
				this._battleCollider.center = capsule.center;
				this._battleCollider.radius = capsule.radius;
				this._battleCollider.height = capsule.height;
				return this._battleCollider;
			}
		}

		private CharacterColorChanger _charaColorChanger = null;
		public CharacterColorChanger charaColorChanger
		{
			get
			{
				if( this._charaColorChanger == null )
				{
					this._charaColorChanger = this.GetComponent<CharacterColorChanger>();
					if( this._charaColorChanger == null ){ this._charaColorChanger = this.gameObject.AddComponent<CharacterColorChanger>(); }
				}
				return this._charaColorChanger;
			}
		}

		/// <summary>
		/// The renderer the color changer draws through, so both always work on the same one.
		/// </summary>
		public CharacterRenderer Renderer
		{
			get { return this.charaColorChanger.charaRenderer; }
		}

		private MovableCharacter _movableChara = null;
		public MovableCharacter movableChara
		{
			get
			{
				if( this._movableChara == null )
				{
					this._movableChara = this.GetComponent<MovableCharacter>();
					if( this._movableChara == null ){ this._movableChara = this.gameObject.AddComponent<MovableCharacter>(); }
				}
				return this._movableChara;
			}
		}

		/// <summary>
		/// Whether the body is inside the main camera's view.
		/// </summary>
		public bool IsVisible
		{
			get
			{
				CapsuleCollider capsule = this.Capsule;
				Vector3 center = this.transform.TransformPoint( capsule.center );
				float radius = Mathf.Max( capsule.radius, capsule.height * 0.5f ) * this.transform.lossyScale.y;
				return RenderCameraMain.TestPlanesSphere( center, radius );
			}
		}

		#endregion

		#region field

		/// <summary>
		/// 足音。Created in Start for player characters.
		/// </summary>
		protected StepSignalKeeper stepSignalKeeper = null;
		/// <summary>
		/// Ground kind of the last footstep; null means no step yet in this walk.
		/// </summary>
		public string LastStep = null;

		/// <summary>
		/// Set of COLLIDER_FLAG bits. SYSTEM is on from the start, so a character nobody touches
		/// keeps its collider.
		/// </summary>
		private int colliderFlag = 0;

		private IEnumerator ieLookAtCoroutine = null;
		private bool isLookAtDefaultSaved = false;
		private Quaternion lookAtDefaultRotation;

		#endregion

		#region method

		protected override void Awake()
		{
			base.Awake();
			this.colliderFlag = ColliderFlagBit( COLLIDER_FLAG.SYSTEM );
		}

		protected virtual void Start()
		{
			if( this.IsPlayer() )
			{
				this.stepSignalKeeper = new StepSignalKeeper( this );
			}
		}

		/// <summary>
		/// The state delegate runs first, then the feet are put back on the ground, and the
		/// position is recorded for the next frame. Nothing runs while the game is paused.
		/// </summary>
		protected virtual void Update()
		{
			if( this.IsPause ){ return; }

			this.StateUpdate();
			this.UpdateHeight();
		}

		public virtual bool IsPlayer()
		{
			return false;
		}

		public virtual bool IsControlPlayer()
		{
			return false;
		}

		/// <summary>
		/// NPCとして立っている時の共通処理。
		/// A walk or run loop left playing once the character stopped goes back to idle; motions
		/// set by events or placement are left alone.
		/// </summary>
		public void NpcUpdate()
		{
			if( this.animator == null || this.isAnimation || this.isMyEvent ){ return; }
			if( this.movingTransCtrl.moving || this.movableChara.isWandering ){ return; }

			string motionName = this.GetPlayingAnimation();
			if( motionName == "f_walkLoop" || motionName == "f_runLoop" )
			{
				this.ChangeMotion( "f_idleLoop" );
			}
		}

		#region 高さ

		/// <summary>
		/// Keeps the feet on the HitGround layer. Skipped while DisableUpdateHeight is set and
		/// while a move that carries its own height runs; a character that has not moved since the
		/// last frame is skipped unless IsForceUpdateHeight is set or it is in the air.
		/// </summary>
		protected void UpdateHeight()
		{
			if( this.DisableUpdateHeight ){ return; }
			if( this.movingTransCtrl.moving && !this.movingTransCtrl.useGravity ){ return; }

			Vector3 position = this.transform.position;
			if( !this.IsForceUpdateHeight && !this.isAir && position == this.beforePosition ){ return; }

			Vector3 rayStart = position + new Vector3( 0.0f, GROUND_CHECK_HEIGHT, 0.0f );
			RaycastHit hit;
			if( !this.isAir )
			{
				if( Physics.Raycast( rayStart, -Vector3.up, out hit, GROUND_CHECK_HEIGHT + GROUND_FOLLOW_DEPTH, this.hitGroundLayerMask ) )
				{
					position.y = hit.point.y;
				}
				else
				{
					this.OnFall();
				}
			}

			if( this.isAir )
			{
				this.airTime += Time.deltaTime;
				float fallLength = Mathf.Min( GRAVITY * this.airTime, FALL_SPEED_MAX ) * Time.deltaTime;
				if( Physics.Raycast( rayStart, -Vector3.up, out hit, GROUND_CHECK_HEIGHT + fallLength, this.hitGroundLayerMask ) )
				{
					// Landed before OnGround, which reads the landing height.
					position.y = hit.point.y;
					this.transform.position = position;
					this.OnGround();
				}
				else
				{
					position.y -= fallLength;
				}
			}

			this.transform.position = position;
			this.beforePosition = position;
		}

		/// <summary>
		/// 落下開始時に呼ばれる。
		/// </summary>
		public virtual void OnFall()
		{
			this.isAir = true;
			this.airTime = 0.0f;
		}

		/// <summary>
		/// 着地時に呼ばれる。
		/// </summary>
		public virtual void OnGround()
		{
			this.isAir = false;
			this.airTime = 0.0f;
		}

		#endregion

		#region 当たり判定

		private static int ColliderFlagBit( COLLIDER_FLAG flag )
		{
			return 1 << (int)flag;
		}

		private bool IsColliderFlag( COLLIDER_FLAG flag )
		{
			return ( this.colliderFlag & ColliderFlagBit( flag ) ) != 0;
		}

		/// <summary>
		/// The field capsule is on while SYSTEM is set and BATTLE is not; the battle collider is
		/// on while BATTLE is set.
		/// </summary>
		private bool IsFieldColliderAllowed()
		{
			return this.IsColliderFlag( COLLIDER_FLAG.SYSTEM ) && !this.IsColliderFlag( COLLIDER_FLAG.BATTLE );
		}

		private void UpdateColliderFromFlag()
		{
			this.Capsule.enabled = this.IsFieldColliderAllowed();
			this.battleCollider.enabled = this.IsColliderFlag( COLLIDER_FLAG.BATTLE );
		}

		public void EnableColliderFlag( COLLIDER_FLAG flag )
		{
			this.colliderFlag |= ColliderFlagBit( flag );
			this.UpdateColliderFromFlag();
		}

		public void DisableColliderFlag( COLLIDER_FLAG flag )
		{
			this.colliderFlag &= ~ColliderFlagBit( flag );
			this.UpdateColliderFromFlag();
		}

		/// <summary>
		/// Switches the field capsule for the game system (events, scene changes). Turning it on
		/// is refused while the flags hold it off; the next flag change sets it from the flags
		/// again.
		/// </summary>
		public void EnableColliderFromSystem( bool enable )
		{
			this.Capsule.enabled = enable && this.IsFieldColliderAllowed();
		}

		/// <summary>
		/// True when something on the layers is met on the way that is neither this character's
		/// own collider, the ignored one, nor a floor. What a cast shape already touches where it
		/// starts (distance 0) is not ahead of it.
		/// </summary>
		private bool IsObstacleHit( RaycastHit[] hits, Collider ignoreCol )
		{
			if( hits == null ){ return false; }
			for( int i = 0; i < hits.Length; i++ )
			{
				Collider col = hits[i].collider;
				if( col == null || col == ignoreCol ){ continue; }
				if( col.GetComponentInParent<BaseCharacter>() == this ){ continue; }
				if( hits[i].distance <= 0.0f || hits[i].normal.y > FLOOR_NORMAL_Y ){ continue; }
				return true;
			}
			return false;
		}

		private Vector3 GetBodyCenter()
		{
			return this.transform.position + new Vector3( 0.0f, this.Capsule.center.y * this.transform.lossyScale.y, 0.0f );
		}

		private static Vector3 GetDirectionXZ( Vector3 from, float x, float z )
		{
			return new Vector3( x - from.x, 0.0f, z - from.z ).normalized;
		}

		/// <summary>
		/// 正面の障害物判定。
		/// </summary>
		public bool FrontHitCheck( int layerMask, Collider ignoreCol )
		{
			Vector3 forward = this.transform.forward;
			forward.y = 0.0f;
			if( forward == Vector3.zero ){ return false; }

			float radius = this.Capsule.radius * this.transform.lossyScale.x * FRONT_CHECK_RADIUS_RATE;
			Ray ray = new Ray( this.GetBodyCenter(), forward.normalized );
			RaycastHit[] hits = Physics.SphereCastAll( ray, radius, FRONT_CHECK_LENGTH, layerMask );
			return this.IsObstacleHit( hits, ignoreCol );
		}

		/// <summary>
		/// (x, z) の方向に distance 以内の障害物があるか。The ray is level, at the body's center.
		/// </summary>
		public bool DirectionHitCheck( float x, float z, float distance, int layerMask )
		{
			Vector3 origin = this.GetBodyCenter();
			Vector3 direction = GetDirectionXZ( origin, x, z );
			if( direction == Vector3.zero ){ return false; }

			RaycastHit[] hits = Physics.RaycastAll( origin, direction, distance, layerMask );
			return this.IsObstacleHit( hits, null );
		}

		/// <summary>
		/// (x, z) の方向に球を distance 動かして障害物に当たるか。The sphere's center is height
		/// above the feet.
		/// </summary>
		public bool DirectionHitCheckSphere( float x, float z, float radius, float height, float distance, int layerMask, Collider ignoreCol )
		{
			Vector3 origin = this.transform.position + new Vector3( 0.0f, height, 0.0f );
			Vector3 direction = GetDirectionXZ( origin, x, z );
			if( direction == Vector3.zero ){ return false; }

			RaycastHit[] hits = Physics.SphereCastAll( origin, radius, direction, distance, layerMask );
			return this.IsObstacleHit( hits, ignoreCol );
		}

		/// <summary>
		/// position に向かう直線上 distance 以内に障害物があるか。Both ends are taken at body
		/// center height, so the line follows slopes between the two.
		/// </summary>
		public bool VectorHitCheck( Vector3 position, float distance, int layerMask )
		{
			Vector3 origin = this.GetBodyCenter();
			Vector3 direction = position - this.transform.position;
			if( direction == Vector3.zero ){ return false; }

			RaycastHit[] hits = Physics.RaycastAll( origin, direction.normalized, distance, layerMask );
			return this.IsObstacleHit( hits, null );
		}

		#endregion

		#region 向き

		public override bool IsLookAt()
		{
			return this.ieLookAtCoroutine != null;
		}

		public override bool IsAlphaFading()
		{
			return this.charaColorChanger.alphaFading;
		}

		/// <summary>
		/// (x, y, z) を見る向きへ second 秒かけて体を回す。
		/// </summary>
		public void LookAt( float x, float y, float z, float second )
		{
			Vector3 direction = new Vector3( x, y, z ) - this.transform.position;
			this.StartLookAt( direction, second );
		}

		/// <summary>
		/// 水平方向だけで (x, z) を見る。
		/// </summary>
		public void LookAtH( float x, float z, float second )
		{
			Vector3 direction = new Vector3( x - this.transform.position.x, 0.0f, z - this.transform.position.z );
			this.StartLookAt( direction, second );
		}

		/// <summary>
		/// 最初の LookAt の前の向きへ戻す。Without an earlier LookAt there is nothing to return
		/// to.
		/// </summary>
		public void LookAtDefault( float second )
		{
			if( !this.isLookAtDefaultSaved ){ return; }
			this.isLookAtDefaultSaved = false;
			this.StartLookAtRotation( this.lookAtDefaultRotation, second );
		}

		private void StartLookAt( Vector3 direction, float second )
		{
			if( direction == Vector3.zero ){ return; }
			if( !this.isLookAtDefaultSaved )
			{
				this.lookAtDefaultRotation = this.transform.rotation;
				this.isLookAtDefaultSaved = true;
			}
			this.StartLookAtRotation( Quaternion.LookRotation( direction ), second );
		}

		private void StartLookAtRotation( Quaternion to, float second )
		{
			if( this.ieLookAtCoroutine != null )
			{
				StopCoroutine( this.ieLookAtCoroutine );
				this.ieLookAtCoroutine = null;
			}

			if( second <= 0.0f || !this.gameObject.activeInHierarchy )
			{
				this.transform.rotation = to;
				return;
			}

			this.ieLookAtCoroutine = this.LookAtCoroutine( this.transform.rotation, to, second );
			StartCoroutine( this.ieLookAtCoroutine );
		}

		private IEnumerator LookAtCoroutine( Quaternion from, Quaternion to, float second )
		{
			float timeCount = 0.0f;
			while( timeCount < second )
			{
				this.transform.rotation = Quaternion.Slerp( from, to, timeCount / second );
				yield return 0;
				timeCount += Time.deltaTime;
			}
			this.transform.rotation = to;
			this.ieLookAtCoroutine = null;
		}

		#endregion

		/// <summary>
		/// 移動しながらアルファをフェードする。
		/// </summary>
		public void MoveToPosFadeAlpha( float speed, float x, float y, float z, float fromAlpha, float toAlpha, float fadeTime )
		{
			this.movingTransCtrl.MoveToPos( speed, x, y, z );
			this.charaColorChanger.FadeAlpha( fromAlpha, toAlpha, fadeTime );
		}

		#endregion
	}
}
