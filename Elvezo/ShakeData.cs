using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// Runtime-only shake state with no marshaling layout. As a struct it is copied on assignment,
	/// so changes to a copy do not reach the stored value.
	/// </summary>
	public struct ShakeData
	{
		public Vector3 shakeVal;			// シェイク方向ベクトル
		public float interval;				// 周期
		public float keepInterval;			// 保持状態での周期
		public float intervalTime;			// 周期
		public float minHeight;				// 縦の最小値
		public float maxHeight;				// 縦の最大値
		public float minWidth;				// 横の最小値
		public float maxWidth;				// 横の最大値
		public float keepMaxHeight;			// 縦の保持値
		public float keepMaxWidth;			// 横の保持値
		public float valueRatio;			// 変化量(%)
		public float intervalRatio;			// 周期の上下比(%)
		public float limitValue;			// 変化量の制限値
		public float limitInterval;			// 周期の制限値
		public float keepTime;				// 保持時間
		public float endTime;				// 終了時間
		public bool isShake;				// シェイクするか
	}
}
