/*
 * Drives one effect object and its children as a unit. Awake records the particle systems, trails,
 * model controls, animators, renderers and lights below it, applies pause, layer, scale, speed,
 * alpha and light-probe settings, and registers with EffectUnitManager. Each Run pushes speed and
 * alpha changes, handles a pending replay, counts down a requested stop, and calls Stop once no
 * particle system, trail, model control or animator reports activity. On Stop the object is
 * destroyed unless ReuseFlag is set; a reused unit has its children hidden and stopped so Replay
 * can restart them. Static lists count the live units per draw layer and the units that use grab3d
 * materials.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Elvezo
{
	/// <summary>
	/// エフェクト発生オブジェクトクラス
	/// </summary>
	public class EffectUnit : PauseMonoBehaviour
	{
		/// <summary>
		/// ポーズ無視フラグ
		/// </summary>
		[System.FlagsAttribute]
		public enum PauseFlag {
			/// <summary>
			/// Each set bit is passed to SetIgnorePause in Awake as the matching PAUSE_FLAG.
			/// </summary>
			Event	= 0x01,	// イベントポーズ時
			Battle	= 0x02,	// 戦闘ポーズ時
			Menu	= 0x04,	// メニューポーズ時
		}
		/// <summary>
		/// 板状エフェクトのビルボード化フラグ
		/// </summary>
		public enum BillboardMode
		{
			None,		// ビルボード化しない
			Full,		// カメラに従いビルボード化
			AxisY,		// カメラのY軸のみに従いビルボード化
		}
		/// <summary>
		/// Draw Layer
		/// </summary>
		public enum DrawLayer
		{
			/// <summary>
			/// The number of values sizes drawLayerNumber, and each value picks a Unity layer name
			/// in UpdateDrawLayer, so a new value also needs a case there.
			/// </summary>
			Normal,		// Normal layer
			Near,		// 近接描画用 layer
			Distortion,	// 歪み用
			BlendBuffer,// ブレンドバッファ用
			MapTexture,	// マップテクスチャバッファ用
			Distortion2D,	// 2D歪み用
			UI_back,	// UI裏用
			UI_front,	// UI表用
		}
		/// <summary>
		/// Light Probes Color 更新タイプ
		/// </summary>
		public enum LightProbesUpdate
		{
			None,		// 更新しない
			Awake,		// Awake 時更新
			Always,		// Update 時更新
		}
		/// <summary>
		/// Tag
		/// </summary>
		public enum Tag
		{
			Normal,
			Snow,				// 雪
			MapVertexAnimation,	// マップ頂点アニメーション用
		}
		/// <summary>
		/// Snow units are collected by SnowManager for emission control; MapVertexAnimation makes
		/// Awake mark the unit reusable and leave it stopped.
		/// </summary>
		public Tag effectTag;
		/// <summary>
		/// When set, Awake destroys the object unless render quality is High.
		/// </summary>
		public bool qualityHighOnly;
		/// <summary>
		/// パーティクル情報
		/// </summary>
		private struct ParticleSystemInfo
		{
			public ParticleSystem	particleSystem;
			public float			emissionRate;
			public float			startSize;
			public float			startSpeed;
		}
		/// <summary>
		/// Base values captured in Awake; emission, start size and start speed are later written as
		/// these bases times the current multipliers, so the bases must not be overwritten.
		/// </summary>
		private ParticleSystemInfo[] particleSystemInfo;
		/// <summary>
		/// Index 0 holds the requested multiplier and index 1 the last applied one; temperatureRate
		/// and particleScale use the same two slots to skip repeated writes.
		/// </summary>
		private float[] emissionRate;
		private float[] temperatureRate;
		private float[] particleScale;
		/// <summary>
		/// Cleared by UpdateDrawLayer for the Distortion2D and UI layers, which turns off resizing
		/// particles by world scale.
		/// </summary>
		private bool particleScaleFlag = true;
		private EffectModelControl[] effectModelControls;
		private Animator[] animators;
		private int[][] animatorLayerHashs;
		private Renderer[] renderers;
		private Renderer[] renderersAll;
		private TrailRendererUnit[] trailRenderers;
		private EffectLight[] effectLights;
		private bool isPlaying = true;
		/// <summary>
		/// Number of Run calls left after Stop; while it is nonzero the unit still reports
		/// IsPlaying.
		/// </summary>
		private int stopOrder = 0;
		private bool isLoop;
		private float speed = 1.0f;
		private float speedInner = 1.0f;
		/// <summary>
		/// Start at -1 so the first UpdateSpeed and UpdateAlpha calls always push values to
		/// children.
		/// </summary>
		private float speedPrev = -1.0f;
		private float alpha = 1.0f;
		private float alphaPrev = -1.0f;
		public bool ReuseFlag {
			get { return reuseFlag; }
			set { reuseFlag = value; }
		}
		private bool reuseFlag;
		/// <summary>
		/// Set by Replay and consumed by the next Run.
		/// </summary>
		private bool replay;
		private bool grab3d;
		public bool IsPlaying {
			// True during play, while a replay is pending and during the stop countdown, so Replay
			// refuses until a stop has fully finished.
			get { return isPlaying || replay || stopOrder != 0; }
		}
		public bool IsLoop {
			get { return isLoop; }
		}
		public float Speed {
			get { return speed; }
			set { speed = value; }
		}
		public float Alpha {
			get { return alpha; }
			set { alpha = value; }
		}
		/// <summary>
		/// With areaTemperature set, emission scales by area temperature plus AreaTemperatureBase,
		/// from rate 0 at Off to rate 1 at On; see UpdateEmissionRate.
		/// </summary>
		public bool areaTemperature;
		public float areaTemperatureOff	= -500.0f;
		public float areaTemperatureOn	= -500.0f;
		static float areaTemperatureBase = 0.0f;
		public static float AreaTemperatureBase {
			get { return areaTemperatureBase; }
			set { areaTemperatureBase = value; }
		}
		/// <summary>
		/// One list per DrawLayer value, created by the first Awake and shared by all units.
		/// </summary>
		static List<EffectUnit>[] drawLayerNumber = null;
		static List<EffectUnit> grab3dNumber = new List<EffectUnit>();
		/// <summary>
		/// Last seen MainCameraControl.cutNum; -1 forces a particle restart on the first
		/// camera-tracking update.
		/// </summary>
		private int mainCameraCutNum = -1;
		public bool traceMainCameraPosition;
		public bool traceMainCameraRotation;
		[EnumFlagsAttribute]
		public PauseFlag pauseIgnoreFlag;
		public DrawLayer drawLayer = DrawLayer.Normal;
		[Range(0.0f,1.0f)]
		public float lightProbesRate = 1;
		public LightProbesUpdate useLightProbes = LightProbesUpdate.None;
		public Transform anchorLightProbes = null;
		public BillboardMode billboardMode = BillboardMode.None;

		/// <summary>
		/// Awake
		/// </summary>
		override protected void Awake() {
			base.Awake();
			// Returning here skips every registration; the draw-layer and grab3d removals in
			// OnDestroy only remove entries that are present.
			if (qualityHighOnly && RenderSystem.Quality != RenderSystem.QualityKind.High) {
				Destroy(gameObject);
				return;
			}
			// 一時停止との関係
			List<PAUSE_FLAG> ignoreFlag = new List<PAUSE_FLAG>();
			if ((pauseIgnoreFlag & PauseFlag.Event) != 0) ignoreFlag.Add(PAUSE_FLAG.EVENT);
			if ((pauseIgnoreFlag & PauseFlag.Battle) != 0) ignoreFlag.Add(PAUSE_FLAG.BATTLE);
			if ((pauseIgnoreFlag & PauseFlag.Menu) != 0) ignoreFlag.Add(PAUSE_FLAG.MENU);
			SetIgnorePause(ignoreFlag.ToArray());
			// Play 状態
			isPlaying = true;
			// Draw Layer による数のカウント
			if (drawLayerNumber == null) {
				// Sized by the number of DrawLayer names, so a layer's integer value indexes it
				// directly.
				drawLayerNumber = new List<EffectUnit>[System.Enum.GetNames(typeof(DrawLayer)).Length];
				for(int i=0; i<drawLayerNumber.Length; i++) {
					drawLayerNumber[i] = new List<EffectUnit>();
				}
			}
			AddDrawLayerNumber();
			// パーティクルエミッション数 : 最大値
			uint pn = 0;
			// PARTICLESYSTEM
			ParticleSystem[] ps = gameObject.GetComponentsInChildren<ParticleSystem>(true);
			pn = (uint)ps.Length;
			if (pn > 0) {
				particleSystemInfo = new ParticleSystemInfo[pn];
				// パーティクル情報の取得と Simulate / Play
				pn = 0;
				for(int i=0; i<ps.Length; i++) {
					particleSystemInfo[pn].particleSystem	= ps[i];
					particleSystemInfo[pn].emissionRate		= ps[i].emissionRate;
					particleSystemInfo[pn].startSize		= ps[i].startSize;
					particleSystemInfo[pn].startSpeed		= ps[i].startSpeed;
					if (traceMainCameraPosition || traceMainCameraRotation) {
						// カメラ追従指定なのでスポーンしないでいい
						if (ps[i].playOnAwake) {
							ps[i].Simulate(0.0f);
						}
					}
					// ps includes inactive children, so particleSystemInfo also covers systems
					// under disabled objects, which Run treats as still playing.
					ps[i].Play();
					pn++;
				}
			}
			// カメラ追従アップデート
			UpdateTransform();
			// トレイル
			TrailRenderer[] tr = gameObject.GetComponentsInChildren<TrailRenderer>();
			// Each active TrailRenderer gets a TrailRendererUnit if it lacks one, so the next
			// lookup finds a unit per trail; inactive trails are left out by both calls.
			for(int i=0; i<tr.Length; i++) {
				if (tr[i].GetComponent<TrailRendererUnit>() == null) {
					tr[i].gameObject.AddComponent<TrailRendererUnit>();
				}
			}
			trailRenderers = gameObject.GetComponentsInChildren<TrailRendererUnit>();
			// 専用モデル
			effectModelControls = gameObject.GetComponentsInChildren<EffectModelControl>();
			// アニメーター
			animators = gameObject.GetComponentsInChildren<Animator>();
			if (animators.Length > 0) {
				// Records each layer's current state hash so a replay can restart every layer from
				// that state.
				animatorLayerHashs = new int[animators.Length][];
				for(int i=0; i<animators.Length; i++) {
					Animator r = animators[i];
					animatorLayerHashs[i] = new int[r.layerCount];
					for(int j=0; j<r.layerCount; j++) {
						animatorLayerHashs[i][j] = r.GetCurrentAnimatorStateInfo(j).fullPathHash;
					}
				}
			}
			// Renderer 類
			GetRenderers();
			// Grab3d チェック
			grab3d = false;
			// Scans all renderers, including disabled and inactive ones, and stops at the first
			// material with the 65536 Effect flag; such units are counted in grab3dNumber.
			for(int i=0; i<renderersAll.Length; i++) {
				for(int j=0; j<renderersAll[i].materials.Length; j++) {
					if (ShaderDefine.IsEnabled(renderersAll[i].materials[j], ShaderDefine.Category.Effect, 65536ul)) {
						grab3d = true;
						break;
					}
				}
				if (grab3d) {
					break;
				}
			}
			if (grab3d) {
				AddGrab3dNumber();
			}
			// Effect Light
			effectLights = gameObject.GetComponentsInChildren<EffectLight>();
			// シャドウキャスト設定
			ShadowCaster shadowCaster = gameObject.AddComponent<ShadowCaster>();
			if (shadowCaster != null) {
				shadowCaster.children = true;
			}
			// Light Probes Color
			if (useLightProbes != LightProbesUpdate.None) {
				UpdateColor();
			}
			// ループレベルを取得する
			UpdateLoopFlag();
			// パーティクルエミッション数 : 初期設定
			emissionRate = new float[2];
			emissionRate[0] = emissionRate[1] = 1.0f;
			// パーティクルエリア温度設定 : 初期設定
			temperatureRate = new float[2];
			temperatureRate[0] = 1.0f;
			// temperatureRate[1] starts at -1 so the first UpdateEmissionRate always writes
			// emission.
			temperatureRate[1] = -1.0f;
			UpdateEmissionRate();
			// パーティクルサイズ : 初期設定
			particleScale = new float[2];
			particleScale[0] = particleScale[1] = 1.0f;
			// particleScaleFlag still holds its default true here because UpdateDrawLayer runs
			// afterwards, so this first call scales particles for every layer.
			UpdateParticleScale();
			// 描画レイヤー
			UpdateDrawLayer(gameObject);
			// 被写界深度
			UpdateDofParticle();
			// スピード設定
			UpdateSpeed();
			// アルファ設定
			UpdateAlpha();
			// TAG ごとの設定
			if (effectTag == Tag.MapVertexAnimation) {
				// reuse
				ReuseFlag = true;
				// 初期状態はStopにしたいので
				isPlaying = false;
				// With reuseFlag just set, StopInner hides and stops children instead of
				// destroying; stopOrder stays 0, so IsPlaying is false and Replay can start the
				// unit.
				StopInner();
			}
			// マネージャーへ登録
			EffectUnitManager.Add(this);
		}
		/// <summary>
		/// Run
		/// </summary>
		override public void Run() {
			// Speed and alpha are pushed before the stop checks, so changes still reach children
			// during the stop countdown and while stopped.
			UpdateSpeed();
			UpdateAlpha();
			// Replay
			if (replay) {
				// A fully stopped unit was removed from the static counts, so it is registered
				// again; the Contains checks prevent duplicates.
				if (!isPlaying) {
					AddDrawLayerNumber();
					if (grab3d) {
						AddGrab3dNumber();
					}
					isPlaying = true;
				}
				if (particleSystemInfo != null && particleSystemInfo.Length > 0) {
					for(int i=0; i<particleSystemInfo.Length; i++) {
						particleSystemInfo[i].particleSystem.Play();
					}
				}
				for(int i=0; i<trailRenderers.Length; i++) {
					trailRenderers[i].Play();
				}
				for(int i=0; i<effectModelControls.Length; i++) {
					effectModelControls[i].Replay();
				}
				for(int i=0; i<animators.Length; i++) {
					for(int j=0; j<animators[i].layerCount; j++) {
						// Restarts each layer at the state hash recorded in Awake, from normalized
						// time 0.
						animators[i].Play(animatorLayerHashs[i][j],j,0.0f);
					}
				}
				// Only renderers that were enabled when first collected are turned back on (see
				// GetRenderers).
				SetAllRendererFlag(true);
				SetAllEffectLightFlag(true);
				if (useLightProbes != LightProbesUpdate.None) {
					UpdateColor();
				}
				replay = false;
			}
			// Stop delay
			if (stopOrder > 0) {
				// Example: Stop sets 3; the next three Run calls bring it to 2, 1 and 0, and only
				// on the third does the unit leave the counts and report not playing.
				stopOrder--;
				if (stopOrder == 0) {
					isPlaying = false;
					RemoveDrawLayerNumber();
					RemoveGrab3dNumber();
				}
			}
			// Stop check
			if (!isPlaying || stopOrder != 0) {
				// Nothing below runs while stopped or counting down, so light probes, emission and
				// scale stay frozen then.
				return;
			}
			bool playing = false;
			bool checkFlag = false;
			if (particleSystemInfo != null && particleSystemInfo.Length > 0) {
				checkFlag = true;
				for(int i=0; i<particleSystemInfo.Length; i++) {
					// A system under an inactive object counts as playing, so disabling a child
					// keeps the unit alive instead of ending it.
					if (!particleSystemInfo[i].particleSystem.gameObject.activeSelf || particleSystemInfo[i].particleSystem.IsAlive()) {
						playing = true;
						break;
					}
				}
			}
			if (!playing && trailRenderers.Length > 0) {
				checkFlag = true;
				for(int i=0; i<trailRenderers.Length; i++) {
					if (trailRenderers[i].IsPlaying) {
						playing = true;
						break;
					}
				}
			}
			if (!playing && effectModelControls.Length > 0) {
				checkFlag = true;
				for(int i=0; i<effectModelControls.Length; i++) {
					if (effectModelControls[i].IsPlaying()) {
						playing = true;
						break;
					}
				}
			}
			if (!playing && animators.Length > 0) {
				checkFlag = true;
				for(int i=0; i<animators.Length; i++) {
					for(int j=0; j<animators[i].layerCount; j++) {
						// A layer counts as playing while in transition, before normalized time 1,
						// or on a looping state, so a looping state keeps the unit alive until
						// Stop is called.
						if (animators[i].IsInTransition(j)) {
							playing = true;
							break;
						}
						else {
							AnimatorStateInfo state = animators[i].GetCurrentAnimatorStateInfo(j);
							if (state.normalizedTime < 1.0f || state.loop) {
								playing = true;
								break;
							}
						}
					}
					if (playing) {
						break;
					}
				}
			}
			// checkFlag keeps a unit with none of these four component kinds from stopping itself;
			// such a unit plays until Stop is called.
			if (checkFlag && !playing) {
				Stop();
				return;
			}
			// Light Probes Update
			if (useLightProbes == LightProbesUpdate.Always) {
				UpdateColor();
			}
			// パーティクルエリア温度設定
			UpdateEmissionRate();
			// 必要であればパーティクルサイズ設定
			UpdateParticleScale();
		}
		/// <summary>
		/// LateRun
		/// </summary>
		override public void LateRun() {
			UpdateTransform();
		}
		/// <summary>
		/// OnDestroy
		/// </summary>
		protected override void OnDestroy() {
			base.OnDestroy();
			// Also reached when StopInner destroys a unit that is not reused, which clears its
			// static count entries.
			RemoveDrawLayerNumber();
			RemoveGrab3dNumber();
			EffectUnitManager.Remove(this);
		}
		/// <summary>
		/// Draw Layer による数のカウント登録
		/// </summary>
		private void AddDrawLayerNumber() {
			// Uses the current drawLayer, so drawLayer must not change while registered, or
			// RemoveDrawLayerNumber searches a different list.
			if (!drawLayerNumber[(int)drawLayer].Contains(this)) {
				drawLayerNumber[(int)drawLayer].Add(this);
			}
		}
		/// <summary>
		/// Draw Layer による数のカウント登録解除
		/// </summary>
		private void RemoveDrawLayerNumber() {
			if (drawLayerNumber != null && drawLayerNumber[(int)drawLayer].Contains(this)) {
				drawLayerNumber[(int)drawLayer].Remove(this);
			}
		}
		/// <summary>
		/// photon.grab3d による数のカウント登録
		/// </summary>
		private void AddGrab3dNumber() {
			if (!grab3dNumber.Contains(this)) {
				grab3dNumber.Add(this);
			}
		}
		/// <summary>
		/// photon.grab3d による数のカウント登録解除
		/// </summary>
		private void RemoveGrab3dNumber() {
			if (grab3dNumber.Contains(this)) {
				grab3dNumber.Remove(this);
			}
		}
		/// <summary>
		/// Renderer の取得
		/// </summary>
		private void GetRenderers() {
			// Collects once; later calls return at once, so renderers added to the hierarchy
			// afterwards are never picked up.
			if (renderers != null) {
				return;
			}
			List<Renderer> result = new List<Renderer>();
			List<Renderer> resultAll = new List<Renderer>();
			Renderer[] childrenRenderer = gameObject.GetComponentsInChildren<Renderer>(true);
			for(int i=0; i<childrenRenderer.Length; i++) {
				resultAll.Add(childrenRenderer[i]);
				// renderers leaves out objects with EffectModelControl, TrailRenderers and
				// renderers disabled at collection time; SetAllRendererFlag, UpdateAlpha and
				// UpdateDofParticle use only this set, while renderersAll serves the grab3d scan.
				if (childrenRenderer[i].gameObject.GetComponent<EffectModelControl>() == null
				&& !(childrenRenderer[i] is TrailRenderer)
				&& childrenRenderer[i].enabled) {
					result.Add(childrenRenderer[i]);
				}
			}
			renderers = result.ToArray();
			renderersAll = resultAll.ToArray();
		}
		/// <summary>
		/// Renderer の enabled を一括設定
		/// </summary>
		private void SetAllRendererFlag(bool flag) {
			GetRenderers();
			if (renderers != null) {
				for(int i=0; i<renderers.Length; i++) {
					renderers[i].enabled = flag;
				}
			}
		}
		/// <summary>
		/// ループフラグの更新
		/// </summary>
		private void UpdateLoopFlag() {
			// isLoop becomes true if any model control has loopFlag or any particle system loops;
			// trails and animators are not considered.
			isLoop = false;
			if (!isLoop && effectModelControls != null) {
				for(int i=0; i<effectModelControls.Length; i++) {
					if (effectModelControls[i].loopFlag) {
						isLoop = true;
						break;
					}
				}
			}
			if (!isLoop && particleSystemInfo != null && particleSystemInfo.Length > 0) {
				for(int i=0; i<particleSystemInfo.Length; i++) {
					if (particleSystemInfo[i].particleSystem.loop) {
						isLoop = true;
						break;
					}
				}
			}
		}
		/// <summary>
		/// ループフラグの一括設定
		/// </summary>
		private void SetLoopFlag(bool flag) {
			if (isLoop && flag && isLoop && !flag) {
				return;
			}
			isLoop = false;
			// Writes the flag to every model control and particle system; FadeOut passes false so
			// loops end and Run can later see every child finish.
			if (effectModelControls != null) {
				for(int i=0; i<effectModelControls.Length; i++) {
					effectModelControls[i].loopFlag = flag;
				}
			}
			if (particleSystemInfo != null && particleSystemInfo.Length > 0) {
				for(int i=0; i<particleSystemInfo.Length; i++) {
					particleSystemInfo[i].particleSystem.loop = flag;
				}
			}
		}
		/// <summary>
		/// エフェクトライトフラグの一括設定
		/// </summary>
		private void SetAllEffectLightFlag(bool flag) {
			// Fetches the lights itself when Awake has not filled the array yet.
			if (effectLights == null) {
				effectLights = gameObject.GetComponentsInChildren<EffectLight>();
			}
			if (effectLights != null) {
				for(int i=0; i<effectLights.Length; i++) {
					effectLights[i].enabled = flag;
				}
			}
		}
		/// <summary>
		/// カメラに連動した位置、角度への更新
		/// </summary>
		private void UpdateTransform() {
			if (RenderCameraMain.Camera != null) {
				if (traceMainCameraPosition) {
					transform.position = RenderCameraMain.Camera.gameObject.transform.position;
				}
				if (traceMainCameraRotation) {
					transform.rotation = RenderCameraMain.Camera.gameObject.transform.rotation;
				}
				// A cut change restarts particles only for camera-tracking units, and the cut
				// number is recorded only then.
				if (mainCameraCutNum != MainCameraControl.cutNum) {
					if (traceMainCameraPosition || traceMainCameraRotation) {
						ReplayParticle();
						mainCameraCutNum = MainCameraControl.cutNum;
					}
				}
			}
			switch(billboardMode) {
			case BillboardMode.Full:
				if (RenderCameraMain.Camera != null) {
					// Points the object's forward axis at the camera, using the camera's up.
					transform.LookAt(RenderCameraMain.Camera.transform, RenderCameraMain.Camera.transform.up);
				}
				break;
			case BillboardMode.AxisY:
				if (RenderCameraMain.Camera != null) {
					// The target keeps the object's own height, so the turn is only about the
					// world Y axis.
					Vector3 p = new Vector3(RenderCameraMain.Camera.transform.position.x, transform.position.y, RenderCameraMain.Camera.transform.position.z);
					transform.LookAt(p, Vector3.up);
				}
				break;
			}
		}
		/// <summary>
		/// 描画レイヤー
		/// </summary>
		private void UpdateDrawLayer(GameObject obj) {
			switch (drawLayer) {
			case DrawLayer.Normal:
				obj.layer = LayerMask.NameToLayer("Default");
				particleScaleFlag = true;
				break;
			case DrawLayer.Near:
				obj.layer = LayerMask.NameToLayer("RenderNear");
				particleScaleFlag = true;
				break;
			case DrawLayer.Distortion:
				obj.layer = LayerMask.NameToLayer("Distortion");
				particleScaleFlag = true;
				break;
			case DrawLayer.BlendBuffer:
				obj.layer = LayerMask.NameToLayer("BlendBuffer");
				particleScaleFlag = true;
				break;
			case DrawLayer.MapTexture:
				obj.layer = LayerMask.NameToLayer("MapTexture");
				particleScaleFlag = true;
				break;
			case DrawLayer.Distortion2D:
				obj.layer = LayerMask.NameToLayer("Distortion2D");
				particleScaleFlag = false;
				break;
			case DrawLayer.UI_back:
				obj.layer = LayerMask.NameToLayer("UI_back");
				particleScaleFlag = false;
				break;
			case DrawLayer.UI_front:
				obj.layer = LayerMask.NameToLayer("UI_front");
				particleScaleFlag = false;
				break;
			}
			// Recursion covers the whole subtree, inactive children included.
			for(int i=0; i<obj.transform.childCount; i++) {
				UpdateDrawLayer(obj.transform.GetChild(i).gameObject);
			}
		}
		/// <summary>
		/// 被写界深度
		/// </summary>
		private void UpdateDofParticle() {
			for(int i=0; i<renderers.Length; i++) {
				for(int j=0; j<renderers[i].materials.Length; j++) {
					// For materials with the 1024 Effect function set, stores the main texture's
					// highest mip index; a 256x256 texture with a full chain has 9 mips, giving 8.
					if (ShaderDefine.GetFunction(renderers[i].materials[j], ShaderDefine.Category.Effect, 1024ul) != 0) {
						Texture2D mainTex = renderers[i].materials[j].GetTexture("_MainTex") as Texture2D;
						if (mainTex != null) {
							renderers[i].materials[j].SetFloat("_DofMipMapMax", (float)(mainTex.mipmapCount - 1));
						}
					}
				}
			}
		}
		/// <summary>
		/// スピードの更新
		/// </summary>
		private void UpdateSpeed() {
			// Children are written only when speed times TimeRate changes; trails get no speed,
			// and the loops assume Awake has already filled the model control and animator arrays.
			speedInner = speed * TimeRate;
			if (speedPrev == speedInner) {
				return;
			}
			speedPrev = speedInner;
			if (particleSystemInfo != null && particleSystemInfo.Length > 0) {
				for(int i=0; i<particleSystemInfo.Length; i++) {
					particleSystemInfo[i].particleSystem.playbackSpeed = speedInner;
				}
			}
			for(int i=0; i<effectModelControls.Length; i++) {
				effectModelControls[i].Speed = speedInner;
			}
			for(int i=0; i<animators.Length; i++) {
				animators[i].speed = speedInner;
			}
		}
		/// <summary>
		/// アルファの更新
		/// </summary>
		private void UpdateAlpha() {
			if (alphaPrev == alpha) {
				return;
			}
			alphaPrev = alpha;
			if (particleSystemInfo != null && particleSystemInfo.Length > 0) {
				for(int i=0; i<particleSystemInfo.Length; i++) {
					// Renderer.material gives each particle renderer its own material instance, so
					// the alpha set here does not change shared material assets.
					particleSystemInfo[i].particleSystem.gameObject.GetComponent<Renderer>().material.SetFloat(ShaderPropertyID.Get(ShaderPropertyID.ID._EffectUnitAlpha), alpha);
				}
			}
			for(int i=0; i<trailRenderers.Length; i++) {
				trailRenderers[i].Alpha = alpha;
			}
			for(int i=0; i<effectModelControls.Length; i++) {
				effectModelControls[i].Alpha = alpha;
			}
			// The same alpha also goes to every material of the collected renderers.
			for(int i=0; i<renderers.Length; i++) {
				for(int j=0; j<renderers[i].materials.Length; j++) {
					renderers[i].materials[j].SetFloat(ShaderPropertyID.Get(ShaderPropertyID.ID._EffectUnitAlpha), alpha);
				}
			}
		}
		/// <summary>
		/// 色の更新
		/// </summary>
		private void UpdateColor() {
			if (LightmapSettings.lightProbes == null) {
				return;
			}
			Vector3 pos;
			if (anchorLightProbes == null) {
				pos = transform.position;
			}
			else {
				pos = anchorLightProbes.position;
			}
			Color col;
			// Example: a rate of 0.25 gives Color.Lerp(white, probe color, 0.25), three quarters
			// white; the probe is sampled at anchorLightProbes when set, and the tint goes only to
			// particle system renderers.
			if (lightProbesRate <= 0.0f) {
				col = Color.white;
			}
			else if (lightProbesRate >= 1.0f) {
				col = GetLightProbesColor(pos, GetComponent<Renderer>());
			}
			else {
				col = Color.Lerp(Color.white, GetLightProbesColor(pos, GetComponent<Renderer>()), lightProbesRate);
			}
			if (particleSystemInfo == null) {
				return;
			}
			for(int i=0; i<particleSystemInfo.Length; i++) {
				particleSystemInfo[i].particleSystem.gameObject.GetComponent<Renderer>().material.SetColor(ShaderPropertyID.Get(ShaderPropertyID.ID._ProbesColor), col);
			}
		}
		private Color GetLightProbesColor(Vector3 pos, Renderer r) {
			// Falls back to white when no probes exist, the same as a rate of 0.
			if (LightmapSettings.lightProbes == null || LightmapSettings.lightProbes.count <= 0) {
				return Color.white;
			}
			UnityEngine.Rendering.SphericalHarmonicsL2 sh;
			LightProbes.GetInterpolatedProbe(pos, r, out sh);
			// 最終的な色は、それぞれの軸のプラスマイナス方向のコントラスト比をLinearに求めてTintに反映するのと、Ambientな成分のみを乗算します。
			// 色取得元の元計算式は ShadeSHPerPixel(half3 normal, half3 ambient, float3 worldPos) より。
			// (x): (max(dot(half4(normal, 1.0), unity_SHAr), 0.0) - max(dot(half4(normal, 1.0), unity_SHCr), 0.0)) + unity_SHCr * 3;
			// (y): (max(dot(half4(normal, 1.0), unity_SHAg), 0.0) - max(dot(half4(normal, 1.0), unity_SHCg), 0.0)) + unity_SHCg * 3;
			// (z): (max(dot(half4(normal, 1.0), unity_SHAb), 0.0) - max(dot(half4(normal, 1.0), unity_SHCb), 0.0)) + unity_SHCb * 3;
			// それぞれ、normalに(1,0,0),いわゆるx方向のベクトルを代入して簡略化数式は以降のとおり。
			//─x計算
			//max(dot(half4(normal, 1.0), unity_SHAr), 0.0)	ここはPlus方向を加算している。
			//max(dot(half4(normal, 1.0), unity_SHCr), 0.0)	ここはMinus方向を減算している。
			//unity_SHCr * 3		ここはAmbience色バイアスにかける形で元計算に含まれている。
			//─y計算
			//max(dot(half4(normal, 1.0), unity_SHAg), 0.0)	ここはPlus方向を加算している。
			//max(dot(half4(normal, 1.0), unity_SHCg), 0.0)	ここはMinus方向を減算している。
			//unity_SHCg * 3		ここはAmbience色バイアスにかける形で元計算に含まれている。
			//─z計算
			//max(dot(half4(normal, 1.0), unity_SHAb), 0.0)	ここはPlus方向を加算している。
			//max(dot(half4(normal, 1.0), unity_SHCb), 0.0)	ここはMinus方向を減算している。
			//unity_SHCb * 3		ここはAmbience色バイアスにかける形で元計算に含まれている。
			float x1 = sh[0, 2];
			float x2 = sh[0, 0] - sh[0, 6];
			float y1 = sh[1, 2];
			float y2 = sh[1, 0] - sh[1, 6];
			float z1  = sh[2, 2];
			float z2  = sh[2, 0] - sh[2, 6];
			float ah = sh[0, 6] * 3.0f;
			float ag = sh[1, 6] * 3.0f;
			float ab = sh[2, 6] * 3.0f;
			// Per channel c this is sh[c,0] - sh[c,6] - sh[c,2] + 3*sh[c,6], that is sh[c,0] -
			// sh[c,2] + 2*sh[c,6]; alpha is 1 and nothing is clamped, so channels can leave the
			// 0..1 range.
			Color c = new Color(x2 - x1 + ah, y2 - y1 + ag, z2 - z1 + ab, 1.0f);
			return c;
		}
		/// <summary>
		/// パーティクルの再スタート
		/// </summary>
		public void ReplayParticle() {
			if (particleSystemInfo != null) {
				for(int i=0; i<particleSystemInfo.Length; i++) {
					// Simulate(0) resets each system before Play starts it again.
					particleSystemInfo[i].particleSystem.Simulate(0.0f);
					particleSystemInfo[i].particleSystem.Play();
				}
			}
		}
		/// <summary>
		/// パーティクルのエミッション数を設定する
		/// </summary>
		public void SetEmissionRate(float rate) {
			// Only stores the request; UpdateEmissionRate applies it on a later Run, which happens
			// only while playing and not counting down to a stop.
			emissionRate[0] = rate;
		}
		/// <summary>
		/// パーティクルのエミッション数を更新する
		/// </summary>
		private void UpdateEmissionRate() {
			if (particleSystemInfo == null || particleSystemInfo.Length <= 0) {
				return;
			}
			if (!areaTemperature) {
				temperatureRate[0] = 1.0f;
			}
			else {
				RenderAreaParameter rap = RenderGlobalParameter.GetRenderAreaParameter();
				if (rap == null) {
					// Without an area parameter, temperature-driven emission drops to 0.
					temperatureRate[0] = 0.0f;
				}
				else if (areaTemperatureOn == areaTemperatureOff) {
					// Equal On and Off thresholds act as a step: at or above the threshold the
					// rate is 1, below it 0.
					if (rap.Temperature + areaTemperatureBase >= areaTemperatureOn) {
						temperatureRate[0] = 1.0f;
					}
					else {
						temperatureRate[0] = 0.0f;
					}
				}
				else {
					// Example: Off 0, On 10, area temperature 3 plus base 2 gives (5 - 0) / (10 -
					// 0) = 0.5; results are clamped to 0..1, and with On below Off the ramp runs
					// the other way.
					temperatureRate[0] = (rap.Temperature + areaTemperatureBase - areaTemperatureOff) / (areaTemperatureOn - areaTemperatureOff);
					if (temperatureRate[0] < 0.0f) {
						temperatureRate[0] = 0.0f;
					}
					else if (temperatureRate[0] > 1.0f) {
						temperatureRate[0] = 1.0f;
					}
				}
			}
			// Skips the write when neither multiplier changed since the last one.
			if (emissionRate[0] == emissionRate[1] && temperatureRate[0] == temperatureRate[1]) {
				return;
			}
			for(int i=0; i<particleSystemInfo.Length; i++) {
				// Example: a base rate of 20, a requested rate of 0.5 and a temperature rate of
				// 0.5 give 5.
				particleSystemInfo[i].particleSystem.emissionRate = particleSystemInfo[i].emissionRate * emissionRate[0] * temperatureRate[0];
			}
			emissionRate[1] = emissionRate[0];
			temperatureRate[1] = temperatureRate[0];
		}
		/// <summary>
		/// パーティクルサイズを更新する
		/// </summary>
		private void UpdateParticleScale() {
			if (!particleScaleFlag) {
				return;
			}
			if (particleSystemInfo == null || particleSystemInfo.Length <= 0) {
				return;
			}
			// Uses the largest lossyScale component; lossyScale (1, 2, 0.5) gives 2, doubling
			// start size and start speed from their Awake bases.
			particleScale[0] = Mathf.Max(transform.lossyScale.x, Mathf.Max(transform.lossyScale.y, transform.lossyScale.z));
			if (particleScale[0] == particleScale[1]) {
				return;
			}
			for(int i=0; i<particleSystemInfo.Length; i++) {
				particleSystemInfo[i].particleSystem.startSize  = particleSystemInfo[i].startSize * particleScale[0];
				particleSystemInfo[i].particleSystem.startSpeed = particleSystemInfo[i].startSpeed * particleScale[0];
			}
			particleScale[1] = particleScale[0];
		}
		/// <summary>
		/// 再生
		/// </summary>
		public bool Replay() {
			// Refuses while playing, during a stop countdown or with a replay already pending;
			// otherwise the restart happens on the next Run.
			if (IsPlaying) {
				return false;
			}
			replay = true;
			return true;
		}
		/// <summary>
		/// フェードアウト
		/// </summary>
		public void FadeOut() {
			SetLoopFlag(false);
		}
		/// <summary>
		/// STOP
		/// </summary>
		private void StopInner() {
			if (!reuseFlag) {
				// Destroy takes effect later in the frame, so the rest of the caller's code still
				// runs on this object.
				Destroy(gameObject);
			}
			else {
				SetAllRendererFlag(false);
				SetAllEffectLightFlag(false);
				if (particleSystemInfo != null) {
					for(int i=0; i<particleSystemInfo.Length; i++) {
						particleSystemInfo[i].particleSystem.Stop();
					}
				}
				for(int i=0; i<trailRenderers.Length; i++) {
					trailRenderers[i].Stop();
				}
				for(int i=0; i<effectModelControls.Length; i++) {
					effectModelControls[i].Stop();
				}
			}
		}
		/// <summary>
		/// STOP
		/// </summary>
		public void Stop() {
			// The countdown keeps IsPlaying true and the unit counted for three more Run calls
			// after its children are stopped or the object is destroyed.
			stopOrder = 3;
			StopInner();
		}
		/// <summary>
		/// Draw Layer による数の取得
		/// </summary>
		public static int GetDrawLayerNumber(DrawLayer layer) {
			if (drawLayerNumber != null) {
				// Counts units on this layer that have passed Awake and have not yet finished
				// stopping or been destroyed.
				return drawLayerNumber[(int)layer].Count;
			}
			return 0;
		}
		/// <summary>
		/// photon.grab3d による数の取得
		/// </summary>
		public static int GetGrab3dNumber() {
			if (grab3dNumber != null) {
				return grab3dNumber.Count;
			}
			return 0;
		}
	}
}
