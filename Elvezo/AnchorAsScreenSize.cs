/*
 * Declares an empty UI behaviour that appears in Unity's Add Component menu under UI.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
  [AddComponentMenu("UI/Anchor As Screen Size")]
  public class AnchorAsScreenSize : UiBaseMonoBehaviour {
  }
}
