/*
 * Marker that MapVertexAnimator destroys; effectIndex picks the column for the EffectUnits under
 * it.
 */
using UnityEngine;

namespace Elvezo
{
	// 動的頂点アニメーションと同期するエフェクトCOMPONENT
	public class MapVertexAnimatorEffect : MonoBehaviour
	{
		public int effectIndex = -1;	// エフェクトインデックス(-1だとクラス削除のみ)
	}
}
