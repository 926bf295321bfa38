/*
 * Receivers for events embedded in animation clips; each one spawns a new instance of its assigned
 * effect prefab, placed where the prefab itself is.
 */
using UnityEngine;

namespace Elvezo.Viewer
{
/// <summary>
/// Animationに埋め込んでるイベントを呼ぶ型です
/// 埋め込んだのを自動取得して呼ぶインスペクターもあるんだけど、エフェクトはBPだから手動で
/// </summary>
	public class AnimationEvent : MonoBehaviour {
		public GameObject Effect_OnDash;
		public GameObject Effect_OnHit;
		//Animationに埋め込んでるイベントを呼ぶ
		public void OnDash() {
			Instantiate(Effect_OnDash);
		}
		public void OnHit() {
			Instantiate(Effect_OnHit);
		}
	}
}//end namespace
