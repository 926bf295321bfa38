/*
 * Animator state behaviour that colours the object named weapon red on entering the state and
 * white on leaving it. Through sharedMaterial, this changes every renderer that uses the same
 * material.
 */
using UnityEngine;

namespace Elvezo.Viewer
{
	public class cp_0001_bh_Damage : StateMachineBehaviour {

		MeshRenderer weapon_renderer;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){

			var newModel = GameObject.Find ("weapon");
			weapon_renderer = newModel.GetComponent<MeshRenderer> ();
			weapon_renderer.sharedMaterial.color = new Color(255.0f , 0.0f , 0.0f );

		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){

			// Exit does nothing if no renderer was stored by an earlier enter.
			if( weapon_renderer == null )return;
			weapon_renderer.sharedMaterial.color = Color.white;
		}

	}

}//end namespace
