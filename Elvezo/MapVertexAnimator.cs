/*
 * Drives a one-row animation texture for the MapVertexAnimatorSub components it adds to objects.
 * Each of the 16 or 64 columns keeps its own curve time and speed. Awake validates the curve,
 * precomputes a table of curve samples, gathers the objects to animate, gives each the U
 * coordinate of a column, and registers tagged EffectUnits per column. LateUpdate advances every
 * column, looks up its sample, replays effects when effectEventTime is crossed, and uploads the
 * row. The static speedRate and random generator are shared by all animators.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Elvezo
{
	// 動的頂点アニメーションCOMPONENT
	public class MapVertexAnimator : PauseMonoBehaviour
	{
		// テクスチャアルファの書き込み
		public enum AlphaWrite : int
		{
			None = 0,	// 書き込みを行わない
			AxisY,		// Y軸
			AxisX		// X軸
		}

		// 各種設定
		public int			componentLevel = 0;					// Animatorを追加する階層(0だとコンポーネントAnimatorと同じ階層)
		public Vector3		animationVector = Vector3.right;	// アニメーションベクトル
		public AnimationCurve curve;							// アニメーション用
		public bool			curveRandomStart = false;			// 開始時の時間をランダムにする
		public bool			curveRandomRate = false;			// アニメーションベクトルの大きさをランダムにする
		public float		curveRandomRateMin = 0.5f;			// アニメーションベクトルの最小大きさ
		public float		curveRandomRateMax = 1.0f;			// アニメーションベクトルの最大大きさ		
		public bool			curveRandomSpeed = false;			// 速度をランダムにする
		public float		curveRandomSpeedMin = 0.5f;			// アニメーションベクトルの最小速度
		public float		curveRandomSpeedMax = 1.0f;			// アニメーションベクトルの最大速度
		/// <summary>
		/// A negative value turns off both effect registration and replay.
		/// </summary>
		public float		effectEventTime = -1;				// エフェクトを再生するのに参照する時間()

		public AlphaWrite	alphaWrite = AlphaWrite.None;		// アルファ
		public AnimationCurve alphaCurve;						// アルファ計算用(未実装)

		public bool			effectSeSnowDrop = false;			// SE再生OPTION(暫定)

		// アニメーションテクスチャ情報
		[HideInInspector]
		public Texture2D	animationTextureScene;

		private Texture2D	animationTexture;					// アニメーションテクスチャ
		private Color[]		textureColor;						// フレームごとの頂点座標情報
		private Color[]		textureCurveColor;					// フレームごとの速度による再生位置
		/// <summary>
		/// Per-column curve time and speed multiplier, seeded in Awake from the random start and
		/// speed options.
		/// </summary>
		private float[]		textureTime;						// 配置したオブジェクトごとのアニメーション時間
		private float[]		textureSpeed;						// 配置したオブジェクトごとのアニメーション速度
		private List<EffectUnit>[] textureEffect;				// エフェクトキャッシュ
		private CurveInfo	curveInfo = new CurveInfo();		// アニメーションカーブ情報
		/// <summary>
		/// Speed bounds the sample table was built with; every lookup compares them so that a
		/// change to speedRate rebuilds the table.
		/// </summary>
		private float textureCurveTimeMin = -1;					// アニメーションテクスチャ
		private float textureCurveTimeMax = -1;					// アニメーションテクスチャ
		private float textureCurveLength = 1.0f;				// アニメーションテクスチャ

		private struct CurveInfo
		{
			public float		startTime;
			public float		endTime;
			public bool			loop;
			public AnimationCurve	curve;
		}
		
		// インスタンス生成時に初期化
		private static System.Random random = new System.Random();

		/// <summary>
		/// Multiplies every column's time step and the sample spacing in all animators.
		/// </summary>
		private static float speedRate = 1.0f;				// 速度調整用(ゲームオーバー時のみ使用)
		public static float SpeedRate
		{
			set { speedRate = value; }
			get { return speedRate; }
		}

		public Texture2D AnimationTexture
		{
			get { return animationTexture; }
		}
		private static int textureWidthHigh = 64;							// テクスチャ幅を64にするか
		private static int textureWidthLow = 16;							// テクスチャ幅を16にするか
		/// <summary>
		/// Set once from the render quality on first use and then kept for every animator, even if
		/// the quality changes later.
		/// </summary>
		private static int textureWidth = -1;
		private void UpdateTextureWidth()
		{
			if(textureWidth < 0)
			{
				if(RenderSystem.Quality == RenderSystem.QualityKind.High)
				{
					textureWidth = textureWidthHigh;
				}
				else
				{
					textureWidth = textureWidthLow;
				}
			}
		}

		// カーブ情報更新
		private bool GetCurveInfo(ref CurveInfo info, AnimationCurve curve)
		{
			// The curve is stored even when null or keyless, so callers can test info.curve; a
			// false return leaves the times and loop untouched.
			info.curve = curve;

			if(curve == null)
			{
				return false;
			}
			if(curve.keys == null)
			{
				return false;
			}
			if(curve.keys.Length <= 0)
			{
				return false;
			}

			// 開始/終了時間取得
			info.startTime = 1.0f;
			// Because start begins above end, the first key sets both bounds and later keys widen
			// them; keys at 0.5, 2 and 0 give start 0 and end 2.
			info.endTime = -1.0f;
			for(int i = 0; i < info.curve.keys.Length; ++i)
			{
				if(info.startTime > info.endTime)
				{
					info.startTime = info.curve.keys[i].time;
					info.endTime = info.curve.keys[i].time;
				}

				if(info.startTime > info.curve.keys[i].time)
				{
					info.startTime = info.curve.keys[i].time;
				}
				
				if(info.endTime < info.curve.keys[i].time)
				{
					info.endTime = info.curve.keys[i].time;
				}
			}
			
			// ループするかどうか
			switch(info.curve.postWrapMode)
			{
				case WrapMode.Once:			// 挙動わからず
				case WrapMode.Default:
				case WrapMode.ClampForever:
				{
					info.loop = false;
					break;
				}
				
				case WrapMode.Loop:
				{
					info.loop = true;
					break;
				}
					
				case WrapMode.PingPong:
				{
					// 往復式(反省式未対応)
					info.loop = true;
					// PingPong is treated as a loop over twice the key span, so keys from 1 to 3
					// give endTime 5; Evaluate mirrors the back half through the curve's own wrap
					// mode.
					info.endTime += (info.endTime - info.startTime);
					break;
				}
			}
			return true;
		}

		// テクスチャカーブ情報更新
		private void UpdateTextureCurveColor()
		{
			// The bounds are speedRate, times the random speed range when that option is on; if
			// they match the cached bounds and the table exists, nothing is rebuilt.
			float textureCurveTimeMin = MapVertexAnimator.speedRate;
			float textureCurveTimeMax = MapVertexAnimator.speedRate;
			if(curveRandomSpeed)
			{
				textureCurveTimeMin *= this.curveRandomSpeedMin;
				textureCurveTimeMax *= this.curveRandomSpeedMax;
			}
			if(this.textureCurveTimeMin == textureCurveTimeMin
				&& this.textureCurveTimeMax == textureCurveTimeMax
				&& this.textureCurveColor != null)
			{
				return;
			}
			this.textureCurveTimeMin = textureCurveTimeMin;
			this.textureCurveTimeMax = textureCurveTimeMax;
			// Spacing follows the low bound: speedRate 1 without random speed gives 1/120, and a
			// random minimum of 0.5 gives 1/240, which doubles the table.
			this.textureCurveLength = 1.0f / 120.0f * this.textureCurveTimeMin;		// 再生速度によって刻みを調整
			// Samples run from 0 to endTime inclusive: endTime 2 at spacing 1/120 gives 240 + 1 =
			// 241 entries.
			int length = (int)(this.curveInfo.endTime / this.textureCurveLength) + 1;
			this.textureCurveColor = new Color[length];
			for(int i = 0; i < length; ++i)
			{
				float value = this.curveInfo.curve.Evaluate(i * this.textureCurveLength);
				// Maps a curve output of -1..1 to 0..254/255, so 0 becomes about 0.498; outputs
				// beyond ±1 fall outside 0..1.
				value = (127.0f + (value * 127.0f)) / 255.0f;
				this.textureCurveColor[i] = new Color(value, value, value, value);
			}
		}

		// gameObjectオブジェクト化
		void GetGameObjectList(ref List<GameObject> list, int target_level)
		{
			Transform[] child = this.gameObject.GetComponentsInChildren<Transform>();
			
			list.Clear();
			
			Transform self = this.gameObject.transform;
			foreach( Transform trans in child )
			{
				Transform parent = trans;
				// Walks target_level parents up and keeps the object only if that ancestor is this
				// object: level 0 keeps only this object, level 1 its direct children, level 2 its
				// grandchildren.
				for(int i = 0; i < target_level; ++i)
				{
					parent = parent.parent;
					if(parent == null)
					{
						break;
					}
				}
				
				if(self == parent
					&& true == MapVertexAnimatorSub.IsEnableAnimation( trans.gameObject ) 
					&& false == list.Contains( trans.gameObject ))
				{
					list.Add(trans.gameObject);
				}
			}
		}

		// 空のアニメーションテクスチャを作成
		private static Texture2D CreateEmptyAnimationTexture()
		{
			Texture2D texture = null;

			// 高さ1の配列にする
			TextureFormat format = TextureFormat.RGBA32;
			// Uses Alpha8 where supported and RGBA32 otherwise; the width comes from textureWidth,
			// so UpdateTextureWidth must run first.
			if(SystemInfo.SupportsTextureFormat(TextureFormat.Alpha8))
			{
				format = TextureFormat.Alpha8;
			}
			int width = MapVertexAnimator.textureWidth;
			texture = new Texture2D(width, 1, format, false);

			return texture;
		}

		protected override void Awake()
		{
			base.Awake();
			
			if(random == null)
			{
				random = new System.Random();
			}
			// Without a curve that has at least one key, the component removes itself and nothing
			// else is set up.
			if(this.curve != null)
			{
				if(!GetCurveInfo(ref this.curveInfo, this.curve))
				{
					GameObject.Destroy(this);
					return;
				}
			}
			else
			{
				GameObject.Destroy(this);
				return;
			}
			UpdateTextureCurveColor();
			
			// 配置された物体一覧を取得
			List<GameObject> animationObjectList = new List<GameObject>();
			this.GetGameObjectList(ref animationObjectList, this.componentLevel);

			// アニメーションテクスチャ及び配置された物体のアニメーション開始時間を設定
			this.UpdateTextureWidth();
			// A scene texture replaces the generated one; SetPixels later needs it to hold exactly
			// textureWidth pixels, the length of textureColor.
			if(this.animationTextureScene != null)
			{
				this.animationTexture = this.animationTextureScene;
			}
			else
			{
				this.animationTexture = MapVertexAnimator.CreateEmptyAnimationTexture();
			}
			int animationTextureWidth = MapVertexAnimator.textureWidth;
			this.textureColor = new Color[animationTextureWidth];
			this.textureTime = new float[animationTextureWidth];
			this.textureSpeed = new float[animationTextureWidth];
			if(this.effectEventTime >= 0)
			{
				this.textureEffect = new List<EffectUnit>[animationTextureWidth];
			}
			else
			{
				this.textureEffect = null;
			}
			if(animationTexture != null
				&& textureColor != null)
			{
				this.animationTexture.filterMode = FilterMode.Point;
				this.animationTexture.wrapMode = TextureWrapMode.Clamp;
			}
			else
			{
				this.animationTexture = null;
				this.textureColor = null;
			}
			for(int i = 0; i < animationTextureWidth; ++i)
			{
				this.textureTime[i] = this.GetCurveRandomStartTime();
				this.textureSpeed[i] = this.GetCurveRandomSpeed();
				if(this.effectEventTime >= 0)
				{
					this.textureEffect[i] = new List<EffectUnit>();
				}
			}
			
			// 配置された物体にアニメーションの親を追加
			for(int i = 0; i < animationObjectList.Count; ++i)
			{
				MapVertexAnimatorSub animator = animationObjectList[i].AddComponent<MapVertexAnimatorSub>();
				if(animator)
				{
					// Objects share a column when there are more objects than columns: with width
					// 16, objects 0 and 16 both use column 0 and move in step. TextureU is the
					// pixel centre, so column 3 of 16 gives 3.5/16.
					int index = i % animationTextureWidth;
					animator.Animator = this;
					animator.TextureU = ((float)index + 0.5f) / (float)animationTexture.width;
					
					EffectUnit[] effectList = animationObjectList[i].GetComponentsInChildren<EffectUnit>();
					foreach(EffectUnit effect in effectList)
					{
						this.AddEffectUnit(index, effect);
					}
				}
			}
			
			// エフェクトキャッシュ分の削除及び設定
			MapVertexAnimatorEffect[] effects = this.gameObject.GetComponentsInChildren<MapVertexAnimatorEffect>();
			for(int i = 0; i < effects.Length; ++i)
			{
				// エフェクトを拡張子アニメーションテクスチャに登録
				int index = effects[i].effectIndex;
				// Every marker is destroyed; only a non-negative effectIndex registers its
				// EffectUnits, and it is used directly as a column, so it must be below the width.
				GameObject.Destroy(effects[i]);
				
				if(index < 0)
				{
					continue;
				}
				
				EffectUnit[] effectList = effects[i].gameObject.GetComponentsInChildren<EffectUnit>();
				for(int j = 0; j < effectList.Length; ++j)
				{
					this.AddEffectUnit(index, effectList[j]);
				}
			}
		}

		// Use this for initialization
		void Start()
		{
		}

		// 処理終了フレーム検査
		void LateUpdate()
		{
			// Each column's time advances and its pixel is refreshed; the whole row is uploaded
			// once after the loop.
			for(int i = 0; i < textureWidth; ++i)
			{
				bool effect;
				this.UpdateCurveTime(ref this.textureTime[i], this.textureSpeed[i], out effect);
				this.SetAnimationTextureFromTime(i, this.textureTime[i]);
				if(effect && this.textureEffect != null && this.textureEffect[i] != null)
				{
					bool seFlag = false;
					foreach(EffectUnit unit in this.textureEffect[i])
					{
						unit.Replay();
						
						// 暫定:一度だけSEを再生する
						if(!seFlag && this.effectSeSnowDrop && RenderCameraMain.TestPlanesPoint(unit.transform.position))
						{
							seFlag = true;
						}
					}
					// The sound plays at most once per column per event, and only if one of that
					// column's units passed RenderCameraMain.TestPlanesPoint.
					if(seFlag)
					{
						SoundManager.PlaySE(252, AudioPlayerCri.seCategory.seCategoryMain);
					}
				}
			}
			if(this.animationTexture != null)
			{
				// Apply sends the pixel changes to the GPU; SetPixels alone does not.
				this.animationTexture.SetPixels(this.textureColor);
				this.animationTexture.Apply();
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		// アニメーション開始時間取得
		public float GetCurveRandomStartTime()
		{
			// Curve info is filled on demand when still empty; with no curve the start time is 0.
			if(this.curveInfo.curve == null)
			{
				this.GetCurveInfo(ref this.curveInfo, this.curve);
			}
			if(this.curveInfo.curve == null)
			{
				return 0.0f;
			}

			float startTime;
			if(this.curveRandomStart)
			{
				// Uniform in [startTime, endTime); for PingPong this range covers the doubled
				// span.
				startTime = (float)random.NextDouble() * (this.curveInfo.endTime - this.curveInfo.startTime) + this.curveInfo.startTime;
			}
			else
	        {
				startTime = 0.0f;
			}

			return startTime;
		}

		// アニメーションのベクトルの大きさ取得
		public float GetCurveRandomRate()
		{
			if(this.curveInfo.curve == null)
			{
				this.GetCurveInfo(ref this.curveInfo, this.curve);
			}
			if(this.curveInfo.curve == null)
			{
				return 1.0f;
			}
			
			float rate;
			if(this.curveRandomRate)
			{
				// Uniform in [min, max) when random rate is on; otherwise 1, and also 1 when there
				// is no curve.
				rate = (float)random.NextDouble() * (this.curveRandomRateMax - this.curveRandomRateMin) + this.curveRandomRateMin;
			}
			else
			{
				rate = 1.0f;
			}
			
			return rate;
		}

		// アニメーションの速度取得
		public float GetCurveRandomSpeed()
		{
			if(this.curveInfo.curve == null)
			{
				this.GetCurveInfo(ref this.curveInfo, this.curve);
			}
			if(this.curveInfo.curve == null)
			{	
				return 1.0f;
			}
			
			float speed;
			if(this.curveRandomSpeed)
			{
				speed = (float)random.NextDouble() * (this.curveRandomSpeedMax - this.curveRandomSpeedMin) + this.curveRandomSpeedMin;
			}
			else
			{
				speed = 1.0f;
			}
			
			return speed;
		}

		// アニメーション時間更新
		// ループしていない場合のみ挙動未確認
		public void UpdateCurveTime(ref float time, float speed, out bool effect)
		{
			float preTime = time;
			// Time grows by frame time × column speed × speedRate; at 60 fps with both at 1, that
			// is 1/60 per frame.
			time += Time.deltaTime * speed * MapVertexAnimator.speedRate;
			effect = false;
			// An event fires when effectEventTime lies in (previous, new]; this check uses the
			// time before wrapping.
			if(this.effectEventTime >= 0
				&& this.effectEventTime > preTime
				&& this.effectEventTime <= time)
			{
				effect = true;
			}
			if(time > this.curveInfo.endTime)
			{
				if(this.curveInfo.loop)
				{
					// Looping keeps the overshoot, so with start 0 and end 2 a time of 2.05
					// becomes 0.05; curves that do not loop hold at endTime.
					time = this.curveInfo.startTime + (time - this.curveInfo.endTime);
				}
				else
				{
					time = this.curveInfo.endTime;
				}
			}
		}

		// テクスチャに色情報セット
		public void SetAnimationTextureFromTime(int index, float time)
		{
			// The rebuild check lets a changed speedRate take effect on the next lookup; the
			// sample index is time divided by the spacing, truncated.
			this.UpdateTextureCurveColor();
			this.textureColor[index] = this.textureCurveColor[(int)(time / this.textureCurveLength)];
		}

		// エフェクトユニット設定
		private void AddEffectUnit(int index, EffectUnit effect)
		{
			// Ignored when effects are off, the column list is missing, the unit is null or tagged
			// otherwise, or it is already listed.
			if(this.textureEffect == null)
			{
				return;
			}
			if(this.textureEffect[index] == null)
			{
				return;
			}
			if(effect == null)
			{
				return;
			}
			
			if(effect.effectTag != EffectUnit.Tag.MapVertexAnimation)
			{
				return;
			}
			
			if(!this.textureEffect[index].Contains(effect))
			{
				this.textureEffect[index].Add(effect);
			}
		}
	}
}
