/*
 * Runs a switch gimmick that, once triggered, finds the object it drives and starts it. Start
 * reads the switch type from the third underscore-separated part of the id. It also sets the power
 * state, which ChangeGimmickTrigger turns off for STANDBY. StartAction passes the power, facing
 * and once-only checks, then either hands off to an event script or calls SwitchAction.
 * SwitchAction looks up the target by the name in argument1 and chooses a coroutine by the
 * target's tag. That coroutine is a linked gimmick chain, a map-jump transfer, or, with no target,
 * only this object's own Gimmick.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ギミックの起動用スイッチ
/// </summary>
namespace Elvezo{
public class GimmickSwitch : BaseGimmickObject {
	#region values
	/// <summary>スイッチの種類</summary>
	public enum SWITCH_TYPE
	{
		/// <summary>
		/// LEVER starts at 1, so an id segment of "1" gives LEVER, "2" gives REMAINS and "3" gives
		/// TRANSFER; any other parsed value matches no named type, and PlaySE then plays nothing
		/// for it.
		/// </summary>
		LEVER = 1,
		REMAINS,
		TRANSFER
	};	
	/// <summary>
	/// Set once in Start; StartAction, OnTriggerStay, GimmickAction, AfterMotion and PlaySE all
	/// branch on it afterwards.
	/// </summary>
	private SWITCH_TYPE switchType;

	private BaseObject _actionBaseObj;
	private GameObject _actionObj;

	/// <summary>スイッチが起動するオブジェクト</summary>
	private GameObject actionObj
	{
		get{
			// The lookup is lazy and cached, but a failed lookup leaves _actionObj null, so every
			// later read searches again; Unity's == also reports a destroyed object as null, which
			// triggers a fresh search.
			if(_actionObj==null){

				GameObject[] gimmicsObjects = GameObject.FindGameObjectsWithTag("Gimmick");
				for(int i=0; i < gimmicsObjects.Length; i++){
					// Matches on the exact GameObject name; when several tagged objects share the
					// name, the first one returned wins.
					if(gimmicsObjects[i].gameObject.name == gimmickParam.argument1){
						_actionObj = gimmicsObjects[i];
						_actionBaseObj = _actionObj.GetComponent<BaseObject>();
						break;
					}
				}

				// tempコード: 先の処理で見つからなかったらフィールドオブジェクトの取得を試行。取得できなければnull
				if (_actionObj == null) {
					_actionBaseObj = BaseObjectManager.GetBaseObject(gimmickParam.argument1);
					_actionObj = _actionBaseObj!=null ? _actionBaseObj.gameObject : null;
				}
			}
			return _actionObj;
		}
	}

	private static Dictionary<string, int> adm;
	#endregion

	/// <summary>
	/// True until ChangeGimmickTrigger receives STANDBY; while false, StartAction returns before
	/// doing anything.
	/// </summary>
	private bool isPower = true;

	//------------------------------------------------------------------------
	// BaseGimmickObject override
	//------------------------------------------------------------------------
	/// <summary>
	/// Awake
	/// </summary>
	protected override void Awake ()
	{
		base.Awake();
	
		// Base Initialize
		SetDefaultReactionParam(180.0f , 1.0f);
		
		motionOn = "mg_swtc_common_on";
		motionOff = "mg_swtc_common_off";
	}

	/// <summary>
	/// 開始時処理
	/// </summary>
	protected override void Start ()
	{
		base.Start();
		// The id must have at least three underscore-separated parts, or indexing the third part
		// throws. The type is read before the isOn branch below compares it.
		string[] _split = gimmickParam.id.Split('_');
		switchType = (SWITCH_TYPE)Common.IntTryParse(_split[2]);

		// A switch that starts already on and is ONCE goes to STANDBY, which leaves it unpowered.
		// A MULTIPLE switch that is not a lever flips isOn to false before playing, so it shows
		// the off pose instead of playing the on motion again.
		if(isOn) {
			// レバーの場合
			if(gimmickParam.reactionType == GIMMICK_REACTION_NUM_TYPE.ONCE)
				ChangeGimmickTrigger(GIMMICK_TRIGGER.STANDBY);
			// レバーじゃない場合、MULTIPLE ならアニメーション複製しないように注意。先にisOnをfalseに
			else if(gimmickParam.reactionType == GIMMICK_REACTION_NUM_TYPE.MULTIPLE && switchType != SWITCH_TYPE.LEVER) {
				// Example: isOn true becomes false, so PlayGimmickAnimation(false, 0) shows the
				// off state from frame zero.
				isOn = !isOn;
				PlayGimmickAnimation(isOn, 0.0f);
			}
		} else {
			// ギミックの起動条件がスイッチだった場合は、使用時にはただのスイッチにする
			if (gimmickParam.trigger == GIMMICK_TRIGGER.STANDBY) {
				// Going through ChangeGimmickTrigger also clears isPower and plays the standby
				// motion, not just the trigger change.
				ChangeGimmickTrigger(GIMMICK_TRIGGER.STANDBY);
			}
		}


	}

	/// <summary>
	/// 接触時処理
	/// </summary>
	/// <param name="collide"></param>
	void OnTriggerStay(Collider collide){
		// 他人サポートのスイッチは飛ばす
		if(switchType != SWITCH_TYPE.TRANSFER)
			return;
		// Only TRANSFER switches respond to staying in the trigger, and they forward every stay
		// frame to the base enter handler, so that handler runs repeatedly for as long as the
		// contact lasts.
		base.OnTriggerEnter(collide);
	}

	/// <summary>
	/// スイッチのギミックが状態変化したときの処理
	/// </summary>
	/// ギミック状態参照
	public override void ChangeGimmickTrigger(GIMMICK_TRIGGER trigger){
		// The base change runs first. STANDBY then disables power and cross-fades to the standby
		// motion over 0.1 seconds; any other trigger restores power and returns to the off pose.
		base.ChangeGimmickTrigger(trigger);
		if(trigger == GIMMICK_TRIGGER.STANDBY) {
			isPower = false;
			animator.CrossFade				("mg_swtc_common_standby"	, 0.1f);
		} else {
			isPower = true;
			animator.CrossFade				("mg_swtc_common_off"	, 0.1f);
		}	
	}

	//------------------------------------------------------------------------
	// IGimmickObject
	//------------------------------------------------------------------------
	/// <summary>
	/// ギミック起動処理
	/// </summary>
	public override void StartAction() {
		if(!isPower) return;

		// TRANSFER switches skip the gimmickParam.IsReaction check, which every other type must
		// pass.
		if(!(switchType == SWITCH_TYPE.TRANSFER) && !gimmickParam.IsReaction(transform))
			return;

		if(gimmickParam.reactionType == GIMMICK_REACTION_NUM_TYPE.ONCE && isOn)
			return;

		// 個別制御
		// フラグを優先
		if(gimmickParam.script != "-1") {
			// Any script other than "-1" replaces the switch's own action; on this path
			// SwitchAction is not called.
			EventManager.StartEvent(gimmickParam.script, gimmickParam.id, true);
		}
		else {
			SwitchAction();
		}
	}

	/// <summary>
	/// ギミック開始時処理
	/// </summary>
	protected override void GimmickStart() {
		PlayGimmickAnimation(isOn, 0.0f);
	}
	//------------------------------------------------------------------------

	/// <summary>
	/// スイッチのアクション
	/// </summary>
	private void SwitchAction(){
		// Unity's GameObject-to-bool conversion is false for null or destroyed objects; a found
		// target whose tag is neither "Gimmick" nor "MapJump" does nothing.
		if(actionObj) {
			switch(actionObj.tag){
				case "Gimmick":
					StartCoroutine(GimmickAction());
					break;
				case "MapJump":
					StartCoroutine(TransferDevice());
					break;
			}
		}
		// 当たり判定 object
		else {
			// SMT_GIMMICK_SWITCHで登録した当たり判定のオブジェクトはparentがbaseだが別の場所に置いてあるので
			StartCoroutine(Gimmick());
		}
	}

	/// <summary>
	/// スイッチで起動する既存ギミック処理
	/// </summary>
	private IEnumerator GimmickAction(){
		// まず起動するギミックが起動中か確認
		// 制御オブジェクトについているギミック群を取得
		BaseGimmickObject[] gimmick = actionObj.GetComponentsInChildren<BaseGimmickObject>();

		// Returns with no sound or action while this switch or any child gimmick under the target
		// is still playing, which keeps runs from overlapping.
		if( (gimmick != null) && (isGimmickPlaying || IsGimmickPlaying(gimmick))) {
			yield break;
		}

		PlaySE();
		
		// レバーのギミックの場合
		if(switchType == SWITCH_TYPE.LEVER) {
			// A lever finishes its own Gimmick before the linked gimmicks start. Other types wait
			// only when enableWait is not -1 (within 0.001); with -1 they start their own
			// animation and the linked gimmicks together.
			yield return StartCoroutine(Gimmick());
		}
		// それ以外
		else if( !OtherExtention.SafeEquals(gimmickParam.enableWait, -1.0f, 0.001f)) {
			yield return StartCoroutine(Gimmick());
		} else{
			StartCoroutine(Gimmick());
		}

		// 連動しているギミックも発動させる
		for(int i=0;i<gimmick.Length;i++)
		{
			// Only children whose trigger is SWITCH are started here; the other children are only
			// watched by the wait loop below.
			if(gimmick[i] != null)
				if(gimmick[i].gimmickParam.trigger == GIMMICK_TRIGGER.SWITCH)
					StartCoroutine(gimmick[i].Gimmick());

		}

		// ギミックの制御
		while(IsGimmickPlaying(gimmick)) {
			// Polls once per frame until no child gimmick is playing; only then does AfterMotion
			// reset the switch.
			yield return 0;
		}
		AfterMotion();

	}
	/// <summary>
	/// ギミックが動作中か確認
	/// </summary>
	/// <returns></returns>
	private bool IsGimmickPlaying(BaseGimmickObject[] gimmick){
		if(gimmick != null) {
			for(int i=0; i < gimmick.Length; i++) {
				// Returns true at the first playing element; a null array reports false.
				if(gimmick[i].isGimmickPlaying) {
					return true;
				}
			}
		}
		return false;
	}

	// アニメーションの後始末
	private void AfterMotion() {
		
		// ギミックがレバーではなかった場合
		if(switchType != SWITCH_TYPE.LEVER) {
			// Levers keep their final pose. ONCE switches drop to STANDBY and lose power. MULTIPLE
			// switches flip isOn so the state alternates on each use. Any other reaction type only
			// returns to the off pose.
			switch(gimmickParam.reactionType) {

				// スイッチにした場合はこの中に入る
				case GIMMICK_REACTION_NUM_TYPE.ONCE:
					ChangeGimmickTrigger(GIMMICK_TRIGGER.STANDBY);
					break;

				// スイッチが開閉型の場合はこの中
				case GIMMICK_REACTION_NUM_TYPE.MULTIPLE:
					isOn = !isOn;
					animator.CrossFade				("mg_swtc_common_off"	, 0.1f);
					break;

				default:
					animator.CrossFade				("mg_swtc_common_off"	, 0.1f);
					break;
			}
		}
	}

	/// <summary>
	/// 椥雪山の転送装置
	/// </summary>
	private IEnumerator TransferDevice(){
		PlaySE();
		yield return StartCoroutine(Gimmick());

		// Waits for this switch's own Gimmick first, then triggers the first MapJump found under
		// the target, if one exists.
		MapJump	_mapJump	= actionObj.GetComponentInChildren<MapJump>();
		if(_mapJump != null) {
			_mapJump.MapJumpTransfer();
		}
	}

	/// <summary>
	/// ギミックの音を鳴らす
	/// </summary>
	private void PlaySE() {
		// REMAINS and TRANSFER play the same sheet cue; only LEVER uses a different one.
		switch(switchType) {
			case SWITCH_TYPE.LEVER:
				SoundManager.PlaySEWithSheet("se_eve_gimmick_03"
					, 238
					, AudioPlayerCri.seCategory.seCategoryMain);
				break;
				
			case SWITCH_TYPE.REMAINS:
				SoundManager.PlaySEWithSheet("SE_SYSTEM"
					, 248
					, AudioPlayerCri.seCategory.seCategoryMain);
				break;
				
			case SWITCH_TYPE.TRANSFER:
				SoundManager.PlaySEWithSheet("SE_SYSTEM"
					, 248
					, AudioPlayerCri.seCategory.seCategoryMain);
				break;
		}
	}
}
}
