/*
 * Fades a float linearly from a start to an end value in fixed steps per call. SetParam arms it,
 * and each Update adds the speed to the progress and recomputes Current. Once progress reaches 1,
 * the value snaps to the end and later Update calls return false.
 */
using UnityEngine;

namespace Elvezo
{
	public struct AudioVolumeInterporate
	{
		private float						mStart;
		private float						mEnd;
		private float						mCurrent;
		private float						mInterporate;
		private float						mInterporateSpeed;
		private bool						mIsStart;

		public float Current
		{
			get
			{
				return mCurrent;
			}
		}

		public void SetParam( float start, float end, float interSpeed )
		{
			mStart				= start;
			mEnd				= end;
			mCurrent			= start;
			mInterporate		= 0;
			mInterporateSpeed	= interSpeed;
			mIsStart			= true;
		}

		public bool Update()
		{
			if( !mIsStart )
			{
				return false;
			}

			mInterporate += mInterporateSpeed;
			if( mInterporate >= 1.0f )
			{
				//補間終了時間を超えたら値は確定させておく
				mInterporate = 1.0f;
				mCurrent	 = mEnd;
				mIsStart	 = false;
			}
			else
			{
				// For example, going from 0 to 1 at speed 0.25 gives 0.25, 0.5 and 0.75, then the
				// fourth call snaps to 1.
				mCurrent = ( mEnd - mStart ) * mInterporate + mStart;
			}

			return true;
		}
		/// <summary>
		/// 補間中か
		/// </summary>
		public bool IsStart()
		{
			return mIsStart;
		}
		/// <summary>
		/// 終了しているか
		/// </summary>
		public bool IsEnd()
		{
			return mCurrent == mEnd;
		}
	}
}
