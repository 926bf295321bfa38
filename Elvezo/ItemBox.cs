/*
 * Runs a treasure-box gimmick. SetParameter places and names the box. Start resolves the contents
 * unless the box is already opened (isOn). StartAction requires confirm input, the right facing,
 * no running event and no playing gimmick; GimmickStart then runs GetItem, or GetItemWithKey for
 * key-locked boxes. GetItem shows the messages, plays the open and close animations, adds the item
 * and sets the box's ITEM_BOX event flag. isAction blocks a second run until the current coroutine
 * ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Elvezo {
/// <summary>
/// ギミック：アイテムボックス
/// </summary>
public class ItemBox : BaseGimmickObject {
	#region values
	/// <summary>ボックスが開いた状態かどうか</summary>
	private bool isOpen;
	/// <summary>アイテム取得上限状態かどうか</summary>
	private bool isHaveItemMax;
	/// <summary>アクション中かどうか</summary>
	private bool isAction;
	


	private bool isHaveKey;
	/// <summary>
	/// Item ID of the key, parsed from argument1; only GetItemWithKey reads it.
	/// </summary>
	private int keyItem;

	/// <summary>アイテムボックスの中身のID</summary>
	private int containsItemID;

	/// <summary>Dropするデータ</summary>
	private DropItemData dropItemData;
	#endregion
	
	/// <summary>
	/// 配置される時の初期化処理
	/// </summary>
	/// <param name='objParam'>
	/// Object parameter.
	/// </param>
	public void SetParameter(ref ItemBoxObjectParams objParam, string comment3 = null) {
		gimmickParam.SetUp(ref objParam);
		
		transform.position = objParam.pos;
		transform.eulerAngles = objParam.rot;
		
		Vector3 scale = transform.localScale;
		// A zero or all-minus-one scale means none was given, and the prefab's own scale is kept.
		if(objParam.scale != Vector3.zero && objParam.scale != Common.VECTOR3_MINUS_ONE) {
			scale = objParam.scale;
		}
		transform.localScale = scale;

		// A uniqueId of "-1" means there is none, so the box is named after its id instead.
		if (objParam.uniqueId != "-1") {
			gameObject.name = objParam.uniqueId;
		} else {
			gameObject.name = objParam.id;
		}
		gameObject.tag = "ItemBox";
	}
	
	/// <summary>
	/// 生成直後処理
	/// </summary>
	protected override void Awake () {
		base.Awake();
		
		// Base Initialize
		SetDefaultReactionParam(135.0f , 1.5f);
		
		motionOn = "mg_itbx_common_open_01";
		motionOff = "mg_itbx_common_close_01";
	}

	/// <summary>
	/// 開始時処理
	/// </summary>
	protected override void Start () {
		base.Start();
		// ここはちょっと特殊。isOn=true なパターンは開かれたままでStandby状態に移行なので、それをトランザクションしない用に早期リターン
		if(isOn)
			return;


		keyItem			= Common.IntTryParse(gimmickParam.argument1);

		// IDs below 4000 are taken as a single item with count 1; other IDs are drawn from a drop
		// lot, and only its first entry is used. An empty lot logs a warning and leaves
		// dropItemData unset.
		int _presentID	= Common.IntTryParse(gimmickParam.argument2);
			if(_presentID < 4000){
				dropItemData = new DropItemData();
				ParameterManager.GetItemData(_presentID, out dropItemData.item);
				dropItemData.getNum= 1;
			} else {
				List<DropItemData> _dropItemList	= Common.GetDropItems(_presentID, LotTable.DROP_FLG.NORMAL, 0, 0, false);
				if(_dropItemList.Count > 0) {
					dropItemData = _dropItemList[0];
				} else {
					Debug.LogWarning("プレゼントデータID:" + _presentID + "のIDがありません。");
				}
			}
	}
	

	/// <summary>
	/// ギミック起動処理
	/// </summary>
	public override void StartAction() {
		// スイッチで起動する場合
		if(Starting()) {
			// The party is put into EMPTY_STATE before the sequence; each GetItem path hands
			// control back with FIELD_STATE.
			FieldPartyManager.PartyStateChange(PartyState.EMPTY_STATE, "f_idleLoop");
			GimmickStart();
		}
	}

	/// <summary>
	/// ギミック開始時処理
	/// </summary>
	protected override void GimmickStart() {
		// Re-entry is ignored until the running coroutine clears isAction.
		if(isAction)
			return;
		isAction	= true;
		// Only WITH_KEY goes through the key check; every other trigger opens without one.
		switch(gimmickParam.trigger) {
			// 無条件で開くギミック
			default:
				StartCoroutine(GetItem());
				break;
				
			// 鍵がないと始まらないギミック
			case GIMMICK_TRIGGER.WITH_KEY:
				StartCoroutine(GetItemWithKey());
				break;
		}
	}
	
	/// <summary>
	/// 中身を獲る処理
	/// </summary>
	IEnumerator GetItem() {
		// A script is handed to EventManager only when no event is running, and the box itself is
		// left untouched. When this runs during an event, the box opens normally.
		if(gimmickParam.script != "-1" && !EventManager.IsEvent) {
			EventManager.StartEvent(gimmickParam.script, gimmickParam.id, true);
			isAction = false;
			yield break;
		}
		
		// The serial number comes from uniqueId; a negative result means the box's event flag is
		// never set.
		int index = Common.GetSerialNumber(gimmickParam.uniqueId);
		ushort addItemNum = this.dropItemData.getNum;

		// An empty or already-opened box shows a message and sets its flag without playing the
		// open animation.
		if(addItemNum <= 0 || isOn) {
			// key持ってなかったら終わる
			// つまり、ここはマルチプルじゃなくても通るエリア

			string message = CreateMessage();
			yield return StartCoroutine(ShowMessage(message));

			isAction = false;
			if(index >= 0) {
				EventManager.SetEventFlag(index, true, EVENT_FLAG_INDEX.ITEM_BOX);
			}

			FieldPartyManager.PartyStateChange(PartyState.FIELD_STATE);
			yield break;
		}
		
		ActionItemBox(true);
		
		bool isAddItem	= ItemManager.IsAddItem(this.dropItemData.item.param.id, addItemNum);
		string _message	= CreateMessage(isAddItem);
		// アイテムを取得できないorフラグ済み
		if(!isAddItem) {
			yield return StartCoroutine(ShowMessage(_message));

			ActionItemBox(false);
		
			// アクション終了時処理
			yield return StartCoroutine(OtherExtention.WaitForEndOfStateCoroutine(animator));
			
			FieldPartyManager.PartyStateChange(PartyState.FIELD_STATE);

			isAction = false;
			yield break;
		}
		
		// The half-second pause lets the open animation and effect play before the message
		// appears.
		yield return new WaitForSeconds(0.5f);
		
		int _seID	= (gimmickParam.trigger != GIMMICK_TRIGGER.WITH_KEY) ? 201 : 202;
		
		// The item is added only after this message closes and the party is back in FIELD_STATE.
		yield return StartCoroutine(ShowMessage(_message, _seID));
		
		// 下からゲインアイテムを取得する様に
		FieldPartyManager.PartyStateChange(PartyState.FIELD_STATE);
		
		// 取った時の処理
		SaveDataManager.Millitary_AddOpenItemBoxCount();
		//開けたボックスの数を記録するの巻

		ItemManager.AddHaveItem(this.dropItemData.item.param.id, addItemNum);
		// 中身が空になり開く処理
		isOpen = true;
		
		// The flag is recorded after the item is added; isOn then marks the box as taken for later
		// visits.
		if(index >= 0) {
			EventManager.SetEventFlag(index, true, EVENT_FLAG_INDEX.ITEM_BOX);
		}
		
		// 何かと競合するようだったら変数追加して管理
		isOn = true;

		isAction = false;
	}
	
	/// <summary>
	/// For a closed box, holding at least one key shows SYS21 and continues to GetItem; otherwise
	/// SYS14 ends the attempt. The key is only counted here, not removed.
	/// </summary>
	IEnumerator GetItemWithKey() {
		
		// 予め倉庫か鍵を持っているかをチェック
		bool isReleaseKey = false;
		if(isOn == false) {
			string _message;
			int _seID;
			
			if(ItemManager.GetHaveItemNum(keyItem) > 0) {
				ParameterManager.GetUIMessageData("SYS21", out _message);
				isReleaseKey = true;
				_seID	= 10;
			} else {
				ParameterManager.GetUIMessageData("SYS14", out _message);
				isReleaseKey = false;
				_seID = 0;
			}
			yield return StartCoroutine(ShowMessage(_message, _seID));
		}
		
		// An already-opened box skips the key check and goes straight to GetItem, which shows the
		// opened message.
		if(isReleaseKey || isOn) {
			yield return StartCoroutine(GetItem());
		}
		
		// Runs whether or not GetItem ran, so a missing key still returns party control and clears
		// isAction.
		FieldPartyManager.PartyStateChange(PartyState.FIELD_STATE);
		isAction = false;
	}
	
	/// <summary>
	/// アイテムボックスを開けるか閉じる処理
	/// param open: 開くか閉るか
	/// </summary>
	public void ActionItemBox(bool open, float frame = 0.0f) {
		// The open clip plays only from a fully closed state, starting at the normalized time in
		// frame. The effect and sound ID differ for key-locked boxes.
		if(open) {
			animator.speed		= 1.0f;
			if(IsClose()) {
				animator.Play("mg_itbx_common_open_01", 0, frame);
			}

			Vector3 _pos				= transform.position;
			if(gimmickParam.trigger != GIMMICK_TRIGGER.WITH_KEY) {
				EffectManager.PlayEffectNoLoad("eff_com_0010_01_01"				, _pos, null);
			} else {
				EffectManager.PlayEffectNoLoad("eff_magim_0006_01"				, _pos, null);
			}

			int _seID	= (gimmickParam.trigger != GIMMICK_TRIGGER.WITH_KEY) ? 228 : 229;
			SoundManager.PlaySE(_seID, AudioPlayerCri.seCategory.seCategoryMain);
		} else {
			animator.speed		= 1.0f;
			if(IsClose() == false) {
				animator.Play("mg_itbx_common_close_01", 0, frame);
			}

			SoundManager.PlaySE((gimmickParam.trigger != GIMMICK_TRIGGER.WITH_KEY) ? 242 : 243, AudioPlayerCri.seCategory.seCategoryMain);
		}
	}

	/// <summary>
	/// 使われる際に出すメッセージを作成する
	/// </summary>
	/// <returns>
	/// 使われた際のメッセージ
	/// </returns>
	private string CreateMessage(bool isGet = false) {
		string itemName = null;
		// itemName stays null when there is no item or the count is 0, and Replace with a null
		// value removes the <NAME_ITM> placeholder. Example: count 3 gives the icon, the name, the
		// multiplication mark and "3".
		if(dropItemData.item != null && dropItemData.getNum > 0) {
			itemName = dropItemData.item.param.name;
			if(dropItemData.getNum > 1) {
				itemName += UiCommon.FONT_MULTIPLICATION + dropItemData.getNum;
			}

			itemName = UiCommon.GetItemFontIcon(dropItemData.item) + itemName;
		}
		
		string		message;
		// For an opened box, the SYS11 text is shown here as well as returned to the caller.
		if(isOn == true) {
			ParameterManager.GetUIMessageData("SYS11", out message);
			GuiManager.ShowSystemMessageWindow(1, message);
		}
		else{
			if(isGet == true) {
				ParameterManager.GetUIMessageData("SYS10", out message);
				message		= message.Replace("<NAME_ITM>", itemName);
			}
			else{
				ParameterManager.GetUIMessageData("SYS13", out message);
				message		= message.Replace("<NAME_ITM>", itemName);
			}
		}

		return message;
	}
	
	IEnumerator ShowMessage(string message, int seID = 0) {
		// Key-locked boxes use the locking window variant; in both cases the coroutine ends only
		// when no message window is showing.
		if(gimmickParam.trigger == GIMMICK_TRIGGER.WITH_KEY) {
			GuiManager.ShowSystemMessageWindow_Lock(1, message, seID);
		} else {
			GuiManager.ShowSystemMessageWindow(1, message, seID);
		}
		while(GuiManager.IsShowingMessageWindow) {
			yield return 0;
		}
	}
	
	/// <summary>
	/// 開くか開いた処理に移行した後にアイテムボックスが閉じている状態であるか確認
	/// </summary>
	private bool IsClose() {
		AnimatorStateInfo _info	= animator.GetCurrentAnimatorStateInfo(0);
		// Counts as closed only once the close state has finished (normalizedTime at least 1); a
		// box midway through closing reports open.
		if(_info.IsName("mg_itbx_common_close_01") == true && _info.normalizedTime >= 1.0f) {
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// このオブジェクトで処理を開始できる状態かどうか確認
	/// </summary>
	private bool Starting() {
		// Checked in order: confirm input, facing, running event, this object's playing gimmick;
		// the first failure refuses the start.
		if(!InputManager.IsCircle)
			return false;
		// 向きによる制限があったら抜ける
		if(!gimmickParam.IsReaction(transform))
			return false;		
		// イベント中だったら抜ける
		if(EventManager.IsEvent)
			return false;
		// なんかのギミックが動いていたら抜ける
		if(isGimmickPlaying)
			return false;

		return true;
	}
}
}
