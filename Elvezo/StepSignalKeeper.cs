using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// 足音。Each STEP_LENGTH of ground covered gives one step: the step SE and effect of the
	/// ground kind under the feet (the HitGround collider's tag) from the global parameters.
	/// </summary>
	public class StepSignalKeeper
	{
		private const float STEP_LENGTH = 1.0f;
		private const float GROUND_CHECK_HEIGHT = 1.0f;
		private const float GROUND_CHECK_LENGTH = 1.5f;

		private BaseCharacter chara;
		private Vector3 lastPosition;
		private float distance = 0.0f;
		private int hitGroundLayerMask;

		public StepSignalKeeper( BaseCharacter chara )
		{
			this.chara = chara;
			this.lastPosition = chara.transform.position;
			this.hitGroundLayerMask = LayerMask.GetMask( "HitGround" );
		}

		/// <summary>
		/// The first step of a walk (LastStep null) sounds as soon as the character moves; the
		/// next ones every STEP_LENGTH. Nothing sounds in the air or on an untagged ground.
		/// </summary>
		public void Run()
		{
			Vector3 position = this.chara.transform.position;
			Vector3 moved = position - this.lastPosition;
			moved.y = 0.0f;
			this.lastPosition = position;
			if( moved == Vector3.zero ){ return; }

			this.distance += moved.magnitude;
			if( this.chara.LastStep != null && this.distance < STEP_LENGTH ){ return; }
			this.distance = 0.0f;

			RaycastHit hit;
			Vector3 rayStart = position + new Vector3( 0.0f, GROUND_CHECK_HEIGHT, 0.0f );
			if( !Physics.Raycast( rayStart, -Vector3.up, out hit, GROUND_CHECK_LENGTH, this.hitGroundLayerMask ) ){ return; }

			string seName;
			string effectName;
			if( !GetStepData( hit.collider.tag, out seName, out effectName ) ){ return; }

			this.chara.LastStep = hit.collider.tag;
			Vector3 stepPosition = hit.point;
			if( !string.IsNullOrEmpty( seName ) )
			{
				SoundManager.Play3DSE( seName, ref stepPosition );
			}
			if( !string.IsNullOrEmpty( effectName ) )
			{
				EffectManager.PlayEffect( effectName, stepPosition );
			}
		}

		private static bool GetStepData( string groundKind, out string seName, out string effectName )
		{
			GlobalParameter param = ParameterManager.GetGlobalData();
			switch( groundKind )
			{
				case "Snow":	seName = param.stepSeSnow;		effectName = param.stepEffectSnow;		return true;
				case "Sand":	seName = param.stepSeSand;		effectName = param.stepEffectSand;		return true;
				case "Wood":	seName = param.stepSeWood;		effectName = param.stepEffectWood;		return true;
				case "Stone":	seName = param.stepSeStone;		effectName = param.stepEffectStone;		return true;
				case "PSnow":	seName = param.stepSePSnow;		effectName = param.stepEffectPSnow;		return true;
				case "Wood2":	seName = param.stepSeWood2;		effectName = param.stepEffectWood2;		return true;
			}
			seName = null;
			effectName = null;
			return false;
		}
	}
}
