/*
 * Owns the render textures that the rest of the renderer draws into, and exposes them, the screen
 * and buffer sizes and several render flags through static properties that fall back to null, -1,
 * false or a default when no instance exists. Each frame Update calls CreateRenderTexture, which
 * rebuilds every buffer only when the target size differs from the stored screenWidth and
 * screenHeight. RebuildMainBuffer forces a rebuild by storing -1 there, along with a size
 * override, HDR and capture flags. Each kind has two slots; a rebuild switches renderTextureIndex
 * to the other slot, releases it and refills it. Scene loads choose the default light probes that
 * ResetLightProbes restores.
 */
using UnityEngine;
using System.IO;
using System;

namespace Elvezo
{
	/// <summary>描画を管理するクラス</summary>
	public class RenderSystem : RenderSingletonMonoBehaviour<RenderSystem>
	{
		/// <summary>レンダリング品質</summary>
		public enum QualityKind
		{
			Low,
			High,
		}

		// 作成するレンダーテクスチャ
		enum RenderTextureKind
		{
			FrameBuffer,	// キャプチャー用
			Main,				// 最初に描く3D用バッファ
			Shadow,				// 影用
			ShadowTmp,			// 影オフスクリーン用
			ShadowDummy,		// ダミー
			Reflection,			// 反射バッファ
			Transparent,		// スモーク専用バッファ
			Dummy,
			Stereogram,         // ステレオグラム用バッファ
		}

		// クオリティ設定取得
		public static RenderSystem.QualityKind Quality
		{
			// When no instance exists, Low is reported.
			get { return Instance != null ? Instance.quality : QualityKind.Low; }
		}
		
		/// <summary>
		/// Set by UpdateQuality from the active quality level name, and read through Quality when
		/// sizing the shadow and transparent buffers.
		/// </summary>
		QualityKind quality;					// 描画クオリティ
		
		/// <summary>
		/// Either 0 or 1, and selects which of the two slots per kind every getter returns.
		/// CreateRenderTexture flips it before refilling, so the previous set stays allocated in
		/// the other slot until the next rebuild.
		/// </summary>
		int renderTextureIndex;					// 現在使っているレンダーテクスチャ
		/// <summary>
		/// Indexed first by RenderTextureKind, then by slot 0 or 1. It stays null until the first
		/// CreateRenderTexture, which is why each getter checks it.
		/// </summary>
		RenderTexture[][] renderTexture = null;	// レンダーテクスチャ

		// フレーム描画バッファ
		public static RenderTexture FrameBuffer
		{
			get
			{
				if (Instance == null) return null;
				if (Instance.renderTexture == null) return null;
				// Returns null unless capture mode was requested through RebuildMainBuffer.
				if (!Instance.captureMode) return null;
				return Instance.renderTexture[(int)RenderTextureKind.FrameBuffer][Instance.renderTextureIndex];
			}
		}

		// メインレンダーバッファ
		public static RenderTexture MainBuffer
		{
			get
			{ 
				if (Instance == null) return null;
				if (Instance.renderTexture == null) return null;
				return Instance.renderTexture[(int)RenderTextureKind.Main][Instance.renderTextureIndex];
			}
		}
		
		// 影レンダーバッファ
		public static RenderTexture ShadowBuffer
		{
			get
			{
				if (Instance == null) return null;
				if (Instance.renderTexture == null) return null;
				return Instance.renderTexture[(int)RenderTextureKind.Shadow][Instance.renderTextureIndex];
			}
		}
		// 影レンダーテンポラリバッファ
		public static RenderTexture ShadowTmpBuffer
		{
			get
			{
				if (Instance == null) return null;
				if (Instance.renderTexture == null) return null;
				return Instance.renderTexture[(int)RenderTextureKind.ShadowTmp][Instance.renderTextureIndex];
			}
		}
		public static RenderTexture ShadowDummyBuffer
		{
			get
			{
				if (Instance == null) return null;
				if (Instance.renderTexture == null) return null;
				return Instance.renderTexture[(int)RenderTextureKind.ShadowDummy][Instance.renderTextureIndex];
			}
		}
		
		// フル反射バッファ
		public static RenderTexture ReflectionBuffer
		{
			get
			{
                if (Instance == null) return null;
                if (Instance.renderTexture == null) return null;
                return Instance.renderTexture[(int)RenderTextureKind.Reflection][Instance.renderTextureIndex];
			}
		}

		// 半透明描画用バッファ
		public static RenderTexture TransparentBuffer
		{
			get
			{
				if (Instance == null) return null;
				if (Instance.renderTexture == null) return null;
				return Instance.renderTexture[(int)RenderTextureKind.Transparent][Instance.renderTextureIndex];
			}
		}

		// ダミーレンダーテクスチャ
		public static RenderTexture DummyBuffer
		{
			get
			{
				if (Instance == null) return null;
				if (Instance.renderTexture == null) return null;
				return Instance.renderTexture[(int)RenderTextureKind.Dummy][Instance.renderTextureIndex];
			}
		}

		// ステレオグラムバッファ
		public static RenderTexture StereogramBuffer
		{
			get
			{
                if (Instance == null) return null;
                if (Instance.renderTexture == null) return null;
                return Instance.renderTexture[(int)RenderTextureKind.Stereogram][Instance.renderTextureIndex];
			}
		}
		/// <summary>スクリーン幅取得</summary>
		public static int ScreenWidth
		{
			// -1 means no instance. Before the first rebuild the instance also holds -1, set in
			// Awake.
			get { return Instance != null ? Instance.screenWidth : -1; }
		}
		/// <summary>スクリーン高さ取得</summary>
		public static int ScreenHeight
		{
			get { return Instance != null ? Instance.screenHeight : -1; }
		}
		/// <summary>スクリーンのフルスクリーンステータスを取得</summary>
		public static bool ScreenFullScreen
		{
			get
			{
				return Instance != null ? Instance.fullScreen : false;
			}
		}
		/// <summary>メインバッファ幅取得</summary>
		public static int MainBufferWidth
		{
			get { return Instance != null ? Instance.mainBufferWidth : -1; }
		}
		/// <summary>メインバッファ高さ取得</summary>
		public static int MainBufferHeight
		{
			get { return Instance != null ? Instance.mainBufferHeight : -1; }
		}

		int screenWidth;					// スクリーン幅
		int screenHeight;					// スクリーン高さ
		int mainBufferWidth;        // メインバッファ幅
		/// <summary>
		/// Letterboxed 16:9 size from CalcMainBufferSize, truncated to int.
		/// </summary>
		int mainBufferHeight;       // メインバッファのあき出力に成形した縦サイズ
		bool fullScreen;            // スクリーン表示ステータス

        bool hdrFlag;               // ライティングHDRモード
		bool captureMode;           // キャプチャー用

        // Setting

        int screenWidthSetting = -1;    // スクリーン幅
        int screenHeightSetting = -1;   // スクリーン高さ

		[SerializeField]
		bool update3dRender = true;
		[SerializeField]
		float characterMaskRate = 1f;

		/// <summary>
		/// 3D描画を更新するかどうか
		/// </summary>
		public static bool Update3dRenderFlag
		{
			get
			{
				// A game pause turns 3D updates off regardless of capture mode or the stored flag.
				// Otherwise capture mode forces updates on, and with no instance updates stay on.
				if (GameManager.IsPauseGame)
					return false;
				if (Instance != null)
                {
                    if (Instance.captureMode)
                    {
                        return true;
                    }
                    return Instance.update3dRender;
                }
				return true;
			}
			set
			{
				if (Instance != null)
					Instance.update3dRender = value;
			}
		}

		/// <summary>
		/// character mask texture / characterのマスクレート
		/// </summary>
		public static float CharacterMaskRate
		{
			get
			{
				if (Instance != null)
					return Instance.characterMaskRate;
				return 1f;
			}
			set
			{
				if (Instance != null)
					Instance.characterMaskRate = value;
			}
		}

        bool powerTick = false; // ポリゴンバックアップ用
        
        // lightprobe
        LightProbes defaultLightProbes = null;	// 元からあったライトプローブのバックアップ
        ExternalLightProbes extLightProbes = null;// 外から指定されたライトプローブ
    
        public LightProbes[] subLightProbes = null;		// 出現位置を元にした補間ライトプローブセット
        
		/// <summary>
		/// ポリゴンバックアップスイッチ取得＆設定
		/// </summary>
		public static bool PowerTick
		{
			get
			{
				return Instance != null ? Instance.powerTick : false;
			}
			set
			{
				if (Instance != null)
					Instance.powerTick = value;
			}
		}

		// クオリティ設定更新
		void UpdateQuality()
		{
			string qualityName = QualitySettings.names[QualitySettings.GetQualityLevel()];
			// Only these two named quality levels map to Low; any other level name, including a
			// custom one, gives High.
			if (qualityName == "PSP2" || qualityName == "PS3")
			{
				quality = QualityKind.Low;
			}
			else
			{
				quality = QualityKind.High;
			}
		}
		
		// メインバッファのレターボックス出力になる用に成形する
		void CalcMainBufferSize(
			out float width, out float height,
			int screen_width, int screen_height)
		{
			// IsNeedLetterBox returns true, so the letterbox branch is the one taken.
			if (RenderSystem.IsNeedLetterBox())
			{
				// A screen wider than 16:9 keeps the full height and narrows the width; otherwise
				// the full width is kept and the height shrinks. Example: 2560x1080 gives
				// 1920x1080, and 1024x768 gives 1024x576.
				if ((float)screen_width/(float)screen_height > (16.0f/9.0f))
				{
					width = 16.0f * (float)screen_height / 9.0f;
					height = (float)screen_height;
				}
				else
				{
					width = (float)screen_width;
					height = 9.0f * (float)screen_width / 16.0f;
				}
				
				// Snaps to the screen size when the difference is at most one pixel. For example,
				// 1366x768 is just wider than 16:9, so the width comes out as 1365.33 and snaps
				// back to 1366.
				if (Mathf.Abs(width - (float)screen_width) <= 1.0f)
				{
					width = screen_width;
				}
				if (Mathf.Abs(height - (float)screen_height) <= 1.0f)
				{
					height = screen_height;
				}
			}
			else
			{
				width = screen_width;
				height = screen_height;
			}
		}

		// 画面サイズが変更された時にレンダーテクスチャを再生成
		void CreateRenderTexture()
		{
			// スクリーンステータス取得
			fullScreen = Screen.fullScreen;

			// 描画スクリーンサイズ取得
            int width = Screen.width;
            // A positive override from RebuildMainBuffer replaces the window size, so the
            // override, not the window, then decides whether a rebuild happens.
            if (screenWidthSetting > 0 )
            {
                width = screenWidthSetting;
            }
            int height = Screen.height;
            if (screenHeightSetting > 0)
            {
                height = screenHeightSetting;
            }

			// サイズに変化がなければ何もしない
			if (screenWidth == width && screenHeight == height)
				return;
			
			// 初めて作られる時はレンダーテクスチャクラスを生成
			if (renderTexture == null)
			{
				// The outer array gets one entry per RenderTextureKind name and each entry holds
				// two slots, so a kind added to the enum gets its slots here.
				renderTexture =
					new RenderTexture[System.Enum.GetNames(typeof(RenderTextureKind)).Length][];
				if (renderTexture == null)
					return;
				for (int i = 0; i < renderTexture.Length; ++i)
					renderTexture[i] = new RenderTexture[2];
			}

			// 次に作るレンダーテクスチャインデックスを設定
			renderTextureIndex = (renderTextureIndex+1)&1;
			
			// 前に作ったレンダーテクスチャを破棄する
			for (int i = 0; i < renderTexture.Length; ++i)
			{
				// Only the slot about to be refilled is released; the other slot keeps the
				// textures that callers may have fetched from the previous set.
				if (renderTexture[i][renderTextureIndex] != null &&
					renderTexture[i][renderTextureIndex].IsCreated())
				{
					renderTexture[i][renderTextureIndex].Release();
					renderTexture[i][renderTextureIndex] = null;
				}
			}

			// メインバッファのサイズを計算する
			float main_width;
			float main_height;
			CalcMainBufferSize(out main_width, out main_height, width, height);
			// Sizes are truncated to int here and again in each constructor below.
			mainBufferWidth = (int)main_width;
			mainBufferHeight = (int)main_height;

			// レンダーテクスチャを作る
			renderTexture[(int)RenderTextureKind.FrameBuffer][renderTextureIndex] = null;
			// HDR chooses a float colour format for the main buffer; both variants carry a 24-bit
			// depth buffer.
			if (hdrFlag)
			{
				renderTexture[(int)RenderTextureKind.Main][renderTextureIndex] =
					new RenderTexture((int)main_width, (int)main_height, 24/*depthbuffer*/, RenderTextureFormat.ARGBFloat);
			}
			else
			{
				renderTexture[(int)RenderTextureKind.Main][renderTextureIndex] =
					new RenderTexture((int)main_width, (int)main_height, 24/*depthbuffer*/, RenderTextureFormat.ARGB32);
			}
			renderTexture[(int)RenderTextureKind.Main][renderTextureIndex].Create();

			// 影用テクスチャを作る
			RenderTextureFormat shadowTextureFormat = RenderTextureFormat.ARGB32;
			// The shadow format prefers ARGBHalf, then ARGBFloat, and uses ARGB32 when neither is
			// supported.
			if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf))
			{
				shadowTextureFormat = RenderTextureFormat.ARGBHalf;
			}
			else if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBFloat))
			{
				shadowTextureFormat = RenderTextureFormat.ARGBFloat;
			}
			// Shadow maps are square and scale with the main buffer width from 512 at 1920. A
			// 1920-wide buffer gives 512, or 1024 at High quality; a 1280-wide buffer gives about
			// 341, or 682.
			float shadow_rt_size = ((float)512 * (main_width / 1920.0f));
			if (Quality == QualityKind.High)
			{
				shadow_rt_size *= 2;
			}
			renderTexture[(int)RenderTextureKind.Shadow][renderTextureIndex] =
				new RenderTexture((int)shadow_rt_size, (int)shadow_rt_size, 0, shadowTextureFormat);
			renderTexture[(int)RenderTextureKind.Shadow][renderTextureIndex].Create();
			renderTexture[(int)RenderTextureKind.ShadowTmp][renderTextureIndex] =
				new RenderTexture((int)shadow_rt_size, (int)shadow_rt_size, 0, shadowTextureFormat);
			renderTexture[(int)RenderTextureKind.ShadowTmp][renderTextureIndex].Create();
			renderTexture[(int)RenderTextureKind.ShadowDummy][renderTextureIndex] =
				new RenderTexture(4, 4, 0, shadowTextureFormat);
			renderTexture[(int)RenderTextureKind.ShadowDummy][renderTextureIndex].Create();

			// リフレクション
			float half_size = 0.5f;
			// Reflection is half the main buffer in each axis, for example 960x540 for 1920x1080.
			renderTexture[(int)RenderTextureKind.Reflection][renderTextureIndex] =
				new RenderTexture((int)((float)main_width*half_size), (int)((float)main_height*half_size), 24/*depthbuffer*/, RenderTextureFormat.ARGB32);
			renderTexture[(int)RenderTextureKind.Reflection][renderTextureIndex].Create();

			// 半透明描画用レンダーテクスチャを作る
			float transparent_rt_size = 0.5f;
			// The transparent buffer is half the main buffer size at Low and full size at High,
			// with a 16-bit depth buffer.
			if (Quality == QualityKind.High)
			{
				transparent_rt_size *= 2;
			}
			renderTexture[(int)RenderTextureKind.Transparent][renderTextureIndex] =
				new RenderTexture((int)((float)main_width*transparent_rt_size), (int)((float)main_height*transparent_rt_size), 16/*depthbuffer*/, RenderTextureFormat.ARGB32);
			renderTexture[(int)RenderTextureKind.Transparent][renderTextureIndex].Create();

			// ダミーレンダーテクスチャを作る
			renderTexture[(int)RenderTextureKind.Dummy][renderTextureIndex] =
				new RenderTexture(4, 4, 0, RenderTextureFormat.ARGB32);
			renderTexture[(int)RenderTextureKind.Dummy][renderTextureIndex].Create();

			// ステレオグラムレンダーテクスチャを作る
			if (RenderCameraStereogram.IsSupport)
			{
				// Uses the screen size, not the letterboxed main size, and is created only when
				// stereograms are supported. Otherwise the slot stays empty after the release
				// above.
				renderTexture[(int)RenderTextureKind.Stereogram][renderTextureIndex] =
					new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32);
				renderTexture[(int)RenderTextureKind.Stereogram][renderTextureIndex].Create();
			}

			// The stored size is updated only after creation succeeds, so a return here keeps the
			// old size and the next Update tries again.
			if (renderTexture[(int)RenderTextureKind.Main][renderTextureIndex] == null)
			{
				return;
			}

			// 解像度を保存する
			screenWidth = width;
			screenHeight = height;
		}
		
		protected override void Awake()
		{
			base.Awake();
			
			// 画面サイズ初期化
			screenWidth = -1;
			// -1 marks that no buffers exist yet, so the first CreateRenderTexture always sees a
			// size change.
			screenHeight = -1;
			mainBufferWidth = -1;
			mainBufferHeight = -1;
			
			// ステータス初期化
			fullScreen = Screen.fullScreen;

			// クオリティを更新
			UpdateQuality();
		}

		/// <summary>
		/// Builds the first buffer set; quality was already set in Awake and is read again after
		/// creation.
		/// </summary>
		void Start()
		{
			// レンダーテクスチャを作る
			CreateRenderTexture();

			// クオリティを更新
			UpdateQuality();
		}
		
		void Update()
		{
				// Pushes the serialized mask rate to the shared render parameters every frame,
				// before any rebuild.
				RenderGlobalParameter.CharacterMaskRate = characterMaskRate;

			// レンダーテクスチャを作る
			CreateRenderTexture();
		}
		
		void OnDestroy()
		{
		}

		// シーンを読み込んだタイミングで呼ばれる
		void OnLevelWasLoaded(int level)
		{
			// ライトプローブを上書き
			extLightProbes = GameObject.FindObjectOfType(typeof(ExternalLightProbes)) as ExternalLightProbes;
			// An ExternalLightProbes component in the loaded scene supplies the default probes,
			// which are applied at once before the component is destroyed. Without one, the
			// scene's current probes become the default.
			if (extLightProbes != null)
			{
				defaultLightProbes = extLightProbes.lightProbes;
				ResetLightProbes();
				Destroy(extLightProbes);
				extLightProbes = null;
			}
			else
			{
				defaultLightProbes = LightmapSettings.lightProbes;
			}
		}

		// メインバッファを作り直す
		public static void RebuildMainBuffer(int width, int height, bool hdr,bool capture=false)
        {
			if (Instance == null) return;

            // Only stores settings. The rebuild happens in the next CreateRenderTexture call from
            // Update, because the -1 sizes never match a real size; passing 0 or less for a size
            // keeps the screen size.
            Instance.screenWidthSetting = width;
            Instance.screenHeightSetting = height;
			// メインバッファを作り直すために、現在の解像度を無効な値で上書きしている
			Instance.screenWidth = -1;
			Instance.screenHeight = -1;
			Instance.hdrFlag = hdr;
			Instance.captureMode = capture;
		}

		/// <summary>
		/// レターボックスを表示すべきフラグを取得
		/// </summary>
		/// <returns><c>true</c> レターボックス描画 <c>false</c> レターボックス未描画.</returns>

		public static bool IsNeedLetterBox()
		{
			return true;
		}

		// シーンを変更可能かどうか
		public static bool IsChangedScene()
		{
			if (Instance == null) return false;
			// Returns false while any RenderMapTexture under this object is not ready; with none
			// present it returns true.
			foreach (RenderMapTexture render_map in
					Instance.gameObject.GetComponentsInChildren<RenderMapTexture>())
			{
				if (!render_map.IsReady)
					return false;
			}
			return true;
		}

		public static void SetSubLightProbes(int index)
		{
			if (Instance == null) return;
			if (Instance.subLightProbes == null) return;
			// A null array or an index outside subLightProbes leaves the current probes unchanged.
			if (index < 0 || index >= Instance.subLightProbes.Length) return;
			LightmapSettings.lightProbes = Instance.subLightProbes[index];
		}

		public static void ResetLightProbes()
		{
			if (Instance == null) return;
			// Restores the probes chosen in OnLevelWasLoaded; before any scene load that value is
			// still null.
			LightmapSettings.lightProbes = Instance.defaultLightProbes;
		}
	}
}
