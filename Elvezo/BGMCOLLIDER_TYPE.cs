namespace Elvezo
{
	/// <summary>
	/// BGMコリジョンの音の種類。The placement data stores the number (soundType). BGM_IN, SE2D and
	/// SE3D play when the map is placed; BGM_TOUCH and SE_TOUCH play when the player touches the
	/// collider.
	/// </summary>
	public enum BGMCOLLIDER_TYPE
	{
		BGM_IN,			// マップ進入時のBGM
		BGM_TOUCH,		// 接触時のBGM
		SE2D,			// 配置時の2D SE
		SE3D,			// 配置時の3D SE
		SE_TOUCH,		// 接触時のSE
	}
}
