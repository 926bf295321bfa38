/*
 * Rotates targetChild about its local Y axis by angleY over frame frames, with the motion shaped
 * by curve. OnAction records the starting angle, then a coroutine sets one step per frame.
 */
using UnityEngine;
using System.Collections;

namespace Elvezo
{
	//回転とかのために
	//HideScene作りたかったがコルーチンで処理したくてMonoBehaviourになったので
	public class Rotater : MonoBehaviour {

		
		
		public GameObject targetChild;					//動かしたい　　氏名
		public AnimationCurve curve;

		public float angleY = -90f;						//動く角度
		public int frame = 45;							//アニメーションにかかるフレーム数

		private float baseAngleY;						//回転前のアングル

		//動かすメソッド
		public void OnAction() {

			baseAngleY = targetChild.transform.localEulerAngles.y;		//回転前のアングル取得

			//カーブに応じて回転
			StartCoroutine(AnimatedRotate());

		}

		private IEnumerator AnimatedRotate()
		{
			for (int i = 0; i < frame; i++)
			{
				// The curve is sampled from 1/frame up to 1, so with frame 45 the last step
				// applies curve(1) times angleY. X and Z are forced to 0 on every step.
				float newAngleY = baseAngleY + (curve.Evaluate((i + 1f) / frame) * angleY);
				targetChild.transform.localEulerAngles = new Vector3(0f, newAngleY, 0f);

				//1フレーム待つ
				yield return null;
			}
		}


	}
}//end namespace
