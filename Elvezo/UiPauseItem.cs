/*
 * Declares an empty PauseMonoBehaviour subclass, so it behaves exactly like its base.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo {
	public class UiPauseItem : PauseMonoBehaviour {
	}
}
