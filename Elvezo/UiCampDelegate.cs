/*
 * Delegate types used as camp UI callbacks: no-argument actions, boolean setters or queries,
 * character-id checks and coroutine factories.
 */
using System.Collections;
using UnityEngine;
namespace Elvezo
{
    public class UiCampDelegate
    {
        // UI切り替え関数群
		public delegate void NotFlag();
        public delegate void NeedFlag(bool flag);
		public delegate bool ReturnFlag();
		public delegate bool CharacterIds(params int[] charaIds);
		
		public delegate IEnumerator CoroutineDelegate();
    }
}
