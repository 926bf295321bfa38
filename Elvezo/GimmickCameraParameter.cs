/*
 * Serializable camera settings for a gimmick. SetUp copies the id, aim point, rotation, distance,
 * field of view, move time and move type from a GimmickCameraParams record.
 */
using UnityEngine;

namespace Elvezo
{
	[System.Serializable]
	public class GimmickCameraParameter : BaseObjectParameter
	{
		public	Vector3							aimPos;						// 注視点
		public	Vector3							cameraRot;					// カメラの向き
		public	float							distance;					// 距離

		public	float							fieldView;					// 視野角
		public	float							cameraMoveTime;				// かかる時間
		public	short							cameraMoveType;				// カメラ移動タイプ

		public GimmickCameraParameter(){}

		public void SetUp( ref GimmickCameraParams param )
		{
			this.id				= param.id;						// オブジェクトID

			// A unique id of "-1" keeps the existing value; every other field is copied
			// unconditionally.
			if( param.uniqueId != "-1" ) this.uniqueId = param.uniqueId;		// ユニークID

			this.aimPos				= param.aimPos;						// 注視点
			this.cameraRot			= param.cameraRot;					// カメラの向き
			this.distance			= param.distance;					// 距離
			this.fieldView			= param.fieldView;					// 視野角
			this.cameraMoveTime		= param.cameraMoveTime;				// かかる時間
			this.cameraMoveType		= param.cameraMoveType;				// カメラ移動タイプ
		}
	}
}
