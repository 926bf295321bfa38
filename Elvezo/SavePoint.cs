/*
 * Runs a save point that allows saving while the player stands in its trigger. Entering or staying
 * calls Enter, which enables saving, plays a sound and starts a glow effect. Exit disables saving.
 * The touching state is shared through FieldPartyManager.isTouchSavePoint and
 * Common.SetEnableSave. StartAction opens the save window only while saving is enabled and no save
 * dialog or save is in progress.
 */
using UnityEngine;

namespace Elvezo{
/// <summary>
/// ギミック：セーブポイント
/// SavePointGimmick_prefabのSaveChecker_objectにアタッチされるスクリプト
/// </summary>
public class SavePoint : BaseGimmickObject {
	/// <summary>
	/// セーブポイントパラメータ
	/// </summary>
	[SerializeField]
	public SavePointObjectParameter savePointParam;
	/// <summary>
	/// Set true on the first qualifying stay frame and cleared on exit, so the stay handler calls
	/// Enter once per contact.
	/// </summary>
	private bool touch;
	
	/// <summary>
	/// 配置初期化
	/// </summary>
	public void SetUp(ref SavePointObjectParams objParam, string comment3 = null) {
		savePointParam.SetUp(ref objParam, comment3);
		transform.position =  objParam.pos;
		transform.eulerAngles = objParam.rot;

		Vector3 scale = transform.localScale;
		if(objParam.scale != Vector3.zero && objParam.scale != Common.VECTOR3_MINUS_ONE) {
			scale = objParam.scale;
		}
		transform.localScale = scale;

		
		
		gameObject.tag	= "SavePoint";
	}
	

	/// <summary>
	/// 生成直後処理
	/// </summary>
	protected override void Awake () {
		// To Base
		base.Awake();
		// Hands the save-point parameters to the inherited param field, after base.Awake has run.
		param = savePointParam;

		touch = false;
		// Clears the shared touch flag whenever a save point is created.
		FieldPartyManager.isTouchSavePoint	= touch;
	}

	protected override void OnTriggerEnter(Collider collide) {
		base.OnTriggerEnter(collide);

		if(FieldPartyManager.IsPlayer(ref collide)) {
			FieldPartyManager.isTouchSavePoint = true;
			Enter(collide);
		}
	}

	protected void OnTriggerStay(Collider collide) {
		
		// 当たっている間は、セーブフラグインをONのまにしておき
		if(touch == false && FieldPartyManager.IsPlayer(ref collide) && EventManager.onTriggerObject.Contains(this) == false) {
			touch = true;
			FieldPartyManager.isTouchSavePoint = touch;
			EventManager.onTriggerObject.Add(this);
			Enter(collide);
		}
	}

	/// <summary>
	/// 離脱時処理
	/// </summary>
	protected override void OnTriggerExit(Collider collide) {
		base.OnTriggerExit(collide);

		if(FieldPartyManager.IsPlayer(ref collide)) {
			// Leaving turns saving off and clears both the local and the shared touch flags.
			Common.SetEnableSave(false);
			touch = false;
			FieldPartyManager.isTouchSavePoint = touch;
		}
	}

	// 非コルーチン
	/// <summary>
	/// 侵入時処理
	/// </summary>
	private void Enter(Collider collide) {
		// The glow coroutine is started through GameManager rather than on this object.
		Common.SetEnableSave(true);

		SoundManager.PlaySEWithSheet("SE_SYSTEM"
					, 230
					, AudioPlayerCri.seCategory.seCategoryMain);

		// 光りエフェクト
		GameManager.StartIE(EffectManager.PlayEffectCoroutine("eff_com_0016_01_01", gameObject.transform.position, null, null, false));
	}

	/// <summary>
	/// セーブポイントが反応したときの処理
	/// </summary>
	public override void StartAction() {
		if(!Common.IsEnableSave())
			return;

		// An open save dialog or a save still running blocks a second window.
		if(SaveDataManager.isSaveDialog || SaveDataManager.IsSaveBusy) return;
		FieldPartyManager.SetPartyIdleMotion();//auto save
		GuiManager.OpenSaveWindow();//auto save
	}
}
}
