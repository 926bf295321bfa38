/*
 * Every frame, publishes this transform's forward direction and its color times alpha as global
 * specular light parameters; on destroy, the color is cleared.
 */
using UnityEngine;

namespace Elvezo
{
	// スペキュラ用光源ベクトルCOMPONENT
	public class SpecularLight : MonoBehaviour
	{
		// 光源カラー
		public Color color = Color.clear;

		void Update()
		{
			// TransformVector includes scale, hence the normalize.
			Vector3 vector = this.transform.TransformVector(Vector3.forward);
			RenderGlobalParameter.SetParameterVector3(RenderGlobalParameter.ID._gSpecularLightVector, vector.normalized);
			RenderGlobalParameter.SetParameterColor(RenderGlobalParameter.ID._gSpecularLightColor, this.color * this.color.a);
		}

		void OnDestroy()
		{
			RenderGlobalParameter.SetParameterColor(RenderGlobalParameter.ID._gSpecularLightColor, Color.clear);
		}
	}
}
