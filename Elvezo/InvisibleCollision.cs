/*
 * Switches a background collider between solid and pass-through every frame from event flags and
 * the quest-progress window. Start copies those conditions from the parent's BaseGroupParameter.
 * Update keeps the layer in step with the state: a solid collider sits on "HitGround", a
 * pass-through collider sits on "Default".
 */
using UnityEngine;

//! @brief 背景コリジョン管理
namespace Elvezo{
public class InvisibleCollision : BaseMonoBehaviour{
	
	/// <summary>
	///  Enable:.有効化必須クエストの進行状況（MinProgress まで）
	/// </summary>
	public int minProgress;
	
	/// <summary>
	///　Disable:　無効化必須クエスト進行状況（MaxProgressまで）
	/// </summary>
	public int maxProgress;
	
	/// <summary>
	/// 	// Enable:フラグ
	/// </summary>
	public string enableFlg;
	
	/// <summary>
	///     // Disable:フラグ
	/// </summary>
	public string invalidFlg;
	
	//! デフォルトレイヤーの数値
	private int defaultLayer;
	//! サーチレイで使用するレイヤーの数値
	private int hitGroundLayer;
	//! コリジョン
	private Collider col;
	
	private void Awake() {
		hitGroundLayer = LayerMask.NameToLayer("HitGround");
		defaultLayer = LayerMask.NameToLayer("Default");
	}
	
	// Use this for initialization
	void Start () {
		// Requires a parent carrying BaseGroupParameter; its values overwrite whatever the four
		// public fields held from the inspector.
		BaseGroupParameter _groupParam	= transform.parent.GetComponent<BaseGroupParameter>();
		
		minProgress		= _groupParam.minProgress;
		maxProgress		= _groupParam.maxProgress;
		enableFlg		= _groupParam.enableFlg;
		invalidFlg		= _groupParam.invalidFlg;
		
		col				= GetComponent<Collider>();
		// The collider starts as a trigger and stays pass-through until the first Update decides
		// otherwise.
		col.isTrigger	= true;
	}
	
	// Update is called once per frame
	void Update () {
		// Disable:の確認
		if(invalidFlg != "-1" && invalidFlg != string.Empty && EventManager.IsEventFlag(invalidFlg, false)) {
			// The disable flag outranks every enable condition, and the early return skips the
			// layer sync below, so the layer is moved here directly.
			col.isTrigger = true;
			if(gameObject.layer == hitGroundLayer) {
				gameObject.layer = defaultLayer;
			}
			return;
		}
		// Enableの確認
		// どちらもなかったら有効化
		else if(minProgress < 0 && maxProgress < 0) {
			// With no progress window (both bounds negative), "-1" or an empty enableFlg means
			// there is no flag, and the collider is solid. A named flag that is not raised keeps
			// it pass-through.
			if(enableFlg != "-1" && enableFlg != string.Empty && EventManager.IsEventFlag(enableFlg, false) == false) {
				col.isTrigger = true;
			} else {
				col.isTrigger = false;
			}
		} else if(minProgress <= EventManager.EventProgression && maxProgress > EventManager.EventProgression) {
			if(enableFlg != "-1" && enableFlg != string.Empty && EventManager.IsEventFlag(enableFlg, false) == false) {
				col.isTrigger = true;
			} else {
				col.isTrigger = false;
			}
		} else {
			col.isTrigger = true;

		}

		// 有効に変わった
		if(col.isTrigger == false && gameObject.layer == defaultLayer) {
			// The layer changes only from the expected source layer, so an object placed on any
			// third layer keeps it.
			gameObject.layer = hitGroundLayer;
		}
		// 無効へ変化
		else if(col.isTrigger == true && gameObject.layer == hitGroundLayer) {
			gameObject.layer = defaultLayer;
		}
		return;
	}
}
}
