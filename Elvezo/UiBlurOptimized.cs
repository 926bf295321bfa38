/*
 * Blurs a camera's rendered frame through two reusable textures at full, half or quarter size,
 * tints the result and merges it into the output. BlurRate and BlurColor drive the strength at run
 * time. CheckResources runs at the start of every OnRenderImage: it creates the shader material,
 * and it recreates the textures whenever their size no longer matches RenderSystem's screen size
 * shifted right by downsample. OnDisable frees the material and both textures. UiCanvasScaler,
 * declared alongside, sets a canvas scale factor each frame so the UI fits the largest 16:9 area
 * of its camera.
 */
using UnityEngine;

namespace Elvezo
{
    [RequireComponent(typeof(Camera))]
    [ExecuteInEditMode]
    /// <summary>
    /// カメラ付属のスクリーンのブラーエフェクト
    /// UI用に最適化
    /// </summary>
    public class UiBlurOptimized : UnityStandardAssets.ImageEffects.PostEffectsBase
    {
        public enum BlurType
        {
            StandardGauss = 0,
            SgxGauss = 1,
        }

        [Range(0, 2)]
        public int downsample = 1;

        [Range(0.0f, 10.0f)]
        public float blurSize = 3.0f;

        [Range(1, 4)]
        public int blurIterations = 2;

        [Range(0.0001f, 0.5f)]
        public float blurBlend = 0.2f;

        public BlurType blurType = BlurType.StandardGauss;

        public Shader blurShader = null;
        private Material blurMaterial = null;

        Color blurColor = new Color(0, 0, 0, 0);		// ブラー色

        /// <summary>
        /// Scales the sample offsets and the tint alpha; at 0 the offsets are zero and the tint is
        /// fully transparent.
        /// </summary>
        float blurRate = 0;	// ブラー具合

        /// <summary>
        /// Two ping-pong targets; index 0 ends up holding the blurred result.
        /// </summary>
        RenderTexture[] renderTextures;				// ブラー用リソース

        public float BlurRate
        {
            get { return this.blurRate; }
            set { this.blurRate = value; }
        }

        public Color BlurColor
        {
            get { return this.blurColor; }
            set { this.blurColor = value; }
        }

        // Render Texture削除
        void RemoveRenderTexture()
        {
            if (renderTextures != null)
            {
                for (int i = 0; i < renderTextures.Length; ++i)
                {
                    if (renderTextures[i] != null)
                    {
                        // Release, destroy and null each entry, then null the array, so
                        // CheckResources builds a new pair next time.
                        renderTextures[i].Release();

                        Destroy(renderTextures[i]);
                        renderTextures[i] = null;
                    }
                }
            }
            renderTextures = null;
        }

        public override bool CheckResources()
        {

            CheckSupport(false);

            blurMaterial = CheckShaderAndCreateMaterial(blurShader, blurMaterial);

            if (isSupported)
            {
                // 解像度が変わっている可能性があるときは作り直す
                if (renderTextures != null)
                {
                    int rt_num = 2;

                    // 数が変ならレンダーテクスチャを作り直す
                    if (renderTextures.Length != rt_num)
                    {
                        RemoveRenderTexture();
                    }

                    // サイズが変わっていたら作り直す
                    int width = RenderSystem.ScreenWidth >> this.downsample;
                    int height = RenderSystem.ScreenHeight >> this.downsample;
                    if (renderTextures != null)
                    {
                        for (int i = 0; i < renderTextures.Length; i++)
                        {
                            // A size mismatch in either texture discards the whole pair.
                            if (renderTextures[i].width != width ||
                                renderTextures[i].height != height)
                            {
                                RemoveRenderTexture();
                                break;
                            }
                        }
                    }
                }

                // レンダーテクスチャを作る
                if (renderTextures == null)
                {
                    int width = RenderSystem.ScreenWidth >> this.downsample;
                    int height = RenderSystem.ScreenHeight >> this.downsample;
                    int rt_num = 2;
                    renderTextures = new RenderTexture[rt_num];
                    for (int i = 0; i < rt_num; i++)
                    {
                        renderTextures[i] =
                            new RenderTexture(width, height, 0, RenderTextureFormat.Default);
                        if (renderTextures[i] != null)
                        {
                            renderTextures[i].Create();
                        }
                        else
                        {
                            // A failed allocation drops both textures; OnRenderImage then copies
                            // the source straight through.
                            RemoveRenderTexture();
                            break;
                        }
                    }
                }
            }

            // On unsupported hardware the base class reports the component as disabled and false
            // is returned, so OnRenderImage copies the source unchanged.
            if (!isSupported)
            {
                ReportAutoDisable();
            }
            return isSupported;
        }

        public void OnDisable()
        {
            if (blurMaterial)
                DestroyImmediate(blurMaterial);

            // レンダーテクスチャを削除
            RemoveRenderTexture();
        }

        // RenderTextureから画像を描画
        public void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // リソース確認
            if (!CheckResources())
            {
                // リソース無くても描画は行う
                Graphics.Blit(source, destination);
                return;
            }

            // レンダーテクスチャが無い場合
            if (this.renderTextures == null)
            {
                // リソース無くても描画は行う
                Graphics.Blit(source, destination);
                return;
            }

            // Adjust blur with parameter for some post effects
            float res = 1.0f / (1.0f * (1 << downsample));
            // The local weight is blurRate divided by blurBlend, capped at 1: 0.1/0.2 gives 0.5,
            // and any blurRate at or above blurBlend gives 1. The offset sent next is
            // blurSize*res*blurRate, so blurSize 3, downsample 1 and blurRate 0.5 give ±0.75.
            float blurRate = this.blurRate / this.blurBlend;
            if (blurRate > 1.0f)
                blurRate = 1.0f;

            // Parameter ブラーのかかりの具合
            blurMaterial.SetVector("_Parameter",
                new Vector4(this.blurSize * res * this.blurRate, -this.blurSize * res * this.blurRate, 0.0f, blurRate));
            source.filterMode = FilterMode.Bilinear;

            int rtW = source.width >> this.downsample;
            int rtH = source.height >> this.downsample;

            // Downsample
            RenderTexture rt_work_0 = renderTextures[0];
            rt_work_0.filterMode = FilterMode.Bilinear;
            // Shader pass 0 copies the source into texture 0 at the reduced size.
            Graphics.Blit(source, rt_work_0, blurMaterial, 0);

            // The SGX type shifts the two blur passes from 1 and 2 to 3 and 4.
            int pass = (this.blurType == BlurType.StandardGauss) ? 0 : 2;

            for (int i = 0; i < this.blurIterations; i++)
            {
                // Each iteration widens the offset by its index: with a base of 0.75, iteration 0
                // uses ±0.75 and iteration 1 uses ±1.75.
                float iterationOffs = (i * 1.0f);

                // Parameter ブラーのかかりの具合
                blurMaterial.SetVector("_Parameter",
                    new Vector4(this.blurSize * res * this.blurRate + iterationOffs, -this.blurSize * res * this.blurRate - iterationOffs, 0.0f, blurRate));

                // Blur
                RenderTexture rt_work_1 = renderTextures[1];
                rt_work_1.filterMode = FilterMode.Bilinear;
                // Blurs from texture 0 into texture 1, then back into 0, so every iteration ends
                // with the result in texture 0.
                Graphics.Blit(rt_work_0, rt_work_1, blurMaterial, 1 + pass);
                rt_work_0 = rt_work_1;

                rt_work_1 = renderTextures[0];
                rt_work_1.filterMode = FilterMode.Bilinear;
                Graphics.Blit(rt_work_0, rt_work_1, blurMaterial, 2 + pass);
                rt_work_0 = rt_work_1;
            }

            // ブラー色設定
            blurMaterial.SetColor("_BlurColor", new Color(this.blurColor.r, this.blurColor.g, this.blurColor.b, this.blurColor.a * this.blurRate));

            // マージ
            Graphics.Blit(rt_work_0, destination, blurMaterial, 5);
        }
    }

    /// <summary>
    /// キャンバスサイズ調整
    /// 
    /// ・アスペクト4対3にする
    /// [0, 0.125] [1, 0.875] 
    /// ・16対9のときは解像度を1fとする
    /// [0, 0]		[1, 1]
    /// 親として[RateWindowResize]を挟んでください
    /// </summary>
    public class UiCanvasScaler : MonoBehaviour
    {
        //スケーラー
        UnityEngine.UI.CanvasScaler scaler;

        //キャンバス
        Canvas canvas;

        //レンダーカメラ
        Camera camera;

        /// <summary>
        /// Removes itself when the CanvasScaler, the Canvas or the canvas world camera is missing,
        /// so Update can rely on all three. The scaler is set to constant pixel size, so the
        /// scaleFactor written in Update is applied as is.
        /// </summary>
        void Awake()
        {
            //コンポーネント取得
            scaler = GetComponent<UnityEngine.UI.CanvasScaler>();
            canvas = GetComponent<Canvas>();

            if (scaler == null || canvas == null)
            {
                Destroy(this);
                return;
            }

            camera = canvas.worldCamera;
            if (camera == null)
            {
                Destroy(this);
                return;
            }

            scaler.uiScaleMode = UnityEngine.UI.CanvasScaler.ScaleMode.ConstantPixelSize;
        }
		
        // 更新
        void Update()
        {
			float sf;
			// Picks the axis that limits a 16:9 area. At 2560x1080 the view is wider, so the
			// factor is 1080 divided by the reference height; at 1920x1440 it is 1920 divided by
			// the reference width.
			if ((float)camera.pixelWidth / (float)camera.pixelHeight > (16.0f/9.0f))
			{
				sf = (float)camera.pixelHeight / scaler.referenceResolution.y;
			}
			else
			{
				sf = (float)camera.pixelWidth / scaler.referenceResolution.x;
			}
			
            //スケール調整
            scaler.scaleFactor = sf;
        }
    }
}
