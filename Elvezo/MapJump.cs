/*
 * Implements map-transition trigger objects and a shared flag that keeps transitions from
 * overlapping. SetParameter copies placement data into the transform and a MapJumpParameter, adds
 * a trigger collider of the requested shape when none exists, and registers the object with
 * SceneManager. TOUCH, TOUCH2, DOOR, DOOR_SE and MOVE jump from OnTriggerEnter. For WMAP,
 * OnTriggerStay sets touched, Run shows the destination telop while the lead member faces the
 * object, and a button press (StartAction) changes scene only while that telop is open. The
 * coroutine jumps refuse to start while the MapJumpManager flag is set, and it is cleared on each
 * level load.
 */
using System.Collections;
using UnityEngine;

namespace Elvezo
{

public class MapJumpManager : SingletonBehaviorManager<MapJumpManager>
{
	/// <summary>
	/// Shared by every MapJump through the singleton instance; set when a jump begins and cleared
	/// by OnLevelWasLoaded.
	/// </summary>
	private bool _isMapJump=false;

	public static bool isMapJump
	{
		get{return SingletonMonoBehaviour<MapJumpManager>.Instance._isMapJump;}
		set{SingletonMonoBehaviour<MapJumpManager>.Instance._isMapJump = value;}
	}

	// マップ移動後、フラグをもとに戻す
	void OnLevelWasLoaded(int level)
	{
		// Unity calls this after a new scene loads; without the reset, the touch, transfer and
		// move coroutines in the next scene would exit at their flag check.
		_isMapJump = false;	
	}
}

public class MapJump : BaseObject
{
	public string colType;	// コリジョンタイプ
	public bool touched;	// 触れているか

	private MapJumpParameter _mapJumpParam = null;
	public MapJumpParameter mapJumpParam
	{
		get
		{
			// Created lazily, so Awake and SetParameter work on the same instance whichever runs
			// first.
			if(_mapJumpParam == null)
			{
				_mapJumpParam = new MapJumpParameter();
			}
			return _mapJumpParam;
		}
	}

	public MapJumpType jumpType = MapJumpType.NONE;	// マップジャンプタイプ

	protected override void Awake()
	{
		SingletonBehaviorManager<MapJumpManager>.Add(this);

		base.Awake ();
		
		// The base param refers to the same object, so values written later by SetParameter are
		// visible through it.
		param = mapJumpParam;
	}

    //何かしらのボタンを押して起動する
	public override void StartAction()
	{
		// Button jumps are ignored during battle and while a scene change is already running.
		if(GameManager.NowGameState
			== GAME_STATE.BATTLE)return;
		if(SceneManager.IsChangingScene)return;

		switch(jumpType)
		{
			case MapJumpType.WMAP:		//ワールドマップ
				MapJumpWorldMap();
				break;
			
			case MapJumpType.TRANS:		//乗り物専用ワールドマップ
				break;
		}
	}

	//パラメータを登録
	public void SetParameter(ref MapJumpObjectParams param, string _comment="")
	{
		mapJumpParam.id					= param.id;

		// "-1" means no unique id, and the current value is kept.
		if (param.uniqueId != "-1") {
			mapJumpParam.uniqueId = param.uniqueId;
		}

		
		transform.position				= param.pos;
		transform.eulerAngles			= param.rot;
		jumpType						= (MapJumpType)param.jumpType;
		// TRANS jumps are shrunk to zero scale; every other type uses the configured scale.
		transform.localScale 			= jumpType == MapJumpType.TRANS? Vector3.zero:param.scale;	// 乗り物専用の調整
		
		mapJumpParam.jumpSE				= param.soundName;
		mapJumpParam.jumpType			= param.jumpType;
		mapJumpParam.jumpMapName		= param.jumpMapName;			// 遷移先シーン名
		mapJumpParam.jumpToTransform	= param.jumpToTransform;	// トランスフォーム
		mapJumpParam.collisionType		= param.collisionType;

		//コリジョン取得
		touched = false;
		// A collider already on the object is kept unchanged. An unknown collisionType only logs,
		// leaving the object without a collider, so none of the trigger methods below can fire.
		Collider checkCol = this.transform.GetComponent<Collider>();
		if(checkCol == null)
		{
			//生成する
			if(mapJumpParam.collisionType == "BOX")
			{
				BoxCollider col = this.gameObject.AddComponent<BoxCollider>() as BoxCollider;
				col.isTrigger = true;
			}
			else if(mapJumpParam.collisionType == "SPHERE")
			{
				SphereCollider col = this.gameObject.AddComponent<SphereCollider>() as SphereCollider;
				col.isTrigger = true;
			}
			else if(mapJumpParam.collisionType == "CAPSULE")
			{
				CapsuleCollider col = this.gameObject.AddComponent<CapsuleCollider>() as CapsuleCollider;
				// Only the capsule gets an explicit height; box and sphere keep Unity's default
				// size.
				col.height = 2;
				col.isTrigger = true;
			}
			else
			{
				Debug.Log("マップジャンプ：コリジョンタイプ【"+param.collisionType+"】は使えません。");
			}
		}
		SceneManager.AddMapJumpObject(this);
	}

	//毎フレーム呼ばれるRunメソッド
	public override void Run()
	{
		// フィールド専用ワールドマップ
		if(touched && 
			 !GuiManager.IsShowTelop && 
			 GameManager.NowGameState == GAME_STATE.WORLD &&
			 !FieldPartyManager.isAirShip)
		{
			// Vector from the lead member to this object. An angle of 90 or less means the object
			// is in the member's front half, so the telop appears only when facing it; standing
			// with it straight behind gives 180 and no telop.
			Vector3 targetPos = transform.position - FieldPartyManager.Member[0].transform.position;
			
			if(Vector3.Angle(targetPos, FieldPartyManager.Member[0].transform.forward)  <= 90)
			{
				ShowTelop();
			}
		}

		// Events, scene changes and the airship close the telop and clear touched.
		if(EventManager.IsEvent || 
		   SceneManager.IsChangingScene || 
  		   FieldPartyManager.isAirShip)
		{
			CloseMapJumpTelop();
		}
	}
	
	//コリジョンとキャラの衝突判定がTRUEになった瞬間に呼ばれるメソッド
	protected override void OnTriggerEnter(Collider collide)
	{
		base.OnTriggerEnter(collide);
		
		// Non-player colliders are ignored, and battle, a running scene change or being near the
		// airship block every jump type.
		if(!FieldPartyManager.IsPlayer(ref collide)) return;
		if(GameManager.NowGameState == GAME_STATE.BATTLE)return;
		if(SceneManager.IsChangingScene)return;
		if(FieldPartyManager.isNearAirShip)return;

		//移動タイプ
		switch(jumpType)
		{
			case MapJumpType.TOUCH:		//触れたら移動
				StartCoroutine(MapJumpTouch());
				break;
			
			case MapJumpType.TOUCH2:	//触れたら移動2 ホワイトアウト
				// The white fade colour is set before the coroutine so the later scene change uses
				// it.
				SceneManager.fadeColor = Color.white;
				StartCoroutine(MapJumpTouch());
				break;
			
			case MapJumpType.DOOR:		//ドアジャンプ
				MapJumpDoor();
				break;

			case MapJumpType.DOOR_SE:
				MapJumpDoor();
				break;
			
			case MapJumpType.MOVE:		// キャラ動作(移動)
				MapJumpMove();
				break;
		}

		// The sound is played after the jump starts; an empty name or "-1" means no sound, and it
		// plays only when GetSEParameter resolves the name to a sheet and cue number.
		if(OtherExtention.IsNullOrEmpty(mapJumpParam.jumpSE)==false && mapJumpParam.jumpSE != "-1")
		{
			string sheet = null;
			int num = 0;
			if(Common.GetSEParameter(mapJumpParam.jumpSE, ref sheet, ref num, true))
			{
				SoundManager.PlaySEWithSheet(sheet, num, AudioPlayerCri.seCategory.seCategoryMain);
			}
		}
	}

	//コリジョンとキャラの衝突判定がTRUEの間に呼ばれるメソッド
	void OnTriggerStay(Collider collide)
	{
		if(!FieldPartyManager.IsPlayer(ref collide)) return;

		// Set on each physics step the player stays inside; CloseMapJumpTelop clears it, so Run
		// only sees true while the player remains in the trigger.
		touched = true;
	}
	
	//コリジョンとキャラの衝突判定がFALSEになった瞬間に呼ばれるメソッド
	protected override void OnTriggerExit(Collider collide)
	{
		base.OnTriggerExit(collide);
		
		//プレイヤーを検出したら、テロップを閉じる
		if(FieldPartyManager.IsPlayer(ref collide))
		{
			CloseMapJumpTelop();
		}
	}

	//タッチ
	IEnumerator MapJumpTouch()
	{
		// The flag stops a second trigger from starting another jump before the scene loads. The
		// jump then marks the lead member, stops camera following and waits half a second before
		// changing scene.
		if(MapJumpManager.isMapJump)yield break;
		MapJumpManager.isMapJump = true;
			
		FieldPartyManager.Member[0].isMapJumpMove = true;

		MainCameraControl.StopTargetFollorw();
		
		yield return new WaitForSeconds(0.5f);
		
		SceneManager.ChangeScene(mapJumpParam.jumpMapName, mapJumpParam.jumpToTransform);
	}
	
	//テロップ表示処理を記述
	void ShowTelop()
	{
		//テロップ表示処理
		
		NextFloorDataInfo info;
		info.pos = transform.position;
		info.isVisible = true;
		
		FloorDataInfo data;
		// The destination's display name is looked up by jump map name and shared through
		// SceneManager.NextFloorInfo.
		ParameterManager.GetFloorData(mapJumpParam.jumpMapName, out data);
		info.mapName = data.mapName;
		
		SceneManager.NextFloorInfo = info;
		
		//表示
		if(SceneManager.NextFloorInfo.isVisible)
		{
			GuiManager.OpenTelop(BalloonPosition.TOP, SceneManager.NextFloorInfo.mapName);
		}
	}
	
	void CloseMapJumpTelop()
	{
		//テロップ閉じる
		if( GuiManager.IsShowTelop)
		{
			// Resetting to a default value clears isVisible and the stored name.
			SceneManager.NextFloorInfo = new NextFloorDataInfo();
			
			GuiManager.CloseCommonWindow();
		}
		
		// Cleared even when no telop was open, so Run waits for the next OnTriggerStay.
		touched = false;
	}
	
	//ドアジャンプ
	private void MapJumpDoor()
	{
		// ドアジャンプのアイドル動作
		FieldPartyManager.SetPartyIdleMotion(0.5f);

		// マップ切り替え
		SceneManager.ChangeScene(mapJumpParam.jumpMapName,  mapJumpParam.jumpToTransform);
	}

	//フィールドワールドマップ
	void MapJumpWorldMap()
	{
		// The telop is only open after Run found the player inside and facing the object.
		if(!GuiManager.IsShowTelop)return;

		// The flag is set under the same camp-UI and airship conditions that gate the scene change
		// below.
		if(FieldPartyManager.isNearAirShip == false && UiCampManager.IsShowing == false)
		   MapJumpManager.isMapJump = true;
		
		if(UiCampManager.IsShowing == false && 
			FieldPartyManager.isNearAirShip == false &&
			GuiManager.IsShowTelop)
	   {
			SceneManager.ChangeScene(mapJumpParam.jumpMapName, mapJumpParam.jumpToTransform);
			GuiManager.CloseCommonWindow();
		}
	}

	public void MapJumpTransfer()
	{
		StartCoroutine(Transfer());
	}


	IEnumerator Transfer()
	{
		// 既にマップジャンプが起動している場合は何もしない
		if(MapJumpManager.isMapJump)yield break;
		MapJumpManager.isMapJump = true;

		if(GuiManager.IsShowTelop)
		{
			GuiManager.CloseCommonWindow();
		}

		// Waits for the party's transfer toward this object's position before switching to a white
		// fade and changing scene.
		yield return StartCoroutine(FieldPartyManager.Transfer(this.gameObject.transform.position));

		SceneManager.fadeColor = Color.white;

		SceneManager.ChangeScene(mapJumpParam.jumpMapName,  mapJumpParam.jumpToTransform);
	}

	// 移動ジャンプ
	private void MapJumpMove()
	{
		StartCoroutine(MapJumpMoveCoroutine());
	}
	
	IEnumerator MapJumpMoveCoroutine()
	{
		if(MapJumpManager.isMapJump)yield break;
		MapJumpManager.isMapJump = true;
		
		if(GuiManager.IsShowTelop)
		{
			GuiManager.CloseCommonWindow();
		}
		
		// Same order as Transfer, but the party moves through FieldPartyManager.Gate.
		yield return StartCoroutine(FieldPartyManager.Gate(this.gameObject.transform.position));
		
		SceneManager.fadeColor = Color.white;
		
		SceneManager.ChangeScene(mapJumpParam.jumpMapName,  mapJumpParam.jumpToTransform);
	}

}
}
