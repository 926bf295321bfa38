namespace Elvezo
{
	/// <summary>
	/// The game's pause state: a set of PAUSE_FLAG values raised by the systems that pause (battle
	/// pause window, camp menu, events). Several flags can stand at once; Resume lowers them all.
	/// Every PauseMonoBehaviour is told of each change, so it can stop its animator, rigidbody and
	/// TimeRate.
	/// </summary>
	public static class Pauser
	{
		#region field

		// One bit for each raised PAUSE_FLAG.
		private static int pauseBits = 0;

		#endregion

		#region property

		/// <summary>
		/// True while any flag is raised.
		/// </summary>
		public static bool isPause
		{
			get { return pauseBits != 0; }
		}

		#endregion

		#region method

		/// <summary>
		/// Raises the given flags beside those already raised.
		/// </summary>
		public static void Pause( params PAUSE_FLAG[] pauseFlags )
		{
			for( int i = 0; i < pauseFlags.Length; i++ )
			{
				pauseBits |= ToBit( pauseFlags[i] );
			}
			PauseMonoBehaviour.ApplyPauseAll();
		}

		/// <summary>
		/// Lowers every flag.
		/// </summary>
		public static void Resume()
		{
			pauseBits = 0;
			PauseMonoBehaviour.ApplyPauseAll();
		}

		/// <summary>
		/// True when any of the given flags is raised; an empty list is never paused.
		/// </summary>
		public static bool CheckPauseFlag( params PAUSE_FLAG[] pauseFlags )
		{
			if( pauseFlags == null ){ return false; }
			for( int i = 0; i < pauseFlags.Length; i++ )
			{
				if( ( pauseBits & ToBit( pauseFlags[i] ) ) != 0 ){ return true; }
			}
			return false;
		}

		private static int ToBit( PAUSE_FLAG flag )
		{
			return 1 << (int)flag;
		}

		#endregion
	}
}
