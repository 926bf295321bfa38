/*
 * Drives a child camera that, while the parent RenderMapTexture raises FlagSub, renders into the
 * parent's map texture. It copies the parent camera's settings, draws the MapTexture layer and/or
 * the Player, Enemy, NPC and Object layers, and replaces shaders tagged ElvezoMapTexture with
 * replaceShader. Before opaque geometry, a command buffer blits the current target through the
 * parent's PreMaterial. After rendering, OnPostRender copies the target into the parent's
 * RenderTextureSub, with a two-pass trail blur on High quality.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace Elvezo
{
	public class RenderMapTextureSub : MonoBehaviour
	{
		//************************************************
		private RenderMapTexture renderMapTexture = null;
		private Camera camera = null;
		private Camera targetCamera = null;
		private bool prevFlagSub = false;
		private Material trailBlurMaterial = null;

		public float cameraDepthOffset = 0;
		public Shader replaceShader = null;
		public Shader trailBlurShader = null;

		/// <summary>
		/// The masks are shared by all instances and built once. The &amp; 0x1F keeps each shift
		/// within 0 to 31, so a layer name that is not found (-1) sets bit 31.
		/// </summary>
		private static int heightLayerMask = 0;
		private static int trailLayerMask = 0;
		private CommandBuffer commandBuffer = null;
		//************************************************
		void Awake()
		{
			// The object removes itself when neither it nor a parent has a RenderMapTexture.
			this.renderMapTexture = base.gameObject.GetComponentInParent<RenderMapTexture>();
			if (this.renderMapTexture == null) {
				Destroy(base.gameObject);
				return;
			}
			if (heightLayerMask == 0) {
				heightLayerMask |= 1 << (LayerMask.NameToLayer("MapTexture") & 0x1F);
			}
			if (trailLayerMask == 0) {
				trailLayerMask |= 1 << (LayerMask.NameToLayer("Player") & 0x1F);
				trailLayerMask |= 1 << (LayerMask.NameToLayer("Enemy") & 0x1F);
				trailLayerMask |= 1 << (LayerMask.NameToLayer("NPC") & 0x1F);
				trailLayerMask |= 1 << (LayerMask.NameToLayer("Object") & 0x1F);
			}
		}

		void Start()
		{
			this.camera = GetComponent<Camera>();
			if (this.camera == null) {
				Destroy(base.gameObject);
				return;
			}
			RenderUtil.SetCameraDisableCulling(this.camera, true);
			this.targetCamera = null;
			// The parent object must carry the Camera whose texture this camera renders into;
			// without one the object is destroyed.
			if (this.camera != null && base.transform.parent != null && base.transform.parent.gameObject.GetComponent<Camera>() != null) {
				this.targetCamera = base.transform.parent.gameObject.GetComponent<Camera>();
			}
			if (this.targetCamera == null) {
				Destroy(base.gameObject);
				return;
			}
			// The camera starts off and culls nothing; LateUpdate sets both each frame.
			this.camera.enabled = false;
			this.camera.targetTexture = this.targetCamera.targetTexture;
			this.camera.depth = this.targetCamera.depth + this.cameraDepthOffset;
			this.camera.cullingMask = 0;
			if (this.replaceShader != null) {
				this.camera.SetReplacementShader(this.replaceShader, "ElvezoMapTexture");
			}
			if (this.trailBlurShader != null && RenderSystem.Quality == RenderSystem.QualityKind.High) {
				this.trailBlurMaterial = new Material(this.trailBlurShader);
			}
		}

		void LateUpdate()
		{
			// When FlagSub turns on, the parent camera's settings are copied, and the target is
			// then reassigned to the parent's current texture.
			if (this.prevFlagSub == false && this.renderMapTexture.FlagSub == true) {
				RenderUtil.CopyCamera(ref this.camera, this.targetCamera);
				this.camera.targetTexture = this.targetCamera.targetTexture;
			}
			this.camera.enabled = this.renderMapTexture.FlagSub;
			this.prevFlagSub = this.renderMapTexture.FlagSub;
			// The culling mask is rebuilt every frame from the scene config flags.
			this.camera.cullingMask = 0;
			if (RenderSceneConfig.Instance.useMapTextureEffect == true) {
				this.camera.cullingMask |= heightLayerMask;
			}
			if (RenderSceneConfig.Instance.useSnowTrail == true) {
				this.camera.cullingMask |= trailLayerMask;
			}
			if (this.camera.enabled == true && this.renderMapTexture.IsReady == true) {
				// A single command buffer is added once while the camera is active and ready; when
				// either stops being true, all command buffers are removed.
				if (this.camera.commandBufferCount <= 0) {
					this.commandBuffer = new CommandBuffer();
					this.commandBuffer.Blit(BuiltinRenderTextureType.CameraTarget, BuiltinRenderTextureType.CameraTarget, this.renderMapTexture.PreMaterial);
					this.camera.AddCommandBuffer(CameraEvent.BeforeForwardOpaque, this.commandBuffer);
				}
			} else {
				this.commandBuffer = null;
				this.camera.RemoveAllCommandBuffers();
			}
		}

		void OnPostRender()
		{
			// Runs only when the map is ready and a sub texture exists, which happens only on High
			// quality. Pass 0 renders into a temporary texture, pass 1 into the sub texture, and a
			// plain copy is used when there is no blur material or no temporary texture.
			if (this.renderMapTexture.IsReady == true && this.renderMapTexture.RenderTextureSub != null) {
				bool flag = false;
				if (this.camera.targetTexture != null && this.trailBlurMaterial != null) {
					RenderTexture tempRenderTexture = RenderTexture.GetTemporary(this.camera.targetTexture.width, this.camera.targetTexture.height, 0, this.camera.targetTexture.format);
					if (tempRenderTexture != null) {
						flag = true;
						Graphics.Blit(this.camera.targetTexture, tempRenderTexture, this.trailBlurMaterial, 0);
						Graphics.Blit(tempRenderTexture, this.renderMapTexture.RenderTextureSub, this.trailBlurMaterial, 1);
						RenderTexture.ReleaseTemporary(tempRenderTexture);
					}
				}
				if (flag == false) {
					Graphics.Blit(this.camera.targetTexture, this.renderMapTexture.RenderTextureSub);
				}
			}
		}
		//************************************************
	}
}
