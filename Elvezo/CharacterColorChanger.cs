/*
 * Drives a CharacterRenderer's status color and alpha, directly or through time-based coroutines.
 * Each coroutine is tracked in a field, so starting a new fade stops the previous one. The
 * colorFading, colorPingPonging and alphaFading properties report whether that field is set. Fades
 * hold still while paused, unless one of the object's ignore flags is active in Pauser. Ping-pong
 * runs color fades back and forth and reuses the color-fade field. Most calls do nothing while the
 * object is inactive in the hierarchy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
	public class CharacterColorChanger : BaseMonoBehaviour
	{
		#region property

		CharacterRenderer _charaRenderer;
		public CharacterRenderer charaRenderer
		{
			get
			{
				if( this._charaRenderer == null )
				{
					// A renderer found on this object or a child is used as is. Only a newly added
					// one gets Initialize called here.
					this._charaRenderer = this.GetComponentInChildren<CharacterRenderer>();
					if( this._charaRenderer == null )
					{
						this._charaRenderer = this.gameObject.AddComponent<CharacterRenderer>();
						this._charaRenderer.Initialize();
					}
				}

				return this._charaRenderer;
			}
		}

		public float alpha
		{
			get { return this.charaRenderer.Alpha; }
		}

		public bool colorFading
		{
			get { return this.ieFadeColorCoroutine != null; }
		}

		public bool colorPingPonging
		{
			get { return this.iePingPongColorCoroutine != null; }
		}

		public bool alphaFading
		{
			get { return this.ieFadeAlphaCoroutine != null; }
		}

		#endregion

		#region field

		private List<PAUSE_FLAG> ignorePauseFlagList = new List<PAUSE_FLAG>();

		#endregion

		#region method

		private bool IsPause()
		{
			// Paused unless any listed ignore flag is currently set. With an empty list, every
			// pause stops the fades.
			if( Pauser.isPause )
			{
				for( int i = 0; i < this.ignorePauseFlagList.Count; i++ )
				{
					if( Pauser.CheckPauseFlag( this.ignorePauseFlagList[i] ) )
					{
						return false;
					}
				}

				return true;
			}

			return false;
		}

		public void AddIgnorePauseFlag( PAUSE_FLAG flag )
		{
			// The list keeps duplicates, and Remove drops one occurrence, so a flag added twice
			// needs two removals.
			this.ignorePauseFlagList.Add( flag );
		}
		public void RemoveIgnorePauseFlag( PAUSE_FLAG flag )
		{
			this.ignorePauseFlagList.Remove( flag );
		}

		#region カラー設定

		public void SetColor( Color color )
		{
			this.charaRenderer.StatusColor = color;
		}

		public void ClearColor()
		{
			// Sets StatusColor to Color.clear. StopPingPongColor applies this by default.
			this.SetColor( Color.clear );
		}

		/// <summary>
		/// 色の切り替え
		/// </summary>
		public void StopFadeColor()
		{
			if( !this.gameObject.activeInHierarchy ){ return; }

			if( this.ieFadeColorCoroutine != null )
			{
				StopCoroutine( this.ieFadeColorCoroutine );
				this.ieFadeColorCoroutine = null;
			}
		}
		/// <summary>
		/// The ref parameters are only read; their values are passed to the coroutine by value.
		/// </summary>
		public void FadeColor( ref Color from, ref Color to, float time )
		{
			if( !this.gameObject.activeInHierarchy ){ return; }

			this.StopFadeColor();
			this.ieFadeColorCoroutine = FadeColorCoroutine( from, to, time );
			StartCoroutine( this.ieFadeColorCoroutine );
		}
		private IEnumerator ieFadeColorCoroutine = null;
		private IEnumerator FadeColorCoroutine( Color from, Color to, float time )
		{
			// A time of zero or less skips the loop and jumps straight to the target color.
			if( time > 0 )
			{
				this.charaRenderer.StatusColor = from;
				float timeCount = 0;
				while( true )
				{
					//ポーズ中は動かさない
					if( this.IsPause() )
					{
						yield return 0;
						// Paused frames skip the timer update below, so the fade resumes where it
						// stopped.
						continue;
					}

					// With time 0.5 and 0.1-second frames, t runs 0, 0.2, … 1.0 and the loop ends
					// on the sixth step. Color.Lerp clamps any overshoot past 1.
					float t = timeCount / time;
					SetColor( Color.Lerp( from, to, t ) );

					if( t >= 1.0f )
					{
						break;
					}

					yield return 0;

					timeCount += Time.deltaTime;
				}
			}
			// Sets the exact target color and clears the field, so colorFading becomes false.
			this.charaRenderer.StatusColor = to;
			this.ieFadeColorCoroutine = null;
		}

		public void StopPingPongColor( bool clearColor = true )
		{
			if( !this.gameObject.activeInHierarchy ){ return; }

			if( this.iePingPongColorCoroutine != null )
			{
				StopCoroutine( this.iePingPongColorCoroutine );
				this.iePingPongColorCoroutine = null;
			}

			// Also stops the inner fade that the ping-pong was running.
			StopFadeColor();
			if( clearColor )
			{
				ClearColor();
			}
		}

		public void PingPongColor(ref Color from, ref Color to, float time)
		{
			if( !this.gameObject.activeInHierarchy ){ return; }

			// Stopping with the default argument resets the color to clear before the new cycle
			// starts.
			this.StopPingPongColor();
			this.iePingPongColorCoroutine = PingPongColorCoroutine( from, to, time );
			StartCoroutine( this.iePingPongColorCoroutine );
		}
		private IEnumerator iePingPongColorCoroutine = null;
		private IEnumerator PingPongColorCoroutine(Color from, Color to, float time)
		{
			// Each direction takes half the time, so a time of 2 gives 1 second each way.
			float oneTime = time / 2;
			while(true)
			{
				if( !this.gameObject.activeInHierarchy ){ break; }
				// The inner fade is stored in ieFadeColorCoroutine, so colorFading is true during
				// a ping-pong and StopFadeColor can end the current leg.
				this.ieFadeColorCoroutine = FadeColorCoroutine( from, to, oneTime );
				yield return StartCoroutine( this.ieFadeColorCoroutine );
				if( !this.gameObject.activeInHierarchy ){ break; }
				this.ieFadeColorCoroutine = FadeColorCoroutine( to, from, oneTime );
				yield return StartCoroutine( this.ieFadeColorCoroutine );
			}
		}

		#endregion

		#region アルファ値の設定

		/// <summary>
		/// アルファ値の設定
		/// </summary>
		public void SetAlpha( float alpha )
		{
			this.charaRenderer.Alpha = alpha;
		}

		/// <summary>
		/// フェードの停止
		/// </summary>
		public void StopFadeAlpha()
		{
			if( !this.gameObject.activeInHierarchy ){ return; }

			if( this.ieFadeAlphaCoroutine != null )
			{
				StopCoroutine( this.ieFadeAlphaCoroutine );
				this.ieFadeAlphaCoroutine = null;
			}
		}
		/// <summary>
		/// フェード
		/// </summary>
		public void FadeAlpha( float from, float to, float time )
		{
			if( !this.gameObject.activeInHierarchy ){ return; }

			this.StopFadeAlpha();
			this.ieFadeAlphaCoroutine = FadeAlphaCoroutine( from, to, time );
			StartCoroutine( this.ieFadeAlphaCoroutine );
		}
		/// <summary>
		/// フェードWhile
		/// </summary>
		private IEnumerator ieFadeAlphaCoroutine = null;
		private IEnumerator FadeAlphaCoroutine( float from, float to, float time )
		{
			// A time of zero or less sets the target alpha immediately.
			if( time > 0 )
			{
				this.charaRenderer.Alpha = from;
				float timeCount = 0;
				while( true )
				{
					//ポーズ中は動かさない
					if( this.IsPause() )
					{
						yield return 0;
						continue;
					}

					// Uses the same timing as the color fade. Mathf.Lerp also clamps t at 1.
					float t = timeCount / time;
					SetAlpha( Mathf.Lerp( from, to, t ) );

					if( t >= 1.0f )
					{
						break;
					}

					yield return 0;

					timeCount += Time.deltaTime;
				}
			}
			this.charaRenderer.Alpha = to;
			this.ieFadeAlphaCoroutine = null;
		}
		#endregion
		#endregion
	}
}
