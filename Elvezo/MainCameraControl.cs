/*
 * Drives a single follow camera that frames a look-at point from a distance and an Euler rotation,
 * and animates those values for scripted camera work. Each frame, Update resolves the followed
 * character if needed, advances any shake, rebuilds the look-at point and camera position in
 * CameraSetUp, clamps the camera to the scene's lock area, and finally aims the camera with
 * SetNowCamera. Static wrappers and coroutines change the shared singleton state (lookAtPosition,
 * aimOffset, rotation, distance, field of view) between frames. Each coroutine raises an "is
 * doing" flag while it runs and watches a matching stop flag that StopAction raises. Floor changes
 * store a floor camera preset that SetFloorCamera later animates back to.
 */
using UnityEngine;
using System.Collections;
using Elvezo;

public class MainCameraControl : SingletonMonoBehaviour<MainCameraControl> {
	const string NAME_WORLD_MAP = "WorldMapCamera";
	const string NAME_DUNGEON_MAP = "DungeonMapCamera";

	const float CAMERA_DEFAULT_DISTANCE = 24f;
	/// <summary>
	/// Horizontal radius within which the look-at point stays put while the followed character
	/// moves; the world map uses a wider value.
	/// </summary>
	public const float DEFAULT_KEEP_RADIUS = 0.5f;
	public const float WORLDMAP_KEEP_RADIUS = 1.0f;

	/// <summary>
	/// Sentinel for the tangent arguments of the move coroutines: passing it keeps the default
	/// tangent of the chosen move type.
	/// </summary>
	public const float NONE = 999f;

	//--- Member

	//camera
	[SerializeField]
	 Vector3 aimOffset = new Vector3(0f, 1f, 0f);	// 注視位置
	/// <summary>
	/// Distance from look-at point plus aimOffset to the camera, along the direction given by
	/// rotation.
	/// </summary>
	[SerializeField]
	 float distance = CAMERA_DEFAULT_DISTANCE;	// 注視位置との距離
	[SerializeField]
	 Vector3 rotation = new Vector3(45f, 0f, 0f);	// 回転角度
	/// <summary>
	/// Two-key curve from 0 to 1 that maps normalized time to move progress; SetMoveAnimationCurve
	/// rebuilds it before each look-at move.
	/// </summary>
	[SerializeField]
	AnimationCurve moveAnimationCurve = new AnimationCurve( new Keyframe( 0f, 0f, 1f, 1f ), new Keyframe( 1f, 1f, 1f, 1f ) );
	/// <summary>
	/// Extra shift added to the aimed-at point, and to the camera position while not following; set
	/// to the height gap held by a lock-area hit, cleared during shake and while following.
	/// </summary>
	Vector3 lookAtOffset = new Vector3( 0f, 0f, 0f );

	/// <summary>
	/// World point the camera frames before aimOffset is added; the move coroutines write it and
	/// CameraSetUp rebuilds it each frame while following.
	/// </summary>
	Vector3 lookAtPosition;		// 注視位置
	/// <summary>
	/// Camera position from the previous CameraSetUp, used to detect jumps.
	/// </summary>
	Vector3 lastPos;
	 /// <summary>
	 /// Count of camera jumps longer than 10 units between frames, exposed as cutNum.
	 /// </summary>
	 int _cutNum;

	/// <summary>
	/// Pause category checked by IsPause; while it is set, every animation coroutine holds without
	/// advancing its timer.
	/// </summary>
	private PAUSE_FLAG pauseFlag	 = PAUSE_FLAG.EVENT;


	float		keepRadius;	// 注視状態キープ半径(この半径内では注視を続ける)
	bool		isKeepRadius;	// 注視状態キープ判定

	/// <summary>
	/// When false, the lock-area clamp in UpdateCameraConfig is skipped.
	/// </summary>
	bool cameraLock = true;

	/// <summary>
	/// When set, SetFloorCamera keeps the current target, and MoveToLookAtMovingPosition turns
	/// following back on after a completed move.
	/// </summary>
	bool isGimmickCamera;


	/// <summary>
	/// Last floor camera preset handed to ChangeCameraState; SetFloorCamera and SetFloorAimOffset
	/// animate back to it, and in world state its nonzero position components pin the camera.
	/// </summary>
	FloorCameraData keepFloorCamera;	// デフォルトのカメラの状態


	//animation
	 float autoShakeRadian;

	//MoveToPosition
	Vector3 keepPosition;		// 揺れでないときのカメラの位置

	/// <summary>
	/// Each "is" flag below is raised for the life of one coroutine; the matching "isStop" flag
	/// asks that coroutine to break out early and is cleared when it ends.
	/// </summary>
	bool isMoving;			// 位置を移動中かのフラグ
	/// <summary>
	/// Set by the look-at moves; MoveToLookAtPrevPosition and MoveToLookAtTargetPosition do nothing
	/// until it is set.
	/// </summary>
	bool isMoveTo;
	bool isFollowTarget;		// 移動先の位置をターゲットに合わせるためのフラグ
	bool isUpdateTarget;		// 移動先の位置を更新する
	bool isZooming;			// ズーム中かのフラグ
	bool isSpinning;		// 回転中かのフラグ
	bool isUpdateAim;		// 見る位置を移動中かのフラグ
	bool isFieldView;		// 視野角変更中かのフラグ

	bool isStopMove;		// 移動の停止
	bool isStopZoom;		// ズームの停止
	bool isStopUpdateAim;		// 見る位置の変更を停止
	bool isStopSpin;		// 回転を停止
	bool isStopFieldView;	// 視野角変更を停止

	/// <summary>
	/// Per-floor switch: only when true does a clamp on the z edge of the lock area set isHitLock.
	/// </summary>
	bool isCameraLockY;
	/// <summary>
	/// Per-floor switch for the slow vertical bob driven by autoShakeRadian.
	/// </summary>
	bool isAutoShakeCamera;
	/// <summary>
	/// Set by UpdateCameraConfig when the z clamp fired this frame; read by the next CameraSetUp to
	/// hold the camera height.
	/// </summary>
	bool isHitLock;
	/// <summary>
	/// While true, a look-at move whose target equals the current point turns following back on;
	/// SetFloorCamera holds it for its whole run.
	/// </summary>
	public bool isReset;

	//AimOffset
	[SerializeField]
	Transform targetTrans;
	/// <summary>
	/// Id index of the followed character; 0 means none yet, which makes UpdateTarget ask the party
	/// manager for the leader.
	/// </summary>
	int nowTargetName;

	//shake
	ShakeData shakeData;
	/// <summary>
	/// Master switch for the shake driven in Update; shakeData.isShake is only true on the frames a
	/// new offset was drawn.
	/// </summary>
	bool isShake;

	/// <summary>
	/// Cached Camera component, filled lazily by the camera property.
	/// </summary>
	Camera _camera;

	/// <summary>
	/// Selects what Update does: FIELD and WORLD rebuild the view and clamp it, BATTLE rebuilds
	/// without clamping, FIXED leaves the transform untouched.
	/// </summary>
	MODE mode;

	/// <summary>
	/// Far clip of the current floor, restored by ResetFarClipPlane after a temporary
	/// SetFarClipPlane.
	/// </summary>
	float defaultFar = 1000;
	
	// 外部からの変数へのアクセスを規制する
	public static Vector3 AimOffset{ get{ return SingletonMonoBehaviour<MainCameraControl>.Instance.aimOffset; } }	// 注視位置
	/// <summary>
	/// These static properties read and write the fields of the single instance, so every call site
	/// shares one camera state.
	/// </summary>
	public static float Distance{ get{ return SingletonMonoBehaviour<MainCameraControl>.Instance.distance; } }	// 注視位置との距離
	public static Vector3 Rotation{ get{ return SingletonMonoBehaviour<MainCameraControl>.Instance.rotation; } }	// 回転角度
	/// <summary>
	/// Wraps at int.MaxValue back to 0 through the modulo in CameraSetUp.
	/// </summary>
	public static int cutNum{ get { return SingletonMonoBehaviour<MainCameraControl>.Instance._cutNum; } private set { SingletonMonoBehaviour<MainCameraControl>.Instance._cutNum = value; } }

	public static float KeepRadius
	{
		get{ return SingletonMonoBehaviour<MainCameraControl>.Instance.keepRadius; }
		set{ SingletonMonoBehaviour<MainCameraControl>.Instance.keepRadius = value; }
	}
	public static bool IsKeepRadius
	{
		get{ return SingletonMonoBehaviour<MainCameraControl>.Instance.isKeepRadius; }
		set{ SingletonMonoBehaviour<MainCameraControl>.Instance.isKeepRadius = value; }
	}
	public static bool IsGimmickCamera
	{
		get{ return SingletonMonoBehaviour<MainCameraControl>.Instance.isGimmickCamera; }
		set{ SingletonMonoBehaviour<MainCameraControl>.Instance.isGimmickCamera = value; }
	}
	public static bool IsMove
	{
		get{ return SingletonMonoBehaviour<MainCameraControl>.Instance.isMoving; }
	}
	public static bool IsUpdateAim
	{
		get{ return SingletonMonoBehaviour<MainCameraControl>.Instance.isUpdateAim; }
	}
	public static bool IsZoom
	{
		get{ return SingletonMonoBehaviour<MainCameraControl>.Instance.isZooming; }
	}
	public static bool IsSpinning
	{
		get{ return SingletonMonoBehaviour<MainCameraControl>.Instance.isSpinning; }
	}
	public static bool IsChangeFieldView
	{
		get{ return SingletonMonoBehaviour<MainCameraControl>.Instance.isFieldView; }
	}

	/// <summary>
	/// Raises all five stop flags; each running coroutine breaks on its next frame without snapping
	/// to its end value, then clears its own flag.
	/// </summary>
	public static void StopAction()
	{
		SingletonMonoBehaviour<MainCameraControl>.Instance.isStopMove = true;
		SingletonMonoBehaviour<MainCameraControl>.Instance.isStopZoom = true;
		SingletonMonoBehaviour<MainCameraControl>.Instance.isStopUpdateAim = true;
		SingletonMonoBehaviour<MainCameraControl>.Instance.isStopSpin = true;
		SingletonMonoBehaviour<MainCameraControl>.Instance.isStopFieldView = true;
	}

	/// <summary>
	/// Returns true only when none of the five animations is running, despite the name;
	/// SetFloorCamera polls it to wait for completion.
	/// </summary>
	public static bool IsStopAction()
	{
		if( SingletonMonoBehaviour<MainCameraControl>.Instance.isMoving
		|| SingletonMonoBehaviour<MainCameraControl>.Instance.isZooming
		|| SingletonMonoBehaviour<MainCameraControl>.Instance.isSpinning
		|| SingletonMonoBehaviour<MainCameraControl>.Instance.isUpdateAim
		|| SingletonMonoBehaviour<MainCameraControl>.Instance.isFieldView )
		{
			return false;
		}
		return true;
	}

	public static AnimationCurve MoveAnimationCurve{ get{ return SingletonMonoBehaviour<MainCameraControl>.Instance.moveAnimationCurve; } }

	/// <summary>
	/// Gets or sets the followed Transform directly, bypassing the id lookup in UpdateTarget.
	/// </summary>
	public static Transform TargetName
	{
		get{ return SingletonMonoBehaviour<MainCameraControl>.Instance.targetTrans; }
		set{ SingletonMonoBehaviour<MainCameraControl>.Instance.targetTrans = value; }
	}

	public static bool CameraLock
	{
		get { return SingletonMonoBehaviour<MainCameraControl>.Instance.cameraLock; }
		set { SingletonMonoBehaviour<MainCameraControl>.Instance.cameraLock = value; }
	}

	/// <summary>
	/// True only on frames where a shake is active and a new shake offset was drawn.
	/// </summary>
	public static bool IsShake{ get{ return( SingletonMonoBehaviour<MainCameraControl>.Instance.isShake && SingletonMonoBehaviour<MainCameraControl>.Instance.shakeData.isShake ); } }
	public static Vector3 differenceVec{ get{ return SingletonMonoBehaviour<MainCameraControl>.Instance.shakeData.shakeVal; } }

	/// <summary>
	/// Looks up the Camera on the same GameObject once and caches it for later calls.
	/// </summary>
	public static Camera camera
	{
		get
		{
			if( SingletonMonoBehaviour<MainCameraControl>.Instance._camera == null )
			{
				SingletonMonoBehaviour<MainCameraControl>.Instance._camera = SingletonMonoBehaviour<MainCameraControl>.Instance.gameObject.GetComponent<Camera>();
			}
			return SingletonMonoBehaviour<MainCameraControl>.Instance._camera;
		}
	}
	public static Transform cameraTransform{ get { return SingletonMonoBehaviour<MainCameraControl>.Instance.transform; } }

	/// <summary>
	/// Projects the screen centre to a point Distance world units in front of the camera.
	/// </summary>
	public static Vector3 ScreenCenterWorldPosition
	{
		get
		{
			Vector3 vec = new Vector3( Screen.width / 2f, Screen.height / 2f, Distance );
			return camera.ScreenToWorldPoint( vec );
		}
	}

	//--- Method
	void Start()
	{
		// Resets state to field mode with no shake, following on and target lookup pending, then
		// tries to resolve the party leader right away.
		aimOffset		= new Vector3( 0f, 1.0f, 0f );	// 注視位置
		mode			= MODE.FIELD;
		isShake			= false;				// シェイクを行うかどうかのフラグ
		shakeData		= new ShakeData();	// カメラの振動をさせるためのデータ

		isFollowTarget	= true;				// ターゲットにカメラを向かせてよいかどうかの判定
		nowTargetName 	= 0;					// 現在対象にしているキャラクター名
		isUpdateTarget	= true;				// ターゲットの更新をおこなってかどうかの判定
		UpdateTarget();
		isKeepRadius	= true;				// 注視状態キープ判定
		keepRadius		= DEFAULT_KEEP_RADIUS;	// 注視状態キープ半径(この半径内では注視を続ける)
	}

	/// <summary>
	/// Resolves nowTargetName to a Transform; while isUpdateTarget stays true, Update calls this
	/// again every frame and skips CameraSetUp, so the camera holds still until a character is
	/// found.
	/// </summary>
	public void UpdateTarget()
	{
		if( isUpdateTarget == true )
		{
			// キャラクター名の更新(パーティーリーダー)
			if( nowTargetName == 0 )
			{
				// With no id yet, take the party leader; if there is none either, give up for this
				// frame and retry next Update.
				nowTargetName = FieldPartyManager.GetPartyLeaderNameIndex();
				// リーダーが存在していなかったら終了
				if( nowTargetName == 0 ) return;
			}

			// キャラクター名からゲームオブジェクトを取得
			BaseObject trans = FieldPartyManager.IsPartyExistence( nowTargetName ) ? FieldPartyManager.GetPlayerControl( nowTargetName ) : EventManager.GetEventCharaFromID( nowTargetName );
			// Party members are looked up in the party, anything else as an event character; only
			// a successful find ends the retries.
			if( trans )
			{
				targetTrans		= trans.transform;
				// キャラクターが見つかったので、更新終了する
				isUpdateTarget	= false;
			}
			else
			{
				targetTrans		= null;
			}
		}
	}

	// リーダー更新
	public static void UpdateLeader()
	{
		// Switches the followed id to the current leader and clears the Transform so the next
		// Update re-resolves it.
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;
		self.nowTargetName = FieldPartyManager.GetPartyLeaderNameIndex();
		self.isUpdateTarget	= true;
		self.targetTrans = null;
	}

	/// <summary>
	/// Changes only the mode; positions are left to the next Update.
	/// </summary>
	public static void ChangeCameraState( MODE _mode )
	{
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;
		self.mode = _mode;
	}

	// 場所選択フロアカメラ切り替え
	public static void ChangeCameraState( ref FloorDataInfo floorData )
	{
		// Copies the floor preset into keepFloorCamera and the live aimOffset, rotation and
		// distance, then configures the Camera component from it.
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;

		// カメラ情報保持
		self.keepFloorCamera.position		= floorData.position;
		self.keepFloorCamera.eulerAngles	= floorData.eulerAngles;
		self.keepFloorCamera.lookAtPos		= floorData.lookAtPos;
		self.keepFloorCamera.lookAtPosDistance	= floorData.lookAtPosDistance;
		self.keepFloorCamera.fieldView			= floorData.fieldView;
		self.aimOffset		= floorData.lookAtPos;
		self.rotation	= floorData.eulerAngles;
		self.distance		= floorData.lookAtPosDistance;

		// Type 2 fixes the camera at the preset transform; type 1 follows; any other type leaves
		// the current mode.
		if( floorData.type == 2 )
		{
			// 固定カメラ
			self.mode		= MODE.FIXED;
			self.keepFloorCamera.mode	= MODE.FIXED;
			self.transform.position		= floorData.position;
			self.transform.eulerAngles	= floorData.eulerAngles;
		}

		if( floorData.type == 1 )
		{
			// 通常カメラ
			self.mode		= MODE.FIELD;
			self.keepFloorCamera.mode	= MODE.FIELD;
		}

		// Default:60
		camera.fieldOfView	= floorData.fieldView;

		// Projection設定
		camera.orthographic	= ( floorData.projectionType == 2 );

		// ORTHONOGRAPHICの場合Sizeを調整する
		if( camera.orthographic )
		{
			// Orthographic size is a constant here; the preset field of view still sets
			// fieldOfView, which only matters in perspective.
			camera.orthographicSize = 4.2f;
		}

		camera.farClipPlane = floorData.farClip;
		// Saved so ResetFarClipPlane can return to this floor's value.
		self.defaultFar = floorData.farClip;


		// y軸移動を固定する処理
		self.isCameraLockY = ( floorData.id != "MA_1121_01" && floorData.id != "MA_0033_03" && floorData.id != "MA_0034_02" );	// マップ固有の処理

		// シェイク初期化
		self.autoShakeRadian = 0f;
		// ゆっくり自動でゆれる処理
		self.isAutoShakeCamera = ( floorData.id == "MA_0001_01" || floorData.id == "MA_0007_01" || floorData.id == "MA_1005_01" );	// マップ固有の処理

		// For non-fixed floors, place the camera at once from the current target so the first
		// frame does not jump.
		if( floorData.type != 2 )
		{
			// 注視位置
			if( self.targetTrans )
			{
				SetLookAtPosition( self.targetTrans.position );
			}
			
			// カメラ位置再計算
			Vector3 pos = self.CalcCameraPosition();
			SetPosition( pos );
		}
	}

	/// <summary>
	/// Temporary override of the far clip; ResetFarClipPlane restores the floor value.
	/// </summary>
	public static void SetFarClipPlane( float length )
	{
		camera.farClipPlane = length;
	}

	public static void ResetFarClipPlane()
	{
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;
		if( self != null )
		{
			camera.farClipPlane = self.defaultFar;
		}
	}

	void Update()
	{
		// Target resolution runs before the view is rebuilt so a newly found Transform is used in
		// the same frame.
		if( isUpdateTarget ) UpdateTarget();

		// shake
		if( isShake == true )
		{
			// intervalTime counts toward the next shake offset and keepTime toward endTime.
			shakeData.intervalTime	+= Time.deltaTime;
			shakeData.keepTime		+= Time.deltaTime;
			if( shakeData.intervalTime >= shakeData.interval )
			{
				// Each new shake offset stretches or shrinks the interval by intervalRatio times
				// the starting interval, clamped to limitInterval; for example interval 0.1, ratio
				// 0.5 and limit 0.2 gives 0.15, then 0.2, then stays at 0.2.
				shakeData.interval	+= shakeData.intervalRatio * shakeData.keepInterval;
				if( shakeData.intervalRatio < 0f )
				{
					if( shakeData.interval < shakeData.limitInterval )
					{
						shakeData.interval = shakeData.limitInterval;
					}
				}
				else
				if( shakeData.intervalRatio > 0f )
				{
					if( shakeData.interval > shakeData.limitInterval )
					{
						shakeData.interval = shakeData.limitInterval;
					}
				}
				// Marks this frame as a shake frame; the next frame without a new offset clears
				// it, so the camera snaps between offset and rest.
				shakeData.isShake	= true;
				CalculationShakeValue();
				shakeData.intervalTime	= 0f;
			}
			else
			{
				if( shakeData.isShake == true )
				{
					shakeData.isShake	= false;
				}
			}
			// An endTime of -1 means the shake runs until StopShake or until CalculationShakeValue
			// reaches its limits.
			if( shakeData.keepTime > shakeData.endTime
			&&	shakeData.endTime != -1.0f )
			{
				isShake = false;
				shakeData.isShake = false;
			}

		}
		// The view is only rebuilt once the target lookup has settled; battle mode skips the
		// lock-area clamp.
		if( isUpdateTarget == false )
		{
			switch( mode )
			{
				case MODE.FIELD:
				case MODE.WORLD:
					CameraSetUp();
					UpdateCameraConfig();
					break;
				case MODE.BATTLE:
					CameraSetUp();
					break;
			}
		}

		// シェイク用
		if( isAutoShakeCamera )
		{
			// Keeps the bob angle in the range minus pi to pi; the resulting cosine bob repeats
			// every 2 pi seconds.
			autoShakeRadian += Time.deltaTime;
			if( Mathf.PI < autoShakeRadian )
			{
				autoShakeRadian -= Mathf.PI * 2.0f;
			}
		}

		// カメラ所望座標取得
		if( mode != MODE.FIXED )
		{
			// Aiming runs after positioning so LookAt uses this frame's camera position.
			SetNowCamera();
		}

		// The audio listener follows the camera, raised by 1.5 units.
		Vector3 target = transform.position;
		target.y+=1.5f;
		SoundManager.SetListenerPosition(target);
	}


	/// <summary>
	/// Pushes the camera back inside the scene's lock bounds on x and z only, moving lookAtPosition
	/// by the same vector so the view angle is kept.
	/// </summary>
	void UpdateCameraConfig()
	{
		RenderCameraConfig cameraConfig = RenderCameraConfig.Instance;
		// With no render config in the scene there is no clamp and any hold from a previous hit is
		// released.
		if( cameraConfig == null ){ isHitLock = false; return; }

		bool isZInHit = false;
		//カメラ制限枠をy座標無視で除外する処理
		if( cameraLock && cameraConfig.cameraLockFlag == true )
		{
			Bounds cameraLockArea = cameraConfig.CameraLockArea;

			// For example, camera x 12 with bounds max x 10 gives a shift of -2 on x for both
			// camera and look-at point.
			Vector3	vec = new Vector3( 0f, 0f, 0f );
			if( transform.position.x < cameraLockArea.min.x )
			{
				vec += new Vector3( cameraLockArea.min.x - transform.position.x, 0f, 0f );
			}
			else
			if( transform.position.x > cameraLockArea.max.x )
			{
				vec += new Vector3( cameraLockArea.max.x - transform.position.x, 0f, 0f );
			}
			if( transform.position.z < cameraLockArea.min.z )
			{
				vec += new Vector3( 0f, 0f, cameraLockArea.min.z - transform.position.z );
				if( isCameraLockY ) isZInHit = true;
			}
			else
			if( transform.position.z > cameraLockArea.max.z )
			{
				vec += new Vector3( 0f, 0f, cameraLockArea.max.z - transform.position.z );
				if( isCameraLockY ) isZInHit = true;
			}

			transform.position += vec;
			lookAtPosition += vec;
		}
		// The hit flag survives to the next frame, where CameraSetUp keeps the camera height fixed
		// while it is set.
		isHitLock = isZInHit;
	}

	 /// <summary>
	 /// Places the camera behind the look-at point: the backward vector rotated by rotation, scaled
	 /// by distance, added to lookAtPosition plus aimOffset.
	 /// </summary>
	 Vector3 CalcCameraPosition()
	{
		Vector3 lookAtPos = GetLookAtPosition();

		// For example rotation (45,0,0) turns the backward vector into about (0,0.707,-0.707), so
		// distance 24 puts the camera about 17 units above and 17 behind the aimed point.
		Quaternion qua = Quaternion.Euler(rotation.x, rotation.y, rotation.z);
		Vector3 vec = qua * -Vector3.forward;
		vec.Normalize();
		return lookAtPos + aimOffset + ( vec * distance );
	}


	// カメラをセットアップ
	 void CameraSetUp()
	{
		// 注視位置
		Vector3 lookAtPos	= new Vector3( 0f, 0f, 0f );
		// Not following keeps the point set by the move coroutines; following with no Transform
		// leaves the point at the origin.
		bool isFollowFlag = isFollowTarget;
		if( isFollowFlag == false )
		{
			lookAtPos	= lookAtPosition;
		}
		else
		// ターゲットがゲームオブジェクトの場合
		if( targetTrans )
		{
			// 注視状態キープ、かつ自動キープ行ったときに、カメラのポジションをある程度固定する
			if( isKeepRadius == true )
			{
				// While any animation runs, the point tracks the target exactly so scripted moves
				// are not damped.
				if( IsMove == true
				||	IsZoom == true
				||	IsSpinning == true
				||	IsUpdateAim == true )
				{
					lookAtPos = targetTrans.position;
				}
				else
				{
					// Dead zone on the horizontal plane: the point stays until the target leaves
					// keepRadius, then is dragged along so the target sits on the circle edge.
					Vector3		keepPos = GetLookAtPosition();	// 前回の注視位置座標
					Vector3		targetPos = targetTrans.position;	// 対象の位置

					Vector3		vec = targetPos - keepPos;	// リーダーと注視位置の差異
					// 高さは差異を取らない
					vec.y = 0f;
					float		length = vec.magnitude;

					// For example with radius 0.5 and a target 2 units away, the point moves 1.5
					// units toward it and ends 0.5 behind.
					if( length <= keepRadius )
					{
						// 長さが半径未満の場合前回の位置を使う
						lookAtPos = GetLookAtPosition();
						lookAtPos.y = targetTrans.position.y;	// yは更新する
					}
					else
					{
						// 半径以上の場合注視座標を更新
						lookAtPos = keepPos + vec.normalized * ( length - keepRadius );// キープ半径を超えた場合は、キープ半径外縁部を基準とする
						lookAtPos.y = targetPos.y;	// yは更新する
					}
				}
			}
			else
			{
				lookAtPos	= targetTrans.position;
			}
		}
		// 注視位置を更新する
		SetLookAtPosition( lookAtPos );

		// The else-if chain wraps at most one component per frame into the range minus 180 to 180.
		if( rotation.x < -180.0f )
		{
			rotation.x += 360.0f;
		}
		else
		if( rotation.x > 180.0f )
		{
			rotation.x -= 360.0f;
		}
		else
		if( rotation.y < -180.0f )
		{
			rotation.y += 360.0f;
		}
		else
		if( rotation.y > 180.0f )
		{
			rotation.y -= 360.0f;
		}
		else
		if( rotation.z < -180.0f )
		{
			rotation.z += 360.0f;
		}
		else
		if( rotation.z > 180.0f )
		{
			rotation.z -= 360.0f;
		}

		// Shake frames offset the camera; world state pins it to the preset; otherwise the
		// lock-area hold and the offset apply.
		Vector3 pos = CalcCameraPosition();

		// シェイクの適用
		if( shakeData.isShake == true )
		{
			// The same shake offset is added to the aimed point in SetNowCamera, so the whole view
			// translates without turning.
			pos += shakeData.shakeVal;
			SetPosition( pos );

			lookAtOffset.Set( 0f, 0f, 0f );
		}
		else
		if( GameManager.NowGameState == GAME_STATE.WORLD )
		{
			// 選択場所シーンのカメラで、MDの値を使う場合
			if( keepFloorCamera.position.y != 0f )
			{
				// Each nonzero preset position component pins that camera coordinate; for y and x
				// the pinned-away gap is also added to rotation in degrees, which changes the next
				// frame's CalcCameraPosition.
				rotation.x	+= keepFloorCamera.position.y - pos.y;
				pos.y		= keepFloorCamera.position.y;
			}
			if( keepFloorCamera.position.x != 0f )
			{
				rotation.y	+= keepFloorCamera.position.x - pos.x;
				pos.x		= keepFloorCamera.position.x;
			}
			if( keepFloorCamera.position.z != 0f )
			{
				pos.z		= keepFloorCamera.position.z;
			}
			SetPosition( pos );
		}
		else
		{
			//あたり判定を行ったあと
			if( isHitLock == true )
			{
				//注視位置分進んだ分をずらすため
				lookAtOffset.Set( 0f, GetPosition().y - pos.y, 0f );
				//回転を固定するため
				pos.y = GetPosition().y;
			}
			else if( isFollowFlag )
			{
				lookAtOffset.Set( 0f, 0f, 0f );
			}
			else
			{
				// When not following, the offset left by the last lock-area hit keeps applying, so
				// the held height stays until following resumes.
				pos += lookAtOffset;
			}
			SetPosition( pos );
		}

		// A move of more than 10 units in one frame counts as a cut.
		if( ( lastPos - pos ).magnitude > 10.0f )
		{
			cutNum = ( cutNum + 1 ) % int.MaxValue;
		}
		lastPos		= pos;
	}

	// カメラの振動の計算
	void CalculationShakeValue()
	{
		// Draws a new shake offset on x and z, then widens or narrows the ranges toward
		// limitValue; the shake ends once both maxima reach the limit while shrinking.
		int signWidth	= Common.RandomRange( 0, 1 );
		int signHeight	= Common.RandomRange( 0, 1 );

		int limitCheck	= 0;

		// Each sign value of 0 or 1 becomes -1 or +1 through sign times 2 minus 1.
		shakeData.shakeVal.x	= UnityEngine.Random.Range( shakeData.minWidth, shakeData.maxWidth ) * ( signWidth * 2 - 1 );
		shakeData.shakeVal.z	= UnityEngine.Random.Range( shakeData.minHeight, shakeData.maxHeight ) * ( signHeight * 2 - 1 );

		// When growing, each maximum rises by valueRatio times its starting maximum per offset and
		// is capped at limitValue; the minimum rises with it only while under the cap.
		if( shakeData.valueRatio > 0.0f )
		{
			shakeData.maxWidth	+= shakeData.valueRatio * shakeData.keepMaxWidth;
			if( shakeData.maxWidth >= shakeData.limitValue )
			{
				shakeData.maxWidth = shakeData.limitValue;
			}
			else
			{
				shakeData.minWidth	+= shakeData.valueRatio * shakeData.keepMaxWidth;
			}

			shakeData.maxHeight	+= shakeData.valueRatio * shakeData.keepMaxHeight;
			if( shakeData.maxHeight >= shakeData.limitValue )
			{
				shakeData.maxHeight = shakeData.limitValue;
			}
			else
			{
				shakeData.minHeight	+= shakeData.valueRatio * shakeData.keepMaxHeight;
			}
		}
		else
		if( shakeData.valueRatio < 0.0f )
		{
			// When shrinking, all four bounds fall by the same steps and are floored at
			// limitValue; limitCheck counts the two maxima that hit the floor.
			shakeData.minWidth += shakeData.valueRatio * shakeData.keepMaxWidth;
			if( shakeData.limitValue >= shakeData.minWidth )
			{
				shakeData.minWidth = shakeData.limitValue;
			}

			shakeData.maxWidth += shakeData.valueRatio * shakeData.keepMaxWidth;
			if( shakeData.limitValue >= shakeData.maxWidth )
			{
				shakeData.maxWidth = shakeData.limitValue;
				limitCheck ++;
			}

			shakeData.minHeight += shakeData.valueRatio * shakeData.keepMaxHeight;
			if( shakeData.limitValue >= shakeData.minHeight )
			{
				shakeData.minHeight = shakeData.limitValue;
			}

			shakeData.maxHeight += shakeData.valueRatio * shakeData.keepMaxHeight;
			if( shakeData.limitValue >= shakeData.maxHeight )
			{
				shakeData.maxHeight = shakeData.limitValue;
				limitCheck ++;
			}
		}

		if( limitCheck == 2 )
		{
			isShake				= false;
			shakeData.isShake	= false;
		}
	}

	// カメラへの反映
	void SetNowCamera()
	{
		// 注視位置
		Vector3 lookAt;

		// 揺れる
		if( shakeData.isShake == true )
		{
			// During shake the point is offset like the camera, so the view stays parallel.
			lookAt	= lookAtPosition + shakeData.shakeVal + aimOffset + lookAtOffset;
			transform.LookAt( lookAt );
		}
		else
		{
			lookAt	= lookAtPosition + aimOffset + lookAtOffset;

			// 疑似ゆっくり上下移動
			float height = Mathf.Cos( autoShakeRadian );
			// Vertical bob of plus or minus 0.15 units; with auto shake off the angle stays where
			// it was, 0 after a floor change, which gives a constant lift of 0.15.
			lookAt.y += 0.15f * height;
			transform.LookAt( lookAt );
		}
		// LookAt only sets yaw and pitch, so the roll from rotation.z is applied afterwards.
		transform.Rotate( new Vector3( 0f, 0f, rotation.z ) );
	}

	public static Vector3 GetAimOffset()
	{
		return SingletonMonoBehaviour<MainCameraControl>.Instance.aimOffset;
	}

	// 現在の注視位置から対象の場所に再度移動する場合と、既存の注視位置からその場所に移動を始める場合に使用する
	public static IEnumerator UpdateAimOffset( Vector3 _aimOffsetPosition, float _fadeTime )
	{
		// Animates aimOffset linearly to the given value over the fade time; a second call while
		// one runs returns at once.
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;

		if( self.isUpdateAim == true ) yield break;

		float		timeCount = 0f;
		self.isUpdateAim = true;

		Vector3		aimOffsetPosition = _aimOffsetPosition - self.aimOffset;
		Vector3		startAimOffsetPosition = self.aimOffset;

		self.isStopUpdateAim = false;
		while( timeCount < _fadeTime )
		{
			if( self.isStopUpdateAim == true ) break;
			// Paused frames yield without adding time, so the fade resumes where it stopped.
			if( IsPause() == true ){ yield return 0; continue; }

			// Ratio is taken before the time step, so the first frame sits at the start value.
			self.aimOffset = startAimOffsetPosition + aimOffsetPosition * ( timeCount / _fadeTime );

			yield return 0;

			timeCount += Time.deltaTime;
		}
		// A finished fade snaps to the exact target; a stopped one keeps the last interpolated
		// value. A fade time of 0 or less snaps at once.
		if( timeCount >= _fadeTime )
		{
			// キープファクターの計算ミスを直す
			self.aimOffset = _aimOffsetPosition;
		}
		self.isUpdateAim = false;
		self.isStopUpdateAim = false;
	}

	public static Vector3 GetRotation()
	{
		return SingletonMonoBehaviour<MainCameraControl>.Instance.rotation;
	}

	/// <summary>
	/// Returns the value just assigned.
	/// </summary>
	public static Vector3 SetRotation( Vector3 _rotation )
	{
		return SingletonMonoBehaviour<MainCameraControl>.Instance.rotation = _rotation;
	}

	//回転量を計算するだけ
	public static IEnumerator SpinToRotation( Vector3 _toRotation, float _fadeTime )
	{
		// Animates rotation linearly per Euler component; the difference is not wrapped, so going
		// from 170 to -170 turns through 340 degrees.
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;

		if( self.isSpinning == true ) yield break;

		float		timeCount = 0f;
		self.isSpinning = true;

		Vector3		spinRotation = _toRotation - self.rotation;
		Vector3		startRotation = self.rotation;

		self.isStopSpin = false;
		while( timeCount < _fadeTime )
		{
			if( self.isStopSpin == true ) break;
			if( IsPause() == true ){ yield return 0; continue; }

			self.rotation = startRotation + spinRotation * ( timeCount / _fadeTime );

			yield return 0;

			timeCount += Time.deltaTime;
		}
		if( timeCount >= _fadeTime )
		{
			// キープファクターの計算ミスを直す
			self.rotation = _toRotation;
		}
		self.isSpinning = false;
		self.isStopSpin = false;
	}

	// 位置を指定座標へ設定する
	public static void SetPosition( Vector3 _position )
	{
		// Overwritten by the next CameraSetUp unless the mode is FIXED or the view is not being
		// rebuilt.
		SingletonMonoBehaviour<MainCameraControl>.Instance.transform.position = _position;
	}

	// 現在の位置を取得する
	public static Vector3 GetPosition()
	{
		return SingletonMonoBehaviour<MainCameraControl>.Instance.transform.position;
	}

	public static void SetLookAtPosition( Vector3 _lookAtPositon )
	{
		SingletonMonoBehaviour<MainCameraControl>.Instance.lookAtPosition = _lookAtPositon;
	}

	public static void SetAimOffset( Vector3 _aimOffset )
	{
		SingletonMonoBehaviour<MainCameraControl>.Instance.aimOffset = _aimOffset;
	}

	public static Vector3 GetLookAtPosition()
	{
		return SingletonMonoBehaviour<MainCameraControl>.Instance.lookAtPosition;
	}

	// 位置を相対的に変更する
	public static void MovePosition( Vector3 _vec )
	{
		SingletonMonoBehaviour<MainCameraControl>.Instance.transform.position += _vec;
	}

	public static void MoveLookAtPosition( Vector3 _vec )
	{
		SingletonMonoBehaviour<MainCameraControl>.Instance.lookAtPosition += _vec;
	}


	//! 指定の場所まで移動する関数
	public static IEnumerator MoveToPosition( Vector3 _position, float _fadeTime )
	{
		// Each frame closes the fraction timeCount divided by fade time of the remaining gap, so
		// for example at half time half the remaining gap is closed; it raises no flag, does not
		// watch a stop flag, and ends without a final snap.
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;

		float		timeCount = 0f;

		while( timeCount < _fadeTime )
		{
			if( IsPause() )
			{
				yield return 0;
				continue;
			}

			self.transform.position += ( _position - self.transform.position )
									 * ( timeCount / _fadeTime );

			yield return 0;

			timeCount += Time.deltaTime;
		}
	}

	/// <summary>
	/// Builds the two-key progress curve; each move type has default tangents and any tangent
	/// argument other than NONE replaces them.
	/// </summary>
	private static void SetMoveAnimationCurve( CAMERA_MOVE_TYPE _type, float _inTan, float _outTan )
	{
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;

		float	inTan = 0.0f;
		float	outTan = 0.0f;

		switch( _type )
		{
		case CAMERA_MOVE_TYPE.LINEAR:
			inTan	= 1.0f;
			outTan	= 1.0f;

			// Tangents 1 and 1 give a straight line; 0 at both ends gives the cubic 3t squared
			// minus 2t cubed, for example 0.5 at t 0.5.
			if( _inTan != NONE ) inTan = _inTan;
			if( _outTan != NONE ) outTan = _outTan;
			break;
		case CAMERA_MOVE_TYPE.EASE_IN:
			inTan	= 0.0f;
			outTan	= 2.0f;
			if( _inTan != NONE ) inTan = _inTan;
			if( _outTan != NONE ) outTan = _outTan;
			break;
		case CAMERA_MOVE_TYPE.EASE_OUT:
			inTan	= 2.0f;
			outTan	= 0.0f;
			if( _inTan != NONE ) inTan = _inTan;
			if( _outTan != NONE ) outTan = _outTan;
			break;
		case CAMERA_MOVE_TYPE.EASE_INOUT:
			inTan	= 0.0f;
			outTan	= 0.0f;
			if( _inTan != NONE ) inTan = _inTan;
			if( _outTan != NONE ) outTan = _outTan;
			break;
		}

		self.moveAnimationCurve = new AnimationCurve( new Keyframe( 0f, 0f, inTan, inTan ), new Keyframe( 1f, 1f, outTan, outTan ) );
	}

	/// <summary>
	/// Switches to battle mode, which drops the lock-area clamp, then waits for the look-at move.
	/// </summary>
	public static IEnumerator SetBattleCamera( Vector3 _lookAtPosition, float _fadeTime, CAMERA_MOVE_TYPE _type, float _inTan, float _outTan )
	{
		ChangeCameraState( MODE.BATTLE );
		yield return MoveToLookAtPositionCoroutine( _lookAtPosition, _fadeTime, _type, _inTan, _outTan );
	}

	/// <summary>
	/// Fire-and-forget form of the look-at move that turns following off; a fade time of 0 or less
	/// sets the point and runs Update immediately so the camera moves this frame.
	/// </summary>
	public static void MoveToLookAtPosition( Vector3 _lookAtPosition, float _fadeTime, CAMERA_MOVE_TYPE _type, float _inTan, float _outTan )
	{
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;

		self.isMoveTo = true;
		self.isFollowTarget = false;
		self.keepPosition = self.lookAtPosition;

		if( _fadeTime > 0.0f )
		{
			self.isMoving = true;
			self.StartCoroutine( MoveToLookAtPositionCoroutine( _lookAtPosition, _fadeTime, _type, _inTan, _outTan ) );
		}
		else
		{
			self.lookAtPosition = _lookAtPosition;
			self.Update();
		}
	}

	/// <summary>
	/// Moves lookAtPosition along the progress curve to the given point with following off; the
	/// point before the move is saved to keepPosition for MoveToLookAtPrevPosition.
	/// </summary>
	public static IEnumerator MoveToLookAtPositionCoroutine( Vector3 _lookAtPosition, float _fadeTime, CAMERA_MOVE_TYPE _type, float _inTan, float _outTan )
	{
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;

		float		timeCount = 0f;
		self.isMoving = true;

		self.isMoveTo = true;
		self.isFollowTarget = false;
		self.keepPosition = self.lookAtPosition;

		Vector3		moveVec = _lookAtPosition - self.lookAtPosition;

		// Inside SetFloorCamera, a move to the point the camera already frames turns following
		// back on straight away.
		if( self.isReset == true )
		{
			if( moveVec == Vector3.zero )
			{
				// 目的地と現在地が同じ場合
				self.isFollowTarget = true;
			}
		}

		Vector3		startLookPosition = self.lookAtPosition;

		SetMoveAnimationCurve( _type, _inTan, _outTan );

		self.isStopMove = false;
		while( timeCount < _fadeTime )
		{
			if( self.isStopMove == true ) break;
			if( IsPause() == true ){ yield return 0; continue; }

			// The curve maps normalized time to progress, so eased curves change speed while the
			// start and end points stay fixed.
			float	ratio = self.moveAnimationCurve.Evaluate( timeCount/_fadeTime );
			self.lookAtPosition = startLookPosition + moveVec * ratio;

			yield return 0;

			timeCount += Time.deltaTime;
		}
		// Only a completed move snaps to the exact point; a stopped move keeps the last
		// interpolated position.
		if( timeCount >= _fadeTime )
		{
			self.lookAtPosition = _lookAtPosition;
		}
		self.isMoving = false;
		self.isStopMove = false;
	}

	// 座標ではなく、特定の位置を対象にする場合
	public static IEnumerator MoveToLookAtMovingPosition( Transform target, float _fadeTime, CAMERA_MOVE_TYPE _type, float _inTan, float _outTan )
	{
		// Like MoveToLookAtPositionCoroutine but re-reads the Transform every frame, so a moving
		// target is reached at the end; keepPosition is not updated.
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;

		float		timeCount = 0f;
		self.isMoving = true;

		self.isMoveTo = true;
		self.isFollowTarget = false;

		SetMoveAnimationCurve( _type, _inTan, _outTan );

		self.isStopMove = false;
		Vector3		startPos = self.lookAtPosition;
		while( timeCount < _fadeTime )
		{
			if( self.isStopMove == true ) break;
			if( IsPause() == true ){ yield return 0; continue; }

			float	ratio = self.moveAnimationCurve.Evaluate( timeCount/_fadeTime );
			Vector3 moveVec = target.position - startPos;
			self.lookAtPosition = startPos + moveVec * ratio;

			yield return 0;

			timeCount += Time.deltaTime;
		}
		if( timeCount >= _fadeTime )
		{
			self.lookAtPosition = target.position;
		}

		// Following resumes only for the gimmick camera and only after a move that was not
		// stopped.
		if( IsGimmickCamera == true
		&& self.isStopMove == false )
		{
			self.isFollowTarget = true;
		}

		self.isMoving = false;
		self.isStopMove = false;
	}

	/// <summary>
	/// Returns to the point saved before the last look-at move; that move saves the current point
	/// again, so two calls in a row swap back and forth.
	/// </summary>
	public static IEnumerator MoveToLookAtPrevPosition( float _fadeTime, CAMERA_MOVE_TYPE _type, float _inTan, float _outTan )
	{
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;
		if( !self.isMoveTo ) yield break;

		yield return self.StartCoroutine( MoveToLookAtPositionCoroutine( self.keepPosition, _fadeTime, _type, _inTan, _outTan ) );
	}

	/// <summary>
	/// Moves to where the target stood when called, then hands control back to following.
	/// </summary>
	public static IEnumerator MoveToLookAtTargetPosition( float _fadeTime, CAMERA_MOVE_TYPE _type, float _inTan, float _outTan )
	{
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;
		if( !self.isMoveTo ) yield break;
		if( self.targetTrans == null ) yield break;

		yield return self.StartCoroutine( MoveToLookAtPositionCoroutine( self.targetTrans.position, _fadeTime, _type, _inTan, _outTan ) );

		self.isFollowTarget = true;
	}

	/// <summary>
	/// Moves to the character's position at call time without changing the followed target.
	/// </summary>
	public static IEnumerator MoveToLookAtCharacterPosition( BaseCharacter chara, float _fadeTime, CAMERA_MOVE_TYPE _type, float _inTan, float _outTan )
	{
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;

		// キャラを移動対象とする場合適用する
		yield return self.StartCoroutine( MoveToLookAtPositionCoroutine( chara.transform.position, _fadeTime, _type, _inTan, _outTan ) );
	}
	// 視野角変更
	public static IEnumerator UpdateFieldView( float _fieldView, float _fadeTime )
	{
		// Animates the camera's field of view linearly; unlike zoom and spin it has no re-entry
		// guard, so a second call runs alongside the first.
		float		timeCount = 0f;

		float		startFieldView = camera.fieldOfView;
		float		differenceFieldView = _fieldView - camera.fieldOfView;

		SingletonMonoBehaviour<MainCameraControl>.Instance.isFieldView = true;
		SingletonMonoBehaviour<MainCameraControl>.Instance.isStopFieldView = false;
		while( timeCount < _fadeTime )
		{
			if( SingletonMonoBehaviour<MainCameraControl>.Instance.isStopFieldView == true ) break;
			if( IsPause() == true ){ yield return 0; continue; }

			camera.fieldOfView = startFieldView + differenceFieldView * ( timeCount / _fadeTime );

			yield return 0;

			timeCount += Time.deltaTime;
		}
		if( timeCount >= _fadeTime )
		{
			camera.fieldOfView = _fieldView;
		}
		SingletonMonoBehaviour<MainCameraControl>.Instance.isFieldView = false;
		SingletonMonoBehaviour<MainCameraControl>.Instance.isStopFieldView = false;
	}

	// 注視位置へのズーム距離
	public static IEnumerator ZoomToLookAt( float _distance, float _fadeTime )
	{

		// Animates distance linearly; a call made while a zoom runs returns at once.
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;
		if( self.isZooming == true ) yield break;

		float		timeCount = 0f;
		self.isZooming = true;
		float		startDistance = self.distance;
		float		differenceDistance = _distance - self.distance;

		self.isStopZoom = false;
		while( timeCount < _fadeTime )
		{
			if( self.isStopZoom == true ) break;
			if( IsPause() == true ){ yield return 0; continue; }

			self.distance = startDistance + differenceDistance * ( timeCount / _fadeTime );

			yield return 0;

			timeCount += Time.deltaTime;
		}
		if( timeCount >= _fadeTime )
		{
			self.distance = _distance;
		}
		self.isZooming = false;
		self.isStopZoom = false;
	}

	// キャラクターへの追従
	public static IEnumerator ChangeFollowTarget( BaseCharacter chara, float _fadeTime, CAMERA_MOVE_TYPE _type, float _inTan, float _outTan )
	{
		// After the move, the character becomes the followed target and UpdateTarget re-resolves
		// it from its id on the next Update.
		if( chara == null ) yield break;

		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;
		yield return self.StartCoroutine( MoveToLookAtPositionCoroutine( chara.transform.position, _fadeTime, _type, _inTan, _outTan ) );
		self.nowTargetName	= Common.IntTryParse( chara.param.id );
		self.targetTrans	= chara.transform;
		self.isFollowTarget	= true;
		self.isUpdateTarget = true;
	}

	// フロアカメラのAimOffsetセット
	public static void SetFloorAimOffset( float _fadeTime )
	{
		// Starts an aimOffset fade back to the stored floor preset without waiting for it.
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;

		Vector3 floorCameraAim	= self.keepFloorCamera.lookAtPos;

		self.StartCoroutine( UpdateAimOffset( floorCameraAim, _fadeTime ) );
	}

	// フロアカメラ設定
	public static IEnumerator SetFloorCamera( float _fadeTime, CAMERA_MOVE_TYPE _type, float _inTan, float _outTan )
	{
		// Returns the camera to the stored floor preset: aimOffset, rotation, distance and field
		// of view fade in parallel, the leader becomes the target unless the gimmick camera is on,
		// and the coroutine ends when all fades finish.
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;

		// Fixed floors have no follow camera to restore.
		if( self.keepFloorCamera.mode == MODE.FIXED ) yield break;

		self.isReset = true;

		self.nowTargetName = FieldPartyManager.GetPartyLeaderNameIndex();
		BaseCharacter chara = EventManager.GetEventCharaFromID( self.nowTargetName );
		// The event character looked up by the leader's id becomes the Transform used for
		// following.
		BaseObject character	= EventManager.GetEventCharaFromID( self.nowTargetName );

		if( character )
		{
			self.targetTrans	= character.transform;
		}

		// イベントなどからのセットアップスタート

		// 所望カメラ位置
		float		distance = self.keepFloorCamera.lookAtPosDistance;
		Vector3		floorRotation = self.keepFloorCamera.eulerAngles;
		Vector3		aimOffset = self.keepFloorCamera.lookAtPos;
		float		fieldView = self.keepFloorCamera.fieldView;

		// Fades already running keep their own targets because the guarded coroutines return at
		// once.
		self.StartCoroutine( UpdateAimOffset( aimOffset, _fadeTime ) );
		self.StartCoroutine( SpinToRotation( floorRotation, _fadeTime ) );
		self.StartCoroutine( ZoomToLookAt( distance, _fadeTime ) );
		self.StartCoroutine( UpdateFieldView( fieldView, _fadeTime ) );

		// ギミックカメラなら対象切り替えしない
		if( !self.isGimmickCamera )
		{
			yield return self.StartCoroutine( ChangeFollowTarget( chara, _fadeTime, _type, _inTan, _outTan ) );
		}

		// Waits for every parallel fade before releasing isReset and turning the dead zone back
		// on.
		while( !IsStopAction() )
		{
			yield return 0;
		}

		self.isReset = false;
		self.isKeepRadius	= true;
	}

	// 注視位置にフォローさせるフラグをセットする
	public static void SetTargetFollow()
	{
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;
		self.isFollowTarget = true;
	}

	// 注視位置からフォローせえるフラグを落とす
	public static void StopTargetFollorw()
	{
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;
		self.isFollowTarget = false;
	}

	// カメラシェイクセット
	public static void SetShake( float interval, float intervalRatio, float limitInterval, float minHeight, float maxHeight, float minWidth, float maxWidth, float valueRatio, float limitValue, float endTime )
	{
		// Stores the shake parameters and the starting interval and maxima that the growth steps
		// scale by; the first offset appears once interval seconds pass.
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;
		self.isShake					= true;
		self.shakeData.intervalTime		= 0f;
		self.shakeData.keepTime			= 0f;
		self.shakeData.interval			= interval;
		self.shakeData.keepInterval		= interval;
		self.shakeData.intervalRatio	= intervalRatio;
		self.shakeData.limitInterval	= limitInterval;
		self.shakeData.minHeight		= minHeight;
		self.shakeData.maxHeight		= maxHeight;
		self.shakeData.keepMaxHeight	= maxHeight;
		self.shakeData.minWidth			= minWidth;
		self.shakeData.maxWidth			= maxWidth;
		self.shakeData.keepMaxWidth		= maxWidth;
		self.shakeData.valueRatio		= valueRatio;
		self.shakeData.limitValue		= limitValue;
		self.shakeData.endTime			= endTime;
	}

	//カメラシェイク(つよさ)
	public static void SetShake( SHAKE_STRENGTH _strength, SHAKE_TYPE _type )
	{
		// Only turns the shake switch on; the parameters last stored in shakeData stay in use.
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;
		self.isShake = true;	
	}

	// カメラの振動を停止する
	public static void StopShake()
	{
		// Ends the shake at once; the next CameraSetUp places the camera without an offset.
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;
		self.isShake			= false;
		self.shakeData.isShake	= false;
	}

	/// <summary>
	/// Reports whether the camera's pause category is active; every animation coroutine checks it
	/// before advancing.
	/// </summary>
	static bool IsPause()
	{
		MainCameraControl self = SingletonMonoBehaviour<MainCameraControl>.Instance;

		if( Pauser.CheckPauseFlag( self.pauseFlag ) == true ){ return true; }
		return false;
	}

	/// <summary>
	/// Camera modes read by Update; FIXED floors skip both repositioning and aiming.
	/// </summary>
	public enum MODE
	{
		BATTLE,
		FIELD,
		WORLD,
		FIXED,
	}
}
