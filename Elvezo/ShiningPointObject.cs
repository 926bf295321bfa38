/*
 * Manages glowing pickup spots that respawn after a play-time delay, plus a manager that awards
 * area-completion experience. ShiningPoint.SetUp reads the spot's respawn slot by the serial
 * number in its unique name. A spot still waiting out its delay is hidden; otherwise its contents
 * are resolved and saved back to the slot. Picking the item up records the current play time and
 * an empty drop, then hides the spot. When that pickup completes a location's item set, it sets
 * CompleteLocationId, which ShiningPointManager.Update turns into party experience once the
 * message window closes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Elvezo
{
	/// <summary>
	/// 光るポイントの管理クラス。
	/// </summary>
	public class ShiningPointManager:SingletonBehaviorManager<ShiningPointManager>
	{

		/// <summary>
		/// 完成した地域ID。
		/// </summary>
		private int completeLocationId;
		/// <summary>
		/// Gets the value of the location id.
		/// </summary>
		public static int CompleteLocationId {
			// Both accessors forward to the singleton instance's field.
			get {return SingletonMonoBehaviour<ShiningPointManager>.Instance.completeLocationId;}
			set {SingletonMonoBehaviour<ShiningPointManager>.Instance.completeLocationId = value;}
		}

		public override void Update ( )
		{
			base.Update();
			// Waits until the pickup message closes, so the experience message follows it;
			// resetting the id at the end makes the award happen once.
			if(CompleteLocationId > 0 && GuiManager.IsShowingMessageWindow == false) {
				GlobalParameter _param	= ParameterManager.GetGlobalData();
				// Index 0 is a placeholder, so location ids 1 to 5 map to completeExp1 to
				// completeExp5. Example: id 3 awards completeExp3. Any other id logs a warning and
				// awards 0, but the message still shows and the id is still cleared.
				int[] _addExp = new int[] {
					0
					,_param.completeExp1
					,_param.completeExp2
					,_param.completeExp3
					,_param.completeExp4
					,_param.completeExp5
				};
				int _exp = 0;
				if(CompleteLocationId > 0 && CompleteLocationId < _addExp.Length) {
					_exp = _addExp[CompleteLocationId];
				} else {
					Debug.LogWarning("光るポイントの地域設定が正しくありません：" + CompleteLocationId);
				}

				string _message = string.Empty;
				ParameterManager.GetUIMessageData("SYS230", out _message);

				if(!_message.IsNullOrEmpty()) {
					_message = _message.Replace("<GET_EXP>", _exp.ToString());
				}
				GuiManager.ShowSystemMessageWindow(1,_message);

				SoundManager.PlaySE(200, AudioPlayerCri.seCategory.seCategoryMain);

				// Every party member with a parameter entry receives the same experience, then
				// gets a level-up check.
				for(int i=0; i < ParameterManager.PartyMember.Length; ++i) {
					CharacterParameter _char = ParameterManager.GetCharacterParameter(ParameterManager.PartyMember[i]);
					if(_char != null) {
						_char.charaStatus.exp	+= _exp;
						Common.CheckLvUp(_char.charaStatus.baseStatus.id, _char.charaStatus.baseStatus.lv, _char.charaStatus.exp);
					}
				}
				CompleteLocationId = 0;
			}
		}	

		/// <summary>
		/// 光るポイントオブジェクトをプールへ戻し中身をクリアします。
		/// </summary>
		public static void SinkAndClear ( )
		{
			// Clears any pending award, returns every tracked spot to the pool and empties the
			// tracked list.
			SingletonMonoBehaviour<ShiningPointManager>.Instance.completeLocationId =0;
			for(var i=0;i<behaviorList.Count;++i) {
				GameObjectCacheManager.SinkShiningPoint( behaviorList[i].gameObject );
			}
			SingletonBehaviorManager<ShiningPointManager>.Clear();
		}
	}
	
	
	/// <summary>
	/// ギミック：光るポイント
	/// </summary>
	public class ShiningPoint : BaseObject {
		#region SerializeField
		/// <summary>光るポイントパラメータ</summary>
		[SerializeField]
		public ShiningPointObjectParameter shiningPointParam;
		#endregion

		#region values
		/// <summary>アイテムをポップさせる状態FalseでEVENT中 </summary>
		private bool isPopItem;

		/// <summary>アイテムをもう入手した状態 </summary>
		private bool isItemGet;

		/// <summary>ポップするアイテムのID </summary>
		private int presentID;

		/// <summary>リポップデータの場所 </summary>
		private int repopIndex;
		/// <summary>リポップ用管理データ </summary>
		private ShiningPointRepopData repop;
		/// <summary>
		/// 雷エフェクト
		/// </summary>
		private EffectUnit effectUnit;
		/// <summary>Gets the effect.</summary>
		/// <value>The effect.</value>
		public EffectUnit Effect {
			get{
				if(!effectUnit){
					effectUnit	= gameObject.GetComponentInChildren<EffectUnit>();
				}
				return effectUnit;
			}
		}
		#endregion

		#region functions
		// ------------------------------------------------------------------

		#region initialize
		/// <summary>
		/// 各値初期化。
		/// </summary>
		public void SetUp(ref ShiningPointObjectParams objParam, string comment3 = null) {
			shiningPointParam.SetUp(ref objParam, comment3);

			gameObject.name = objParam.id;
			// Stays -1 when there is no unique ID, so SavePresentData does nothing for such spots.
			repopIndex = -1;
			if(objParam.uniqueId != "-1") {
				gameObject.name = objParam.uniqueId;
				// A spot still within its respawn delay is hidden with isPopItem false, so Run
				// skips its effect.
				if(IsRepop() == false) {
					gameObject.SetActive(false);
					isPopItem	= false;
					return;
				}
			}

			transform.position		= objParam.pos;
			transform.eulerAngles	= objParam.rot;

			Vector3 scale = transform.localScale;
			if(objParam.scale != Vector3.zero && objParam.scale != Common.VECTOR3_MINUS_ONE) {
				scale = objParam.scale;
			}
			transform.localScale = scale;

			
			gameObject.tag	= "ShiningPoint";

			// Contents are resolved only when the slot holds no item. An item kept because the
			// inventory was full is reused; the empty drop saved after a pickup makes the next
			// appearance resolve the contents again.
			if(repop.dropItem.item == null) {
				presentID = Common.IntTryParse(shiningPointParam.argument2);
				// IDs below 4000 are taken as a single item with count 1; other IDs are drawn from
				// a drop lot, using its first entry.
				if(presentID < 4000){
					DropItemData	_drop;
					_drop = new DropItemData();
					ParameterManager.GetItemData(presentID, out _drop.item);
					_drop.getNum	= 1;
					repop.dropItem	= _drop;
				} else {
					List<DropItemData> _dropItemList	= Common.GetDropItems(presentID, LotTable.DROP_FLG.NORMAL, 0, 0, false);

					if(_dropItemList.Count > 0) {
						repop.dropItem.item		= _dropItemList[0].item;
						repop.dropItem.getNum	= _dropItemList[0].getNum;
					}
				}
				// Keeps the stored pickup time and saves only the resolved contents.
				SavePresentData(repop.getPlayTime, repop.dropItem);
				isPopItem = true;
				isItemGet = false;
			}
		}
		/// <summary>
		/// Clears the flags and the held item in memory only; nothing is written to the respawn
		/// slot.
		/// </summary>
		public void Reset() {
			isPopItem		= false;
			isItemGet		= false;
			repop.dropItem.item = null;
		}
		#endregion
		// ------------------------------------------------------------------
		#region pirvate
		/// <summary>
		/// 生成直後処理
		/// </summary>
		protected override void Awake ( )
		{
			base.Awake();
			param	= shiningPointParam;
		}
		
		public override void Run() {
			// While the item is available, the effect stops during events and replays once no
			// event is running.
			if(!isItemGet && isPopItem) {
				EffectUnit _effect	= Effect;
				if(_effect != null && EventManager.IsEvent)
				{
					if(_effect.IsPlaying)
						_effect.Stop();
				}
				else if(_effect != null && !_effect.IsPlaying){
					_effect.Replay();
				}
			}
		}
		
		/// <summary>
		/// アイテムGetスクリプト
		/// </summary>
		public override void StartAction() {
			if(IsGetItem()) {
				GetItem();
			}
		}

		/// <summary>
		/// アイテムを入手する処理。
		/// </summary>
		private void GetItem()
		{
			// Nothing happens unless the player faces the spot within its reaction angle.
			if(!shiningPointParam.IsReactionAngle(transform))
				return;
			FieldPartyManager.SetPartyIdleMotion();
			ushort _count = repop.dropItem.getNum;
			
			string itemName = null;
			if(repop.dropItem.item != null && repop.dropItem.getNum > 0) {
				itemName = UiCommon.GetItemFontIcon(repop.dropItem.item) + repop.dropItem.item.param.name;
				if(_count > 1) {
					itemName = itemName + UiCommon.FONT_MULTIPLICATION + repop.dropItem.getNum;
				}
			} else {
				// A spot with no item or a zero count returns silently.
				return;
			}
			
			string		message;
				// アイテムボックスが一杯の際
			int _itemID = repop.dropItem.item.param.id;
			// A full inventory shows SYS15 and saves the same drop back, so the spot stays active
			// with its item.
			if(!ItemManager.IsAddItem(_itemID, _count)) {
				ParameterManager.GetUIMessageData("SYS15", out message);
				
				if(!message.IsNullOrEmpty()) {
					message = message.Replace("<NAME_ITM>", itemName);
				}
				GuiManager.ShowSystemMessageWindow(1,message);
				SavePresentData(repop.getPlayTime, repop.dropItem);
				return;
			} else {
				// アイテムボックスにゲットする通常処理
				ParameterManager.GetUIMessageData("SYS10", out message);
				
				if(!message.IsNullOrEmpty()) {
					message = message.Replace("<NAME_ITM>", itemName);
				}
				
				// 完了判定
				int locationID = CheckComplete(_itemID);
				if(0 < locationID) {
					ShiningPointManager.CompleteLocationId	= locationID;
				}
				
				SoundManager.PlaySE(200, AudioPlayerCri.seCategory.seCategoryMain);
				GuiManager.ShowSystemMessageWindow(1,message);

				ItemManager.AddHaveItem(_itemID, _count);
				SaveDataManager.Military_AddShiningPointCount(1u);
				// 入手した時間を保存し、中身は空にする
				SavePresentData(GameManager.gamePlayTime, new DropItemData());
				isItemGet = true;
				base.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// カウント完了
		/// </summary>
		/// <param name="itemId">カウント完了Id.</param>
		private int CheckComplete(int itemId)
		{
			// Returns the location id only when this item is the last one missing from its
			// location. Example: a location listing A, B and C, with A and B already obtained,
			// returns its id on the first pickup of C.
			if(SaveDataManager.IsGotItem(itemId)) {
				// 指定のIDのアイテムが既に手に入っているので早期リターン
				return -1;
			}

			List<BraveStoryLocationData>	locationList	= ParameterManager.GetBraveStoryLocationList();

			// アイテムが該当するロケーションを探索
			int					hitLocation			= -1;
			// Only the first location whose list contains the item is checked.
			for(int i =0; i< locationList.Count; ++i) {
				for(int j=0; j < locationList[i].itemList.Count; ++j) {
					if(locationList[i].itemList[j].itemId == itemId) {
						hitLocation			= i;
						break;
					}
				}
				if(0 <= hitLocation)
					break;
			}
			if(hitLocation < 0) {
				// 全ての地域に所属していなかった
				return -1;
			}

			// アイテムが属しているロケーション地域のアイテムの入手状態を確認。
			for(int i=0; i < locationList[hitLocation].itemList.Count; ++i) {
				if(itemId == locationList[hitLocation].itemList[i].itemId)	// 自分と同じなら無視
					continue;
				if(!SaveDataManager.IsGotItem(locationList[hitLocation].itemList[i].itemId)) {
					// 一つでも入手えきていないアイテムがあったら早期リターン
					return -1;
				}
			}
			// 全て入手されていた場合は・・・
			return locationList[hitLocation].id;
		}
		
		/// <summary>
		/// プレゼントの状態を保存するメソッド
		/// この関数を呼ぶことによって獲得した時間と
		/// 渡されたアイテム情報を保持して再配置時に呼んで貰う
		/// すでに獲得したアイテムならnullを渡す
		/// </summary>
		/// <param name="getPlayTime"></param>
		/// <param name="dropItem"></param>
		private void SavePresentData(long getPlayTime, DropItemData dropItem) {
			// A spot without a unique ID has no repop slot.
			if(repopIndex < 0) {
				return;
			}
			ShiningPointRepopData repopData;
			repopData.getPlayTime	= getPlayTime;
			repopData.dropItem		= dropItem;
			Common.SetShiningPointRepopData(repopIndex, repopData);
		}
		
		/// <summary>
		/// リポップするかどうかを判断しリポップ判定したら
		/// 元のデータに戻す
		/// </summary>
		/// <returns>再配置するならtrue、でなければfalse</returns>
		private bool IsRepop() {
			// The slot index is the serial number read from the spot's unique name.
			repopIndex = Common.GetSerialNumber(gameObject.name);
			repop = Common.GetShiningPointRepopData(repopIndex);
			// 光るポイントは設置した場所のIDのまま入っていたはず
			
			// 前回入手した時間と現在の時間を比較
			// 初回なら置く(-1なら置く)
			// 前回入手時間をglobalparameterの時間が経っていたらおく
			long repopTime = (long)(repop.getPlayTime + 60f*ParameterManager.GetGlobalData().shiningRepopTime);
			if(repop.getPlayTime >= 0
			   && repopTime >= GameManager.gamePlayTime) {
				Debug.Log(this.gameObject.name + ":前回入手した時間は" + repop.getPlayTime + "です。"
						+ "プレイ時間が" + repopTime + "を超えたら配置します。");
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// 侵入時処理(光るポイントは当たっていたらで良いから)
		/// </summary>
		/// <param name="collide">侵入したオブジェクト</param>		
		protected override void OnTriggerEnter(Collider collide) {
			base.OnTriggerEnter(collide);
			// Player contact only plays a sound; the pickup goes through StartAction.
			if(FieldPartyManager.IsPlayer(ref collide)) {
				SoundManager.PlaySEWithSheet("SE_SYSTEM"
					, 231
					, AudioPlayerCri.seCategory.seCategoryMain);
			}
		}
		/// <summary>
		/// アイテムが入手できる状態か確認
		/// </summary>
		private bool IsGetItem() {
			
			// No pickup while any message window is open, or after this spot's item has been
			// taken.
			if(GuiManager.IsShowingMessageWindow == true) {
				return false;
			}
			
			if(isItemGet) {
				return false;
			}
			
			return true;
		}
		#endregion

		
		// ------------------------------------------------------------------
		#endregion
	}
}
