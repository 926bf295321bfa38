/*
 * Holds one floor's scene, sound and camera settings. Set fills the id and every numeric field
 * from a MarshalFloorDataInfo, building the three Vector3 fields from separate X, Y and Z
 * components. The strings mapName, hiraMapName, sceneName, switchSceneName, bgm and ambient are
 * not touched by Set.
 */
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// 床データクラス
	/// </summary>
	public class FloorDataInfo
	{
		public string id;                   // 床ID
		public string mapName;              // マップ名
		public string hiraMapName;          // マップ名（ふりがな）
		public string sceneName;            // シーン名
		/// <summary>
		/// Paired with switchMinProgress and switchMaxProgress, which Set fills.
		/// </summary>
		public string switchSceneName;      // 進捗で切り替わるシーン名
		public string bgm;                  // BGM
		public string ambient;              // 環境音
		public int switchMinProgress;       // 床状態切り替え最小進捗
		public int switchMaxProgress;       // 床状態切り替え最大進捗
		public Vector3 lookAtPos;           // 注視点
		public Vector3 eulerAngles;         // 回転
		public Vector3 position;            // 位置
		public float fieldView;             // 視野角
		public float lookAtPosDistance;     // 注視点距離
		public short type;                  // 床タイプ
		public short groundType;            // 足音等の地形情報
		public short projectionType;        // 床カメラ投影法タイプ
		public float reverb;                // リバーブパラメータ
		public float farClip;               // ファークリップ

		/// <summary>
		/// 床データの数値部分を設定する。名前と各文字列はテーブルの続きから読まれる。
		/// </summary>
		public void Set(MarshalFloorDataInfo data)
		{
			id = data.id;
			switchMinProgress = data.switchMinProgress;
			switchMaxProgress = data.switchMaxProgress;
			// The camera target comes from the aim components; for example aimPosX 1, aimPosY 2,
			// aimPosZ 3 gives (1, 2, 3).
			lookAtPos = new Vector3(data.aimPosX, data.aimPosY, data.aimPosZ);
			eulerAngles = new Vector3(data.rotateX, data.rotateY, data.rotateZ);
			position = new Vector3(data.positionX, data.positionY, data.positionZ);
			fieldView = data.fieldView;
			lookAtPosDistance = data.lookAtPosDistance;
			type = data.type;
			groundType = data.groundType;
			projectionType = data.projectionType;
			reverb = data.reverb;
			farClip = data.farClip;
		}
	}
}
