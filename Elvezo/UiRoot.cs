/*
 * Holds references to the parts of one UI root: canvas, scaler, content panel, rendering camera
 * and its render-pass manager.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Elvezo
{
	public class UiRoot : UiObject {

		public UI_ROOT_TYPE uiRootType;
		public RenderCameraUI renderCameraUi;	// UIを表示しているカメラの、レンダーパスの管理クラス
		public Canvas rootCanvas;				// ルートキャンバス
		public RectTransform rootCanvasRectTrans;// ルートキャンバスのトランスフォーム
		public CanvasScaler rootCanvasScaler;   // 画面サイズ
		public Transform panelTransform;		// UI本体格納パネルのトランスフォーム
		public Camera camera;					// UIを表示しているカメラ
	}
}
