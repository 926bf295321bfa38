/*
 * Controls a map-placed NPC. It registers with FieldNPCManager in Awake and unregisters in
 * OnDestroy. Start passes NpcUpdateWithWandering to ChangeState, uses the NPC's own position when
 * the group's move center is unset, and loads and plays its initial motion. On each update in the
 * field it starts a new wander cycle when none is running and no main or sub event is active;
 * being invisible, its own event or any other game state cancels wandering.
 */
using UnityEngine;
using System.Collections;

namespace Elvezo
{
public class NPCControl : BaseCharacter
{
	public NPCCharacter npcChara;	// マップ設定されているNPCキャラデータ
	public NPCGroupParameter group;	// マップ設定されているNPCグループデータ

	private NPCParameter _npcParam = null;
	public NPCParameter npcParam
	{
		get
		{
			if(_npcParam == null)
			{
				_npcParam = new NPCParameter();
			}
			return _npcParam;
		}
		set{_npcParam = value;}
	}

	protected override void Awake ()
	{
		base.Awake();

		// The base param refers to the same NPCParameter returned by npcParam.
		param = npcParam;
		
		FieldNPCManager.Add(this);
	}

	protected override void Start()
	{
		base.Start ();

		ChangeState(NpcUpdateWithWandering);
		
		// グループの移動中心が未設定なら、自分の位置を移動中心にする
		if(group != null && (group.moveCenterPos == Vector3.zero || group.moveCenterPos == Common.VECTOR3_MINUS_ONE))
			group.moveCenterPos = this.transform.position;

		// 初期モーション登録
		StartCoroutine(InitAnimationCoroutine());
	}

	// この npc のマップ初期モーションのclipを取得するコルーチン
	public IEnumerator LoadInitiAnimationCoroutine()
	{
		// Only loads the clip without playing it; InitAnimationCoroutine loads and applies it. A
		// clip that is already resident is not loaded again, and "-1" means no initial state.
		if(animator != null &&
			animOverrideCtrl.overrideController != null)
		{
			if(npcParam.initState != "-1")
			{
				if(!Common.IsResidentStateOrClip(this, npcParam.initState))
				{
					string path = Common.GetAnimationClipFilePath(animator, npcParam.initState);
					yield return StartCoroutine(ResourceManager.LoadResource<AnimationClip>(path, null, ResourceManager.loadCategory.loadCategoryField));
				}
			}
		}
	}

	// この npc の初期モーションをセットするコルーチン
	private IEnumerator InitAnimationCoroutine()
	{
		if(animator != null &&
			animOverrideCtrl.overrideController != null)
		{
			if(npcParam.initState != "-1")
			{
				// AnimEvent経由で読むモーションであれば、ここで読む
				if(!Common.IsResidentStateOrClip(this, npcParam.initState))
				{
					string path = Common.GetAnimationClipFilePath(animator, npcParam.initState);
					yield return StartCoroutine(ResourceManager.LoadResource<AnimationClip>(path, null, ResourceManager.loadCategory.loadCategoryField));
				}
				
				// このnpcのマップ出現時の最初のモーションを初期化
				ChangeMotion(npcParam.initState);
			}
			else
			{
				// デフォルトは待機モーション
				yield return StartCoroutine(animator.ChangeStateCoroutine("f_idleLoop"));
			}
		}
	}

	//通常処理（NPCNodeから派生するStateで使用を想定）
	private void NpcUpdateWithWandering()
	{
		NpcUpdate();

		// マップ設定されているキャラ情報の登録がなければ、以降の処理は無意味
		if(npcChara == null)return;

		if(group == null) return;

		// 見えない状態であればキャンセル
		if (!IsVisible)
		{
			// Invisible NPCs stop wandering but still run NpcUpdate above.
			movableChara.WanderingCancel();
			return;
		}

		switch(GameManager.NowGameState)
		{
			case GAME_STATE.FIELD:

				if(isMyEvent){
					// 移動処理キャンセル
					movableChara.WanderingCancel();
				}
				else if(EventManager.IsMainEvent == false &&
				        EventManager.IsSubEvent == false)
				{
					// WanderingStart ignores calls while a cycle runs, so each call made after a
					// cycle ends starts the next one, with a wait of 0 to 3 seconds between moves.
					movableChara.WanderingStart(npcChara.moveSpeed, group.moveRange,
												group.moveCenterPos.x, group.moveCenterPos.y, group.moveCenterPos.z,
												0f, 3f);
				}
				break;
				
			default:
				//移動処理キャンセル
				movableChara.WanderingCancel();
				break;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Unregistering from FieldNPCManager mirrors the registration in Awake.
		FieldNPCManager.Remove(this);
	}

}
}
