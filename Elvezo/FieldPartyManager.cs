/*
 * Holds the field party as a list of PlayerControl objects parented under this singleton's
 * transform. Static entry points rebuild, reorder, add, drop and swap members, place them on scene
 * entry or at battle start, and run group motions, fades and poison feedback. List order matters:
 * index 0 is the leader, and in FIELD_STATE each later member chases the one before it. After the
 * list changes, SetPartyMemberVariable copies speeds and spacing into every member and
 * UpdateLeader reasserts the leader. Most accessors index member directly, so they expect Awake to
 * have run and, for leader-based calls, at least one member.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Elvezo
{
	public class FieldPartyManager : SingletonMonoBehaviour<FieldPartyManager>
	{	
		/// <summary>
		/// Slot in ColorCorrectionManager that PoisonEffectCroutine writes its tint filter into;
		/// each call to SetEffectFilter below replaces whatever is in this slot.
		/// </summary>
		private const int POISON_COLOR_FILTER_INDEX = 1;
		/// <summary>
		/// Components are written as 0-255 values over 255, so red is about 0.58 and blue about
		/// 0.83; alpha 0.3 is the peak of the poison flash.
		/// </summary>
		private static readonly Color POISON_COLOR = new Color( 148.0f / 255.0f, 0 / 255.0f, 211.0f / 255.0f, 0.3f );
		/// <summary>
		/// Length in seconds of each half of the flash (rise, then fall); at 60 fps each half lasts
		/// about five frames, and menu-paused frames do not count.
		/// </summary>
		private const float POISON_FADE_TIME = 0.075f;
		
		/// <summary>
		/// Returns the live list held by the instance, so callers that Add, Clear or assign through
		/// it change the party itself.
		/// </summary>
		public static List<PlayerControl> Member
		{			
			get { return(Instance.member); }
		}
		
		private List<PlayerControl> member;

		private int fightingTrimFrame = 30;	// インスペクタから変更する予定は無いので値は定数化
		public static int FightingTrimFrame{
			get{ return(Instance.fightingTrimFrame); }
			set{ Instance.fightingTrimFrame = value; }
		}

		public static PartyState NowPatyState
		{
			get{ return(Instance.nowPatyState); }
		}
		
		/// <summary>
		/// Raised at the start and lowered at the end of every CreatePartyMember run, so it counts
		/// creations still in flight; IsCreatePartyMemberNow reports whether it is non-zero.
		/// </summary>
		public int createPartyMemberCount;
		/// <summary>
		/// Written only by PartyStateChange, and only for FIELD_STATE and EMPTY_STATE.
		/// </summary>
		private PartyState nowPatyState;
		/// <summary>
		/// These speeds and the spacing below are copied into each member only when
		/// SetPartyMemberVariable runs, so runtime edits apply from the next call.
		/// </summary>
		public float dungeonRunSpeed = 6;
		public float dungeonWalkSpeed = 6;
		public float worldMoveSpeed = 6;
		public float distance = 0.8f;
		/// <summary>
		/// Used both as the spacing when placing members around a point and, with CollisionRadius
		/// added, as the raycast length that shortens that spacing near walls.
		/// </summary>
		public float jumpToOffset = 1.0f;
		public float gravity = -30.0f;

		/**
		 * ジャンプ先座標と移動中のプレイヤー座標とのオフセット
		 */
		public static float JumpToOffset
		{
			get{ return(Instance.jumpToOffset); }
		}
		
		/// <summary>
		/// One-shot value: the next GetBattlePosition adds it to the front distance and then resets
		/// it to zero.
		/// </summary>
		public float adjustEncountDistance;
		/**
		 * エンカウント時の座標調整
		 */
		public static float AdjustEncountDistance
		{
			get{ return(Instance.adjustEncountDistance); }
			set{ Instance.adjustEncountDistance = value; }
		}
		
		/**
		 * 重力
		 */
		public static float Gravity
		{
			get{ return(Instance.gravity); }
		}
		
		/// <summary>
		/// CollisionRadius also pads placement raycasts and sizes a joining member's sphere trigger
		/// in PartyIn.
		/// </summary>
		public float collisionRadius;
		public float collisionHeight;
		public float collisionPositionY;

		/**
		 * 当たり判定半径
		 */
		public static float CollisionRadius
		{
			get{ return(Instance.collisionRadius); }
		}
		
		/**
		 * 当たり判定高
		 */
		public static float CollisionHeight
		{
			get{ return(Instance.collisionHeight); }
		}

		/**
		 * 当たり判定位置の高さ調整
		 */
		public static float CollisionPositionY
		{
			get{ return(Instance.collisionPositionY); }
		}
		
		/**
		 * セーブポイントのトリガと接触しているかどうか
		 */
		public static bool isTouchSavePoint{ get; set; }
		
		/**
		 * 飛空艇で移動しているかどうか
		 */
		public static bool isAirShip{ get; set; }

		/**
		 * 飛空艇と接触しているかどうか
		 */
		public static bool isNearAirShip{ get; set; }
		
		/**
		 * メンバー変更中かどうか
		 */
		public static bool isMemberChanging{ get; private set; }
		
		/**
		 * パーティメンバーが動いているかどうか
		 */
		public static bool IsPartyMemberMoving
		{
			// True as soon as any member is heading to a battle position or its movingTransCtrl is
			// moving or spinning; a null or empty list gives false. Coroutines below poll this
			// once per frame.
			get
			{
				FieldPartyManager instance = Instance;
				if (instance.member.IsNullOrEmpty() == false) {
					for (var i = 0; i < instance.member.Count; i++) {
						if (instance.member[i].movingToBattlePos ||
						    instance.member[i].movingTransCtrl.moving ||
						    instance.member[i].movingTransCtrl.spinning) {
							return(true);
						}
					}
				}
				return(false);
			}
		}

		/**
		 * パーティメンバーのアルファ値が変更中かどうか
		 */
		public static bool IsPartyMemberAlphaFadeing
		{
			get
			{
				FieldPartyManager instance = Instance;
				if (instance.member.IsNullOrEmpty() == false) {
					for (var i = 0; i < instance.member.Count; i++) {
						// Same scan as IsPartyMemberMoving, but on each member's
						// charaColorChanger.alphaFading.
						if (instance.member[i].charaColorChanger.alphaFading) {
							return(true);
						}
					}
				}
				return(false);
			}
		}
		
		/// <summary>
		/// After base.Awake, an object that is not the registered Instance returns before touching
		/// the list; the list is created only when null, so an existing one is kept.
		/// </summary>
		protected override void Awake ()
		{
			base.Awake();
			if (this != Instance) {
				return;
			}
			if (this.member == null) 
				this.member = new List<PlayerControl> ();
		}
		
		/// <summary>
		/// Empties the list without destroying any GameObject and resets the save point and airship
		/// flags; isMemberChanging is left as it is.
		/// </summary>
		public static void Initialize()
		{
			var instance = Instance;
			instance.member.Clear();
			isTouchSavePoint = false;
			isAirShip = false;
			isNearAirShip = false;
		}
		
		// キャラ設定(全体入れ替え)
		public static IEnumerator UpdatePartyMember( Transform partyTrans = null )
		{
			// A second call while a rebuild is running ends at once without changing anything; the
			// flag is cleared at the end of the coroutine.
			if( true == FieldPartyManager.isMemberChanging ){
				yield break;
			}
			
			FieldPartyManager.isMemberChanging = true;

			var self = FieldPartyManager.Instance;
			// Counts every FieldMember slot, including zero entries, which mark empty slots and
			// are skipped below.
			var setMemberCount = ParameterManager.FieldMember.Length;
			var memberNum = FieldPartyManager.Member.Count;
			// Old ids, positions and angles are snapshotted before anything is destroyed, because
			// later steps place the new order on the old positions.
			var partyIndex = new int[memberNum];
			var partyPos = new Vector3[memberNum];
			var partyEulerAngles = new Vector3[memberNum];
			
			// 入れ替え前のパーティ位置調整用
			for( var i = 0; i < memberNum; ++i ){
				partyPos[i] = FieldPartyManager.Member[i].transform.position;
				partyEulerAngles[i] = FieldPartyManager.Member [i].transform.eulerAngles;
				partyIndex[i] = Common.IntTryParse(FieldPartyManager.Member[i].param.id );
			}
			// 入れ替え前のメンバーのうち、入れ替え後に存在しないものを破棄
			for( var i = 0; i < memberNum; ++i ){
				// A current member whose id is no longer in FieldMember has its materials and
				// object destroyed, and its model and any sound cue sheet released.
				if( System.Array.IndexOf( ParameterManager.FieldMember, partyIndex[i] ) < 0 ){
					Common.DestroyMaterials (FieldPartyManager.Member [i].gameObject);
					Destroy (FieldPartyManager.Member [i].gameObject);
					
					ResourceManager.UnLoadResource(FieldPartyManager.Member [i].charaParam.playerParams.model, ResourceManager.loadCategory.loadCategoryUnknown, false);
					if( false == FieldPartyManager.Member [i].charaParam.playerParams.se.IsNullOrEmpty() ){
						SoundManager.RemoveCueSheet(FieldPartyManager.Member [i].charaParam.playerParams.se);
					}
				}
			}
			// 入れ替え後のメンバーを生成
			// ※存在するメンバーの再生成は行わない
			for( var i = 0; i < setMemberCount; ++i ){
				// Only ids missing from the old snapshot are created, one at a time (each yield
				// waits for a creation), so members who stay keep their existing objects.
				if( ParameterManager.FieldMember[i] != 0 ){
					if( 0 > System.Array.IndexOf( partyIndex, ParameterManager.FieldMember[i] ) ){
						yield return self.StartCoroutine(CreatePartyMember( ParameterManager.FieldMember[i] ));
					}
				}
			}
			// キャラの並びを変更
			for( var i = 0; i < setMemberCount; ++i ){
				if( ParameterManager.FieldMember[i] == 0 ){
					continue;
				}
				for( var j = 0; j < FieldPartyManager.Member.Count; ++j ){
					if( ParameterManager.FieldMember[i] == Common.IntTryParse(FieldPartyManager.Member[j].param.id) ){
						FieldPartyManager.Member[j].transform.SetSiblingIndex(i);
						
						var charId = Common.IntTryParse(FieldPartyManager.Member[j].param.id);
						for (var beforeId = 0; beforeId < memberNum; beforeId++){
							// Fades in a member whose old index differs from j, its position in
							// Member at this point (new members were appended), which is not
							// necessarily the target slot i.
							if (partyIndex[beforeId] == charId && beforeId != j){
								//ここで前回の位置と違うIDのキャラは入れ替わったとして、フェードをかける
								FieldPartyManager.Member[j].charaColorChanger.FadeAlpha(0.0f, 1.0f, 0.5f);
							}
						}
						break;
					}
				}
			}
			// パーティーメンバーのキャラクターを初期化。
			FieldPartyManager.Member.Clear();
			// i walks FieldMember slots while index walks children and advances only when a child
			// is taken, so a zero slot does not consume a child.
			var index = 0;
			for( var i = 0; i < setMemberCount; ++i ){
				if( ParameterManager.FieldMember[i] == 0 ){
					continue;
				}
				var playerControl = self.transform.GetChild(index).GetComponent<PlayerControl>();
				if( playerControl == null ){
					continue;
				}
				
				// リーダーに設定
				if( i == 0 ){
					// The leader flag follows slot 0; if slot 0 is zero nobody gets it here, and
					// UpdateLeader later gives it to whoever is at index 0.
					playerControl.isPlayer = true;
				}else{
					playerControl.isPlayer = false;
				}
				playerControl.Initialize("Player");
				FieldPartyManager.Member.Add (playerControl);
				index++;
			}
			// パーティキャラを設定
			if( memberNum > 0 ){
				// キャラの設定位置がメンバーの数に満たない時は、ループして位置調整を行う
				for( var i = 0; i < FieldPartyManager.Member.Count; ++i ){
					// New member i takes old position i, and extra members reuse the last old
					// position; with old positions A and B and three new members they land on A,
					// B, B.
					Vector3 position = new Vector3( 0, 0, 0);
					if( partyPos.Length > i ){
						FieldPartyManager.Member [i].ResetPosition (partyPos [i]);
					}else if( partyPos.Length > 0 ){
						FieldPartyManager.Member [i].ResetPosition (partyPos [partyPos.Length-1]);
					}else{
						FieldPartyManager.Member [i].ResetPosition (position);
					}
					
					if( partyEulerAngles.Length > i ){
						FieldPartyManager.Member[i].transform.eulerAngles = partyEulerAngles[i];
					}else if( partyEulerAngles.Length > 0 ){
						FieldPartyManager.Member[i].transform.eulerAngles = partyEulerAngles[partyEulerAngles.Length - 1];
					}else{
						FieldPartyManager.Member [i].transform.eulerAngles = new Vector3(0, 0, 0);
					}
				}
			}else if( partyTrans != null ){
				// パーティメンバーがいない時は位置指定がいるので配置処理を行わせる。
				FieldPartyManager.Member[0].ResetPosition(partyTrans.position);
				// With no previous members only the new leader is placed, at partyTrans; others
				// stay where creation put them.
				FieldPartyManager.Member[0].transform.eulerAngles = partyTrans.eulerAngles;
			}else{
				// Without partyTrans the leader is put at the world origin with zero rotation.
				FieldPartyManager.Member[0].transform.eulerAngles = Vector3.zero;
				FieldPartyManager.Member[0].transform.position = Vector3.zero;
			}

			// The state change links chase targets, then speeds are copied, then UpdateLeader sets
			// leader flags, the camera and, outside battle, FIELD_STATE again.
			FieldPartyManager.PartyStateChange(PartyState.FIELD_STATE);
			self.SetPartyMemberVariable();
			self.UpdateLeader();
			
			// ゲームの状態を戻す
			FieldPartyManager.isMemberChanging = false;
		}

		/// <summary>
		/// Destroys every member object and releases its model and cue sheet but leaves the list
		/// itself filled; Unity's overloaded null check skips entries already destroyed.
		/// </summary>
		public static void DeletePartyMember()
		{
			var count = FieldPartyManager.Member.Count;
			for (var i = 0; i < count; ++i) {
				if (Member [i] != null) {
					
					Common.DestroyMaterials (Member [i].gameObject);
					Destroy (Member [i].gameObject);
					ResourceManager.UnLoadResource(Member [i].charaParam.playerParams.model, ResourceManager.loadCategory.loadCategoryUnknown, false);
					if( false == Member [i].charaParam.playerParams.se.IsNullOrEmpty() ){
						SoundManager.RemoveCueSheet(Member [i].charaParam.playerParams.se);
					}
				}
			}
		}
		
		/// <summary>
		/// Returns member 0's raw param.id string, not a display name, and an empty string when the
		/// party has no members.
		/// </summary>
		public static string GetPartyLeaderName()
		{
			if (Member == null || Member.Count < 1) {
				return(string.Empty);
			}
			var playerControl = Member[0];
			return(playerControl.param.id);
		}
		
		/// <summary>
		/// Parsed id of member 0, or 0 when there are no members.
		/// </summary>
		public static int GetPartyLeaderNameIndex()
		{
			if (Member == null || Member.Count < 1) {
				return(0);
			}
			var playerControl = Member[0];
			return(Common.IntTryParse(playerControl.param.id));
		}
		
		/// <summary>
		/// Silently refuses once three members exist; otherwise registers the id as a field member,
		/// reparents the object under this manager, then refreshes speeds and the leader.
		/// </summary>
		public static void AddPartyMember( PlayerControl pCtl )
		{ 
			var instance = Instance;
			if (instance.member == null || instance.member.Count >= 3)
				return;
			Common.AddFieldMember( pCtl.charaParam.CharaId );
			pCtl.gameObject.transform.parent = FieldPartyManager.Instance.gameObject.transform;
			instance.member.Add (pCtl);
			instance.SetPartyMemberVariable();
			instance.UpdateLeader();
		}
		
		// 引数のパーティ番号の位置を1人目から返す(0人目は参照しない)
		public static Vector3 GetPartyPosition( int partyIndex )
		{
			// Indices 0 and 1 both return member 0, because non-zero indices are decremented
			// first; 2 returns member 1. An index outside the list returns a zero vector.
			var instance = Instance;
			Vector3 returnPos;
			returnPos = new Vector3 ();
			if (partyIndex == 0) {
				returnPos = instance.member[0].transform.position;
			} else {
				partyIndex--;
				if (0 <= partyIndex && partyIndex < instance.member.Count) {
					returnPos = instance.member[partyIndex].transform.position;
				}
			}
			return( returnPos );
		}
		
		// 引数のパーティ番号の回転を1人目からせえｔ(0人目は参照しない)
		public static Quaternion GetPartyRotation( int partyIndex ){
			var instance = Instance;
			Quaternion returnRot = Quaternion.identity;
			if (partyIndex == 0) {
				returnRot = instance.member[partyIndex].gameObject.transform.rotation;
			} else {
				partyIndex--;
				if (0 <= partyIndex && partyIndex < instance.member.Count) {
					returnRot = instance.member[partyIndex].transform.rotation;
				}
			}
			return(returnRot);
		}
		
		public static int GetPartyMemberNum()
		{
			// Counts children of this transform, which can include objects that are not in the
			// member list.
			return(Instance.transform.childCount);
		}
		
		/// <summary>
		/// Leader goes frontDistance from battleCenterPos toward the encounter direction (doubled
		/// for bosses, plus the one-shot adjustment, plus backOffset if back row). Member 1 and
		/// member 2 sit sideDistance to opposite sides of the leader, pushed back by backOffset if
		/// back row. Example NORTH, center (0,0,0), front 4, back member 1 with backOffset 1:
		/// leader (0,y,4), member 1 (2.5,y,5), front member 2 (-2.5,y,4). Needs at least one
		/// member.
		/// </summary>
		public static List<Vector3> GetBattlePosition (DIRECTION encountDirection, ref Vector3 battleCenterPos, bool isBoss)
		{
			var instance = Instance;
			int num = instance.member.Count;
			List<Vector3> posList = new List<Vector3> ();
			
			var gParam = ParameterManager.GetGlobalData();
			float frontDistance = gParam.encountFrontDistance;
			if( isBoss ){
				frontDistance *= 2.0f;
			}
			frontDistance += instance.adjustEncountDistance;
			// Reset here so the adjustment affects a single encounter only.
			instance.adjustEncountDistance = 0.0f;
			
			// 後衛と前衛の距離の割合
			float backOffset = gParam.encountBackDistance;
			
			// パーティの左右の距離
			float sideDistance = 2.5f;
			
			// 先頭に配置
			Vector3 position = battleCenterPos;
			float distance = frontDistance;
			PlayerCharacter.BATTLE_POSITION battlePos = (PlayerCharacter.BATTLE_POSITION)instance.member[0].charaParam.playerParams.battlePosition;
			if( battlePos == PlayerCharacter.BATTLE_POSITION.BACK ){		// 後衛なら位置を調整
				distance += backOffset;
			}
			switch (encountDirection) {
			case DIRECTION.NORTH:
				position += new Vector3 (0, 0, distance);
				break;
			case DIRECTION.SOUTH:
				position += new Vector3 (0, 0, -distance);
				break;
			case DIRECTION.EAST:
				position += new Vector3 (distance, 0, 0);
				break;
			case DIRECTION.WEST:
				position += new Vector3 (-distance, 0, 0);
				break;
			// An unlisted direction leaves the leader on battleCenterPos.
			default:
				break;
			}
			// Heights come from GetPartyPosition, so slots 0 and 1 use member 0's y and slot 2
			// uses member 1's y.
			position.y = FieldPartyManager.GetPartyPosition(0).y;
			BattleCommon.ClampPosBattleRange(ref position);
			posList.Add (position);
			
			// 移動人数が複数人いれば
			if (num > 1) {
				var addDistance = 0.0f;
				battlePos = (PlayerCharacter.BATTLE_POSITION)instance.member[1].charaParam.playerParams.battlePosition;
				
				if( battlePos == PlayerCharacter.BATTLE_POSITION.BACK ){		// 後衛なら位置を調整
					addDistance = backOffset;
				}
				position = posList[0];
				switch (encountDirection) {
				case DIRECTION.NORTH:
					position += new Vector3 (sideDistance, 0, addDistance);
					break;
				case DIRECTION.SOUTH:
					position += new Vector3 (-sideDistance, 0, -addDistance);
					break;
				case DIRECTION.EAST:
					position += new Vector3 (addDistance, 0, -sideDistance);
					break;
				case DIRECTION.WEST:					
					position += new Vector3 (-addDistance, 0, sideDistance);
					break;
				default:
					break;
				}
				position.y = FieldPartyManager.GetPartyPosition(1).y;
				BattleCommon.ClampPosBattleRange(ref position);
				posList.Add (position);
			}

			// 移動人数が複数人いれば
			if (num > 2) {
				var addDistance = 0.0f;
				battlePos = (PlayerCharacter.BATTLE_POSITION)instance.member[2].charaParam.playerParams.battlePosition;
				
				if( battlePos == PlayerCharacter.BATTLE_POSITION.BACK ){		// 後衛なら位置を調整
					addDistance = backOffset;
				}
				
				position = posList[0];
				switch (encountDirection) {
				case DIRECTION.NORTH:
					position += new Vector3 (-sideDistance, 0, addDistance);
					break;
				case DIRECTION.SOUTH:
					position += new Vector3 (sideDistance, 0, -addDistance);
					break;
				case DIRECTION.EAST:
					position += new Vector3 (addDistance, 0, sideDistance);
					break;
				case DIRECTION.WEST:
					position += new Vector3 (-addDistance, 0, -sideDistance);
					break;
				default:
					break;
				}
				position.y = FieldPartyManager.GetPartyPosition(2).y;
				BattleCommon.ClampPosBattleRange(ref position);
				posList.Add (position);

			}
			// Members are put in EMPTY_STATE so field update functions stop before they are moved
			// to these positions.
			FieldPartyManager.PartyStateChange(PartyState.EMPTY_STATE);
			return (posList);
		}
		
		public static void MoveToBattlePosition (List<Vector3> toPosList, List<Vector3> enemyPosList, ref Vector3 battleCenterPos )
		{
			var instance = Instance;
			// A null or empty target list moves nobody; members beyond the list's length are left
			// where they are.
			if (toPosList.IsNullOrEmpty() == true) {
				return;
			}
			
			for (int i = 0; i < instance.member.Count; ++i) {
				if (i >= toPosList.Count) {
					return;
				}
				instance.member[i].MoveToBattlePosition (toPosList [i], enemyPosList, ref battleCenterPos, true);
			}
		}
		
		// 表示キャラの状態変更
		// state	状態変更を行う値
		public static void PartyStateChange(PartyState state, string emptyStateMotion = null)
		{
			// FIELD_STATE gives member 0 PlayerUpdate and each other member ChaseUpdate behind the
			// previous index; EMPTY_STATE gives everyone EmptyFunction and optionally a shared
			// motion. Other values change nothing, including nowPatyState.
			var instance = Instance;
			switch (state) {
			case PartyState.FIELD_STATE :
				for (var n = 0; n < instance.member.Count; ++n) {
					if( n != 0 ){
						instance.member[n].chaseObj = instance.member[n-1];	// 前方のPlayerにいつもくっついているように見せる
						instance.member[n].ChangeState(instance.member[n].ChaseUpdate);
					}else{
						instance.member[n].ChangeState(instance.member[n].PlayerUpdate);
					}
				}
				instance.nowPatyState = PartyState.FIELD_STATE;
				break;
			
			case PartyState.EMPTY_STATE :
				for (var n = 0; n < instance.member.Count; ++n) {
					instance.member[n].ChangeState(instance.member[n].EmptyFunction);
				}
				if (emptyStateMotion != null) {
					FieldPartyManager.SetPartyMotion (emptyStateMotion);
				}	
				instance.nowPatyState = PartyState.EMPTY_STATE;
				break;
			
			default:
				break;
			}
		}
		
		/// <summary>
		/// Destroys all current member objects, then creates each listed id in order, waiting for
		/// each. A failed creation is skipped, so later members shift down, and only a successful
		/// first id receives the leader flag.
		/// </summary>
		private static IEnumerator PartyMemberCreate(List<int> memberIdList)
		{
			var self = FieldPartyManager.Instance;
			for (var i = 0; i < self.member.Count; ++i) {
				Object.Destroy (self.member[i].gameObject);
			}
			self.member.Clear();
		
			for (var i = 0; i < memberIdList.Count; ++i) {
				var id = memberIdList[i];
				var parameter = ParameterManager.GetCharacterParameter(id);
				
				GameObject gameObject = null;
				yield return self.StartCoroutine(CharacterCreator.CreatePlayerCoroutine(id, parameter, (retGameObject)=>{
					gameObject = retGameObject;
				}));
				if (gameObject != null) {
					gameObject.transform.parent = FieldPartyManager.Instance.gameObject.transform;
					PlayerControl pCtrl = gameObject.GetComponent<PlayerControl>();
					// リーダーに設定
					if (i == 0) {
						pCtrl.isPlayer = true;
					}
					pCtrl.Initialize("Player");
					self.member.Add(pCtrl);
				}
			}
			self.SetPartyMemberVariable();
		}
		
		// 一番端のPlayerのTransformを取る(エンカウント時、次のリストが格納されているか参考になる()
		public static Transform GetMemberLastTail()
		{
			// Expects at least one member; an empty list makes the index -1.
			var instance = Instance;
			int count = instance.member.Count - 1;
			return(instance.member[count].transform);
		}
		
		public static void PartyMemberVariable()
		{	
			Instance.SetPartyMemberVariable();
		}
		
		// Playerの走りだしスピードのセットを行う(これ自体のデータはゲーム上で保存するものではないので問題ない)
		private void SetPartyMemberVariable()
		{
			// Uses the static Member getter for the empty check; it returns the same list as
			// instance.member.
			if (FieldPartyManager.Member.IsNullOrEmpty() == true) {
				return;
			}
			
			var instance = Instance;
			for (var n = 0; n < instance.member.Count; ++n) {
				instance.member[n].distance = FieldPartyManager.Instance.distance;
				instance.member[n].WorldVelocity = FieldPartyManager.Instance.worldMoveSpeed;
				instance.member[n].RunVelocity = FieldPartyManager.Instance.dungeonRunSpeed;
				instance.member[n].WalkVelocity = FieldPartyManager.Instance.dungeonWalkSpeed;
			}
		}
		
		// 配列の前から後ろに続く用に変更
		private static void setChase ()
		{
			// Only sets isPlayer and chaseObj; update functions are not changed, and member 0's
			// chaseObj is left untouched.
			var instance = Instance;
			for (var n = 0; n < instance.member.Count; ++n) {
				if (n == 0) {
					instance.member[0].isPlayer = true;
				}else{
					instance.member[n].chaseObj = instance.member[n - 1];
					instance.member[n].isPlayer = false;
				}
			}
		}
		
		/// <summary>
		/// パーティに存在しているかどうか
		/// </summary>
		/// <returns>true < パーティ内に存在、それ以外 false</returns>
		/// <param name="charaId">キャラID</param>
		public static bool IsPartyExistence(int charaId)
		{
			// Scans the children of this transform rather than the member list; children without a
			// PlayerControl are skipped.
			bool flag = false;
			
			var instance = FieldPartyManager.Instance;
			for (int i = 0; i < instance.transform.childCount; i++) {
				PlayerControl control = instance.transform.GetChild(i).GetComponent<PlayerControl>();
				if (control != null) {

					if (Common.IntTryParse(control.param.id) == charaId) {
						flag = true;
						break;
					}
				}
			}
			
			return (flag);
		}



				/// PlayerControlとれるやつ
	    public static PlayerControl GetPlayerControl(int charaId)
	    {
			// Searches the member list by parsed id and returns null when no member matches.
			for (int i = 0; i < FieldPartyManager.Member.Count; i++) {
				var member = FieldPartyManager.Member [i];
				if (Common.IntTryParse (member.param.id) == charaId) {
					return(member);
				}
			}
			return (null);
	    }
		/// <summary>
		/// パーティメンバーのIDを取ってくる
		/// </summary>
		/// <returns>パーティメンバーのID</returns>
		public static string GetPartyMember (int partyNumber)
		{
			// Looks up by child index, so an index outside the child count throws. A non-zero
			// parsed id goes through IndexIdToCharacterId, and otherwise the raw string is
			// returned.
			var instance = Instance;
			string returnText = instance.transform.GetChild(partyNumber).GetComponent<PlayerControl>().param.id;
			int textToNum = Common.IntTryParse(returnText);
			if (textToNum != 0) {
				returnText = Common.IndexIdToCharacterId(returnText);
			}
			return (returnText);
		}
		
		// キャラクターの入出を管理する関数
		// id プレイヤーのweaponid
		// bJoin 追加なら true、脱退なら false
		//   追加の仕方は、独立したキャラクターの存在が必要な為、NPCのオブジェをプレイヤーオブジェに変更する方式で処理をしている関係上、
		//   SetActive(true)になる直前に(ここでいうところの)PartyInOutを呼び出さないと
		//   パーティにプレイヤーが入っているのに見えない状態となるので、
		//   SetActive(true)になる直前に呼び出せるよう配慮してください
		// 必要なパラメータ
		//  MemberState	イベントによるキャラの状態(0:仲間有り 1:一時加入可能 2:加入不能(删除可能))
		//  EventTriger	仲間まわりの処理のトリガ(0:フロアに入ったとき)
		// 仲間キャラの入出の際必要な個別のパラメータ
		//  int	charaId	キャラクターID
		//  int level	キャラクターレベル
		public static void PartyInOut(int id, MemberState state, int level = 1, EventTriger triger = EventTriger.TRIG_FLOOR_IN)
		{
			// With no object for the id, any state but NOTIN registers the party member, and on
			// floor entry a FIXED id not yet under this manager is created; NOTIN calls PartyOut.
			// With an object, FIXED and POSSIBLE both call PartyIn and NOTIN calls PartyOut; other
			// states do nothing.
			GameObject obj = Common.SearchByIdObject(id);
			if (obj == null) {
				if (state != MemberState.NOTIN) {
					Common.AddPartyMember (id);
					if (triger == EventTriger.TRIG_FLOOR_IN
						&& state == MemberState.FIXED
						&& FieldPartyManager.IsPartyExistence(id) == false) {	// 味方にいない
						var instance = FieldPartyManager.Instance;
						// The creation coroutine is started but not awaited, so this method
						// returns before the member exists; IsCreatePartyMemberNow tells when
						// creations have finished.
						instance.StartCoroutine( CreatePartyMember(id) );
					}
				} else {
					PartyOut (id);
				}
				return;
			}
			if (state == MemberState.FIXED) {
				PartyIn (id, ref obj, state);
			} else if (state == MemberState.POSSIBLE) {
				PartyIn (id, ref obj, state);
			} else if (state == MemberState.NOTIN) {
				PartyOut (id);
			}
		}
		
		/// <summary>
		/// 参加メソッド
		/// </summary>
		/// <param name="id">キャラクターID</param>
		/// <param name="obj">NPCオブジェ</param>
		public static void PartyIn (int id, ref GameObject obj, MemberState state)
		{
			// Turns an existing NPC object into a chasing party member. It returns early if the id
			// is already in the member list (compared as strings) or already in
			// ParameterManager.PartyMember.
			var instance = Instance;
			PlayerControl pCtrl = null;
			for (int i = 0; i < instance.member.Count; i++) {
				pCtrl = instance.member[i];
				if (pCtrl.param.id == id.ToString () )
					return;
			}
			var partyMember = ParameterManager.PartyMember;
			for( var n = 0; n < partyMember.Length; ++n ){
				if( partyMember[n] == id ){
					// すでに存在しているキャラが渡されたときは並び順変更対策のためはじく
					return;
				}
			}

			// Registration happens before the three-member check, so at three members the id joins
			// party data but not the field list.
			Common.AddPartyMember (id);
			if (instance.member.Count >= 3) {
				Debug.Log ("パーティメンバーが3人以上のため、追加できません。");
				return;
			}
			pCtrl = obj.GetComponent<PlayerControl> ();
			CharacterParameter parameter = new CharacterParameter ();
			// The new parameter takes the NPC's current level and display name, gets player setup
			// from the PlayerSetParameter data, has its model registered as a dynamic resource,
			// and is then recalculated.
			CharacterCreator.CreateCharacterParameter (parameter, CharacterType.PLAYER, id, pCtrl.charaParam.charaStatus.baseStatus.lv);
			parameter.displayName = pCtrl.charaName;
			// PlayerSetparameterのアタッチ処理
			PlayerCharacter playerParams;
			byte[] userPlayerData;
			ParameterManager.GetParameter("PlayerSetParameter", out userPlayerData);
			CharacterCreator.SearchPlayer (out playerParams, Common.IntTryParse (pCtrl.param.id), ref userPlayerData);
			parameter.playerParams = playerParams;
			ResourceManager.AddCategory(parameter.playerParams.model, ResourceManager.loadCategory.loadCategoryDynamic);
			CalcParameter.RecalcParameter (parameter);
			instance.member.Add (pCtrl);

			Common.AddFieldMember( id );
			// Chase links are rebuilt after the Add so the new last member follows the one before
			// it, and only then is it switched to ChaseUpdate.
			setChase ();
			pCtrl.ChangeState (pCtrl.ChaseUpdate, "Player");
			Rigidbody rigidBody = pCtrl.gameObject.GetComponent<Rigidbody> ();
			if (rigidBody != null) {
				// Rotation is frozen while in the party; PartyOut freezes every axis when the
				// member turns back into an NPC.
				rigidBody.constraints = RigidbodyConstraints.FreezeRotation;
			}
			SphereCollider sCollider = pCtrl.transform.gameObject.GetComponent<SphereCollider> ();
			if (sCollider != null) {
				// Trigger radius becomes the collision radius plus the global charaAccessRange.
				sCollider.radius = FieldPartyManager.CollisionRadius + ParameterManager.GetGlobalData().charaAccessRange;
			}
			// Drops the object from EventManager.onTriggerObject, which may still hold it from its
			// NPC role.
			if (EventManager.onTriggerObject.Contains (pCtrl)) {
				EventManager.onTriggerObject.Remove (pCtrl);
			}
			pCtrl.gameObject.transform.parent = FieldPartyManager.Instance.gameObject.transform;
			instance.SetPartyMemberVariable ();
			
			// コープスキル再構築
			Common.UpdateCoopSkill();
			// スキル効果再構築
			Common.UpdateSkillEffect();
		}
		
		/// <summary>
		/// 脱退メソッド
		/// </summary>
		/// <param name="id">キャラクターID</param>
		public static void PartyOut (int id)
		{
			// Turns the matching member back into a standing NPC: NpcUpdate, all constraints
			// frozen, sphere trigger sized to capsule radius plus npcTalkRange, talk script set,
			// and reparented under a new "<id>_NPC" object. Party data removal, relinking and
			// leader refresh run even if the id was not on the field.
			var instance = Instance;
			for (int i = 0; i < instance.member.Count; i++) {
				if (Common.IntTryParse (instance.member [i].param.id) == id) {
					instance.member [i].isPlayer = false;
					instance.member [i].chaseObj = null;
					instance.member [i].ChangeState (instance.member [i].NpcUpdate, "NPC");
					Rigidbody rb = instance.member [i].gameObject.GetComponent<Rigidbody> ();
					if (rb != null) {
						rb.constraints = RigidbodyConstraints.FreezeAll;
					}
					var radius = 0.0f;
					var cap = instance.member [i].Capsule;
					if (cap != null) {
						radius = cap.radius;
					}
					SphereCollider sCol = instance.member [i].Sphere;
					if (sCol != null) {
						sCol.radius = radius + ParameterManager.GetGlobalData().npcTalkRange;
						sCol.isTrigger = true;
					}
					instance.member [i].param.script = "CommonTalk";
					string parentId = id + "_NPC";
					GameObject newObj = new GameObject (parentId);
					NPCGroupParameter n = newObj.AddComponent<NPCGroupParameter> ();
					// Component.tag sets the GameObject's tag, so the "NPC" tag must exist in the
					// project's tag list.
					n.tag = "NPC";
					n.id = parentId;
					instance.member [i].transform.parent = n.transform;
					
					instance.member [i].SetCrossFadeAnimation("f_idleLoop", 0.1f);
					// The break right after the Remove keeps the loop from stepping over the
					// shifted list.
					instance.member.Remove (instance.member [i]);
					break;
				}
			}
			Common.RemovePartyMember( id );
			Common.RemoveFieldMember( id );
			setChase ();
			instance.SetPartyMemberVariable ();
			instance.UpdateLeader ();
			// コープスキル再構築
			Common.UpdateCoopSkill();
			// スキル効果再構築
			Common.UpdateSkillEffect();
			
			var param = ParameterManager.GetCharacterParameter(id);
			if (param != null) {
				// The model's resource category moves from dynamic to field, matching its NPC
				// role.
				ResourceManager.RemoveCategory(param.playerParams.model, ResourceManager.loadCategory.loadCategoryDynamic);
				ResourceManager.AddCategory(param.playerParams.model, ResourceManager.loadCategory.loadCategoryField);
			}
		}
		
		/// <summary>
		/// If both ids are in the member list, their positions in it are swapped. Otherwise the
		/// member matched by playerParams.id is replaced by a newly created inId object at its
		/// position. Transform sibling order is not changed. Equal ids end at once and the change
		/// flag is set without checking it first.
		/// </summary>
		public static IEnumerator PartyMemberChange(int inId, int outId)
		{
			if (inId == outId) {
				yield break;
			}
			
			FieldPartyManager.isMemberChanging = true;
			
			var self = FieldPartyManager.Instance;
			bool bPartyMember = false;
			for (var i = 0; i < FieldPartyManager.Member.Count; ++i) {
				// Example: ids [3, 5, 8], out 3, in 8 gives i 0 and n 2, so the list becomes [8,
				// 5, 3] and UpdateLeader then makes 8 the leader.
				if (Common.IntTryParse(FieldPartyManager.Member [i].param.id) == outId) {
					for (var n = 0; n < FieldPartyManager.Member.Count; ++n) {
						if (Common.IntTryParse(FieldPartyManager.Member [n].param.id) == inId) {
							PlayerControl pCtrlTmp = FieldPartyManager.Member[i];
							// リーダー状態なら解除
							if (pCtrlTmp.isPlayer) {
								pCtrlTmp.isPlayer = false;
								pCtrlTmp.enableTransWallCheck = false;
							}
							// 入れ替え処理
							FieldPartyManager.Member[i] = FieldPartyManager.Member[n];
							FieldPartyManager.Member[n] = pCtrlTmp;
							bPartyMember = true;
							break;	// 入れ替え完了ならループを抜ける
						}
					}
				}
				if( true == bPartyMember ){
					break;
				}
			}
			
			//入れ替えたキャラがパーティにいない場合
			if (bPartyMember == false) {
				// If creation returns null the outgoing member stays; the new member's leader flag
				// is left to UpdateLeader.
				GameObject deleteObject = null;
				for (var i = 0; i < FieldPartyManager.Member.Count; ++i) {
					PlayerControl pCtrlTmp = FieldPartyManager.Member[i];
					if (pCtrlTmp.charaParam.playerParams.id == outId) {
						deleteObject = pCtrlTmp.gameObject;
						var id = inId;
						var parameter = ParameterManager.GetCharacterParameter(id);
						GameObject gameObject = null;
						yield return self.StartCoroutine(CharacterCreator.CreatePlayerCoroutine(id, parameter, (retGameObject)=>{
							gameObject = retGameObject;
						}));
						if (gameObject != null) {
							// Position is copied before the outgoing object is destroyed below.
							var v = new Vector3(deleteObject.transform.position.x, deleteObject.transform.position.y, deleteObject.transform.position.z);
							// The new member is placed where the outgoing member stood, whose
							// object is destroyed below.
							gameObject.transform.parent = FieldPartyManager.Instance.gameObject.transform;
							PlayerControl pCtrl = gameObject.GetComponent<PlayerControl>();
							pCtrl.Initialize("Player");
							pCtrl.ResetPosition(v);
							FieldPartyManager.Member[i] = pCtrl;
							
							if( deleteObject ){
								Destroy( deleteObject );
							}
						}
						break;
					}
				}
			}
			self.SetPartyMemberVariable();
			self.UpdateLeader();
			
			// ゲームの状態を戻す
			FieldPartyManager.isMemberChanging = false;
		}
		
		/// <summary>
		/// プレイヤーにつながるキャラクターの生成処理
		/// </summary>
		/// <param name="charaId">キャラクターID</param>
		public static IEnumerator CreatePartyMember(int charaId)
		{
			// Loads one member and appends it. On success it registers the model as dynamic,
			// clears any debuff color fade and fades alpha from 0 to 1 over 0.5 s. The counter is
			// lowered even when creation fails. Speeds and states are not set here.
			var self = FieldPartyManager.Instance;
			self.createPartyMemberCount++;
			
			var parameter = ParameterManager.GetCharacterParameter(charaId);
			
			GameObject gameObject = null;
			yield return self.StartCoroutine(CharacterCreator.CreatePlayerCoroutine(charaId, parameter, (retGameObject)=>{
				gameObject = retGameObject;
			}));
			if (gameObject != null) {
				ResourceManager.AddCategory(parameter.playerParams.model, ResourceManager.loadCategory.loadCategoryDynamic);
				gameObject.transform.parent = FieldPartyManager.Instance.gameObject.transform;
				PlayerControl pCtrl = gameObject.GetComponent<PlayerControl>();
				// リーダーに設定
				if (self.member.Count == 0) {
					pCtrl.isPlayer = true;
				}else{
					pCtrl.isPlayer = false;
				}
				pCtrl.Initialize("Player");
				pCtrl.UpdateDebuffColorFade(false);
				
				// 色の方でフェードの演出
				pCtrl.charaColorChanger.FadeAlpha(0.0f, 1.0f, 0.5f);
				self.member.Add(pCtrl);
			}
			self.createPartyMemberCount--;
		}
		
		/// <summary>
		/// パーティメンバーを作成中かどうか
		/// </summary>
		/// <returns>true < 作成中、それ以外はfalse</returns>
		public static bool IsCreatePartyMemberNow()
		{
			var instance = FieldPartyManager.Instance;
			// True while at least one CreatePartyMember coroutine has not finished.
			return (instance.createPartyMemberCount == 0) ? false : true;
		}
		
		public static void SetPartyIdleMotion(float transitionDuration = 0.1f)
		{
			var instance = Instance;
			for (var i = 0; i < instance.member.Count; i++) {
				instance.member[i].ChangeMotion ("f_idleLoop", null, transitionDuration);
			}
		}
		
		public static void SetPartyMotion (string motionName)
		{
			var instance = Instance;
			for (int i = 0; i < instance.member.Count; i++) {
				instance.member [i].ChangeMotion(motionName, null, 0.1f);
			}
		}
		
		//回復！
		public static void PartyRecovery(){
			// Runs RecoverCharacter on the charaParam of every member in the field list.
			var instance = Instance;
			for(var i = 0; i < instance.member.Count; ++i){
				var param =  instance.member[i].charaParam;
				Common.RecoverCharacter( ref param );
			}			
		}
		
		/// <summary>
		/// パーティメンバーを引数の位置に配置する
		/// </summary>
		public static void SetPartyPosition (Transform trans, bool isThreePoint = true)
		{
			// Copied into locals because the overload below takes its position and rotation by
			// ref.
			Vector3 pos = trans.position;
			Vector3 rot = trans.eulerAngles;
			FieldPartyManager.SetPartyPosition (ref pos, ref rot, isThreePoint);
		}

		/// <summary>
		/// パーティメンバーを引数の位置に配置する
		/// </summary>
		public static IEnumerator MovePartyThreePoint(Vector3[] fromPos)
		{
			// 移動はイベント中なのでステートだけ書き換えておく
			var self = FieldPartyManager.Instance;
			// Switches to EMPTY_STATE, sends member i to fromPos[i] on x and z at the leader's
			// walk speed, spinning to face it. Each frame, members that arrived are set to idle,
			// and it returns when none moves. fromPos needs an entry for every member.
			FieldPartyManager.PartyStateChange(PartyState.EMPTY_STATE);
			var speed = self.member [0].WalkVelocity;
			for (var i = 0; i < self.member.Count; ++i) {
				self.member[i].movingTransCtrl.MoveToPos( speed, fromPos[i].x, fromPos[i].z, false, true, null, false);
				self.member[i].movingTransCtrl.SpinToPos(640, self.member[i].transform.position, fromPos[i].x, fromPos[i].z);
			}
			while (true) {
				for (var i = 0; i < self.member.Count; ++i) {
					if (self.member[i].movingTransCtrl.moving == false) {
						self.member[i].ChangeMotion("f_idleLoop", null, 0.1f);
					}
				}
				if (IsPartyMemberMoving == true) {
					yield return(0);
				} else {
					break;
				}
			}
		}
		
		/// <summary>
		/// Member 0 gets the leader flag and wall check and updates the camera unless on the
		/// airship; others lose both. Outside battle it then reapplies FIELD_STATE, which also runs
		/// on an empty list.
		/// </summary>
		private void UpdateLeader ()
		{
			var instance = Instance;
			for (int i = 0; i < instance.member.Count; i++) {
				if (i == 0) {
					instance.member [0].isPlayer = true;
					instance.member [0].enableTransWallCheck = true;
					if (FieldPartyManager.isAirShip == false) {
						MainCameraControl.UpdateLeader();
					}
				} else {
					instance.member [i].isPlayer = false;
					instance.member [i].enableTransWallCheck = false;
				}
			}
			
			if (GameManager.NowGameState != GAME_STATE.BATTLE) {
				FieldPartyManager.PartyStateChange(PartyState.FIELD_STATE);
			}
		}
		
		/// <summary>
		/// Disables collisions among "Player" layer objects as a global physics setting left on
		/// afterwards. Rotation is applied first so forward and right match it. isload: leader on
		/// pos, members 1 and 2 behind it, then stepped left and right. isThreePoint: leader ahead,
		/// member 1 left, member 2 right. Otherwise all stand on pos. In the first two modes
		/// indices above 2 stay at the origin.
		/// </summary>
		public static void SetPartyPosition (ref Vector3 pos, ref Vector3 rot, bool isThreePoint = true, bool isload = false)
		{
			var instance = Instance;
			var sphereLayer = LayerMask.NameToLayer("Player");
			Physics.IgnoreLayerCollision(sphereLayer, sphereLayer, true);
			var layer = LayerMask.GetMask("HitWall", "HitGround");
			for (int i = 0; i < instance.member.Count; i++) {
				Vector3 charPos = new Vector3 (0, 0, 0);
				instance.member [i].gameObject.transform.eulerAngles = rot;
				if( isload ){
					//最後にセーブしたポイントのワールド座標を使用するときの処理
					RaycastHit hitInfo;		//ヒット情報
					var fwd = instance.member[i].transform.forward;	// 前方向行進方向
					// Default start for the followers is jumpToOffset straight behind; a wall
					// found behind within offset plus radius pulls it to the hit point plus one
					// radius forward.
					var jumpPos = pos - fwd * instance.jumpToOffset;
					if (i == 0) {
						charPos = pos;
					} 
					if (i == 1) {
						if (Physics.Raycast(pos, -fwd, out hitInfo, instance.jumpToOffset + FieldPartyManager.CollisionRadius, layer)) {
							jumpPos = hitInfo.point + (fwd * FieldPartyManager.CollisionRadius);
						}
						charPos = FieldPartyManager.JumpScenePlayerPos (jumpPos, -instance.member [i].transform.right, layer);
					}
					if (i == 2) {
						if (Physics.Raycast(pos, -fwd, out hitInfo, instance.jumpToOffset + FieldPartyManager.CollisionRadius, layer)) {
							jumpPos = hitInfo.point + (fwd * FieldPartyManager.CollisionRadius);
						}
						charPos = FieldPartyManager.JumpScenePlayerPos (jumpPos, instance.member [i].transform.right, layer);
					}
				}else if (isThreePoint) {
					//書き出しワールド座標を使用するときの処理
					if (i == 0) {
						charPos = FieldPartyManager.JumpScenePlayerPos (pos, instance.member [i].transform.forward, layer);
					}
					if (i == 1) {
						charPos = FieldPartyManager.JumpScenePlayerPos (pos, -instance.member [i].transform.right, layer);
					}
					if (i == 2) {
						charPos = FieldPartyManager.JumpScenePlayerPos (pos, instance.member [i].transform.right, layer);
					}
				} else {
					//何もしないときの処理
					charPos = pos;
				}
				instance.member [i].ResetPosition (charPos);
				// Velocity is cleared so no momentum carries into the new scene.
				instance.member [i].rigidbody.velocity = Vector3.zero;
				instance.member[i].ChangeScene();
			}
		}

		/// <summary>
		/// Steps jumpToOffset along dir, but if HitWall or HitGround lies within offset plus radius
		/// it stops one radius short of the hit. Offset 1.0, radius 0.3: a hit at 0.8 gives a 0.5
		/// step, no hit gives 1.0, and a hit at 0.2 gives -0.1.
		/// </summary>
		private static Vector3 JumpScenePlayerPos(Vector3 pos, Vector3 dir, int layer) {
			var instance = FieldPartyManager.Instance;
			RaycastHit hitInfo;		//ヒット情報
			
			var ret = Vector3.zero;
			if (Physics.Raycast(pos, dir, out hitInfo, instance.jumpToOffset + FieldPartyManager.CollisionRadius, layer)) {
				ret = pos + dir.normalized * (hitInfo.point - pos).magnitude - (dir.normalized * FieldPartyManager.CollisionRadius);//当たったポイントから、真横にオフセット分移動した位置
			} else {
				ret = pos + dir.normalized * instance.jumpToOffset;
			}
			return ret;
		}

		// インタラクトの次元で使う処理(PlayerControlクラスはインスペクタに貼るのが基本)
		public static bool IsPlayer (ref Collider col)
		{
			// Only colliders whose exact type is SphereCollider count; the result is that object's
			// leader flag.
			if (col.GetType () != typeof(SphereCollider)) {
				return(false);
			}
			bool flag = false;
			
			PlayerControl coll = col.GetComponent<PlayerControl> ();
			if (coll != null) {
				flag = coll.isPlayer;
			}
			
			return(flag);
		}

		public static void SetPartyActive (bool isActive)
		{
			var instance = Instance;
			for (int i = 0; i < instance.member.Count; ++i) {
				instance.member [i].gameObject.SetActive (isActive);
			}
		}

		public static void SetPartyKinematic (bool isKinematic)
		{
			var instance = Instance;
			for (int i = 0; i < instance.member.Count; ++i) {
				instance.member [i].rigidbody.isKinematic = isKinematic;
			}
		}

		public static void SetPartyAlpha (float alpha)
		{
			var instance = Instance;
			for (int i = 0; i < instance.member.Count; ++i) {
				instance.member [i].charaColorChanger.SetAlpha (alpha);
			}
		}

		public static void FadeAlpha (float fromAlpha, float toAlpha, float fadeTime)
		{
			var instance = Instance;
			for (int i = 0; i < instance.member.Count; ++i) {
				instance.member [i].charaColorChanger.FadeAlpha(fromAlpha, toAlpha, fadeTime);
			}
		}

		/// <summary>
		/// Each member moves at its own WorldVelocity toward pos[i] while fading; pos needs an
		/// entry for every member.
		/// </summary>
		public static void MoveToPosFadeAlpha (float speed, Vector3[] pos, float fromAlpha, float toAlpha, float fadeTime)
		{
			var instance = Instance;
			for (int i = 0; i < instance.member.Count; ++i) {
				instance.member [i].MoveToPosFadeAlpha (instance.member[i].WorldVelocity, pos[i].x, pos[i].y, pos[i].z, fromAlpha, toAlpha, fadeTime);
			}
		}

		/// <summary>
		/// Waits frame by frame until no member is moving and then until no member is fading.
		/// </summary>
		public static IEnumerator MoveToPosFadeAlphaCoroutine (float speed, Vector3[] pos, float fromAlpha, float toAlpha, float fadeTime)
		{
			var instance = FieldPartyManager.Instance;
			FieldPartyManager.MoveToPosFadeAlpha (speed, pos, fromAlpha, toAlpha, fadeTime);
			while (true) {
				if (FieldPartyManager.IsPartyMemberMoving == true) {
					yield return(0);
					continue;
				}
				if (FieldPartyManager.IsPartyMemberAlphaFadeing == true) {
					yield return(0);
					continue;
				}
				break;
			}
		}
		
		/// <summary>
		/// All members move to the same point while fading; isAirShip is set only after both
		/// finish, and UpdateLeader reads it to skip the camera update.
		/// </summary>
		public static IEnumerator AirShipCoroutine (Vector3 pos, float fromAlpha, float toAlpha, float fadeTime, bool isRide)
		{
			var instance = FieldPartyManager.Instance;
			var targetPos = new Vector3[instance.member.Count];
			for (var i = 0; i < instance.member.Count; ++i) {
				targetPos [i] = pos;
			}
			FieldPartyManager.PartyStateChange(PartyState.EMPTY_STATE);
			yield return instance.StartCoroutine(FieldPartyManager.MoveToPosFadeAlphaCoroutine(instance.member [0].WorldVelocity, targetPos, fromAlpha, toAlpha, fadeTime));

			FieldPartyManager.isAirShip = isRide;
		}

		/// <summary>
		/// パーティ人数、掛けるオフセットと抽出したい方向を指定すると対応した座標を3座標分吐き出す
		/// </summary>
		/// <returns>The three point position.</returns>
		/// <param name="pos">Position.</param>
		/// <param name="offset">Offset.</param>
		/// <param name="dir">Direction.</param>
		private static Vector3[] GetThreePointPosition (Vector3 pos, float offset, Vector3? dir = null)
		{
			// v lies on the horizontal plane at right angles to dir (or is world right). One
			// member: pos. Two: either side. Three: one ahead and two sides. Any other count gives
			// zero vectors. Offset 1, no dir, three members: (0,0,1), (-1,0,0), (1,0,0).
			var instance = FieldPartyManager.Member;
			var suqareSize = instance.Count;
			var ret = new Vector3[suqareSize];
			var v = dir.HasValue ? Vector3.Cross (dir.Value.normalized, Vector3.up) : Vector3.right;
			switch (suqareSize) {
			case 1:
				ret[0] = pos;
				break;
			case 2:
				ret[0] = pos + (v * offset);
				ret[1] = pos + (v * -offset);
				break;
			case 3:
				var t = dir.HasValue ? dir.Value.normalized : Vector3.forward;
				ret[0] = pos + (t * offset);
				ret[1] = pos + (v * -offset);
				ret[2] = pos + (v * offset);
				break;
			}
			return(ret);
		}
		
		/// <summary>
		/// Walks the party to points one unit around pos, plays the effect and sound, fades
		/// everyone out over 1 s with per-member effects at capsule centers, then waits for the
		/// fade. Members are left in EMPTY_STATE.
		/// </summary>
		public static IEnumerator Transfer (Vector3 pos)
		{
			Vector3[] fromPos = FieldPartyManager.GetThreePointPosition(pos, 1.0f);
			FieldPartyManager.SetPartyMotion("f_walkLoop");
			yield return FieldPartyManager.Instance.StartCoroutine(FieldPartyManager.MovePartyThreePoint(fromPos));
				
			EffectManager.PlayEffectNoLoad ("eff_magim_0002_01", pos);
			SoundManager.PlaySEWithSheet ("se_eve_gimmick_01", 226);
			yield return new WaitForSeconds (1.0f);
			// フェードアウト演出
			FieldPartyManager.FadeAlpha (1.0f, 0.0f, 1.0f);
			//紙吹雪演出（まとめて三箇所でなるらしい。ください！）
			yield return new WaitForSeconds (0.5f);
			for (var i = 0; i < FieldPartyManager.Member.Count; ++i) {
				var efectPos = FieldPartyManager.Member[i].transform.position + FieldPartyManager.Member[i].Capsule.center;
				EffectManager.PlayEffectNoLoad ("eff_magim_0025_01", efectPos);
			}
			yield return new WaitForSeconds (0.5f);
			while (true) {
				if (FieldPartyManager.IsPartyMemberAlphaFadeing == true) {
					yield return(0);
				} else {
					break;
				}
			}
		}
		
		/// <summary>
		/// Like Transfer, but the points are 0.5 apart and oriented by the leader's facing, and one
		/// effect plays at pos after the fade.
		/// </summary>
		public static IEnumerator Gate (Vector3 pos)
		{
			Vector3 forward = FieldPartyManager.Member[0].transform.forward;
			Vector3[] targetPos = FieldPartyManager.GetThreePointPosition(pos, 0.5f, forward);

			FieldPartyManager.SetPartyMotion("f_walkLoop");
			yield return FieldPartyManager.Instance.StartCoroutine(FieldPartyManager.MovePartyThreePoint(targetPos));

			SoundManager.PlaySEWithSheet ("se_eve_gimmick_02", 227);
			yield return new WaitForSeconds (1.0f);
			
			//消える演出
			FieldPartyManager.FadeAlpha (1.0f, 0.0f, 1.0f);
			yield return new WaitForSeconds (1.0f);

			EffectManager.PlayEffectNoLoad ("eff_magim_0026_01", pos);
			yield return new WaitForSeconds (1.0f);
			while (true) {
				if (FieldPartyManager.IsPartyMemberAlphaFadeing == true) {
					yield return(0);
					continue;
				}
				break;
			}
		}

		/// <summary>
		/// ランダムで選ばれたキャラクターをしゃべらせる
		/// </summary>
		/// <param name="voiceType">ボイスの種類</param>
		public static void PlayVoice (SoundManager.VoiceType voiceType)
		{
			// 有効なキャラの中からランダムにキャラを選ぶ
			// 有効なキャラの通し番号を格納するリスト
			List<int> activePlayerNumbers = new List<int> (4);
			// パーティの数だけループ
			for (int i = 0; i < Member.Count; i++) {
				// キャラのHPが0はだめ
				if (Member [i].charaParam.Hp <= 0) {
					continue;
				}
				// 正常なのでリストに通し番号を登録
				activePlayerNumbers.Add (i);
			}
			// 有効なキャラがいなかったら
			if (activePlayerNumbers.Count <= 0) {
				return;
			}
			// ランダムに選ぶ
			int index = activePlayerNumbers [Random.Range (0, activePlayerNumbers.Count)];
			// Random.Range with int arguments excludes the upper bound, so any member with HP
			// above zero can be picked; with none, nothing plays.
			Member [index].PlayVoice (voiceType);
		}

		/// <summary>
		/// パーティメンバーにゲーム進行中の毒ダメージを与える
		/// 昏睡の人には毒ダメージを与えない
		/// </summary>
		/// <returns>パーティメンバーの中に毒状態な人が１人でもいたら true, 誰もいなかったら false</returns>
		public static bool PoisonDamageUpdate ()
		{
			// Walks ParameterManager.PartyMember rather than the field list. Each SLIP-debuffed
			// member loses 2% of MaxHp truncated to short: MaxHp 480 gives 9, and MaxHp under 50
			// gives 0.
			bool poison = false;
			for (int i = 0; i < ParameterManager.PartyMember.Length; i++) {
				// 味方が0以下はだめ
				if (ParameterManager.PartyMember[i] <= 0) {
					continue;
				}
				// キャラパラメータを取る
				CharacterParameter param = ParameterManager.GetCharacterParameter(ParameterManager.PartyMember[i]);
				// 毒状態でなかったらスルー
				if (param == null || !param.IsDebuff(DEBUFF_TYPE.SLIP)) {
					continue;
				}
				// 毒フラグを立てる
				poison = true;
				// 最大HPに毒の割合を掛けてダメージ数値を求める
				short poisonDamage = (short)(param.MaxHp * 0.02f);
				// レベルを考慮しないでダメージを受けたのでフィールドフラグを立てる
				param.UseHp(poisonDamage, false, 1, false);
				// 0まで下がらない
				if (param.Hp <= 0) {
					// HP is raised back to 1 so this damage alone never leaves it at zero or
					// below.
					param.Hp = 1;
				}
			}

			return poison;
		}

		/// <summary>
		/// 毒ドットエフェクトの演出
		/// </summary>
		/// <returns>The effect coroutine.</returns>
		public static IEnumerator PoisonEffectCroutine ()
		{
			// Fades the filter color from black to POISON_COLOR, holds one frame, fades back and
			// leaves black set. Frames with the menu pause flag set yield without advancing time.
			Color fromColor = POISON_COLOR;
			Color toColor = new Color (0.0f, 0.0f, 0.0f, 1.0f);
			ColorCorrectionBaseColor correct = new ColorCorrectionAdd (toColor);
			ColorCorrectionManager.SetEffectFilter (POISON_COLOR_FILTER_INDEX, correct);
			var countTime = 0.0f;
			while (POISON_FADE_TIME > countTime) {
				if (Pauser.CheckPauseFlag (PAUSE_FLAG.MENU)) {
					yield return (0);
					continue;
				}
				
				correct.SrcColor = Color.Lerp (toColor, fromColor, countTime / POISON_FADE_TIME);
				ColorCorrectionManager.SetEffectFilter (POISON_COLOR_FILTER_INDEX, correct);
				yield return (0);
				countTime += Time.deltaTime;
			}
			correct.SrcColor = fromColor;
			ColorCorrectionManager.SetEffectFilter (POISON_COLOR_FILTER_INDEX, correct);
			yield return (0);
			countTime = 0.0f;
			while (POISON_FADE_TIME > countTime) {
				if (Pauser.CheckPauseFlag (PAUSE_FLAG.MENU)) {
					yield return (0);
					continue;
				}

				correct.SrcColor = Color.Lerp (fromColor, toColor, countTime / POISON_FADE_TIME);
				ColorCorrectionManager.SetEffectFilter (POISON_COLOR_FILTER_INDEX, correct);
				yield return (0);
				countTime += Time.deltaTime;
			}
			correct.SrcColor = toColor;
			ColorCorrectionManager.SetEffectFilter (POISON_COLOR_FILTER_INDEX, correct);
		}

		/// <summary>
		/// PlayerControlの色フェード設定を戻す
		/// </summary>
		/// <param name="charaId">キャラクターID</param>
		public static void FieldDebuffHeal (int charaId)
		{
			// フィールドで
			if ( GameManager.NowGameState != GAME_STATE.BATTLE &&
			    FieldPartyManager.IsPartyExistence (charaId) == true) {
				// Only outside battle and only for an id found among this manager's children, the
				// member's debuff color fade is turned off.
				PlayerControl ctrl = FieldPartyManager.GetPlayerControl (charaId);
				ctrl.UpdateDebuffColorFade (false);
				return;
			}
		}

		/// <summary>
		/// ダミーで空白になったパーティメンバーを詰める
		/// </summary>
		public static void SqueezePartyMember ()
		{
			// Moves non-zero FieldMember slots forward in place and keeps their order: {0,4,0,7}
			// becomes {4,0,0,7}, then {4,7,0,0}. Party objects are not touched.
			for (int i = 0; i < ParameterManager.FieldMember.Length; i++) {
				if (ParameterManager.FieldMember [i] == 0) {
					for (int j = (i + 1); j < ParameterManager.FieldMember.Length; j++) {
						if (ParameterManager.FieldMember [j] == 0) {
							continue;
						}
						ParameterManager.FieldMember [i] = ParameterManager.FieldMember [j];
						ParameterManager.FieldMember [j] = 0;
						break;
					}
				}
			}
		}
	}
}
