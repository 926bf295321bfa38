using UnityEngine;

namespace Elvezo
{
    /// <summary>
    /// エフェクトユニットマネージャー.
    /// </summary>
    public class EffectUnitManager : SingletonBehaviorManager<EffectUnitManager>
    {
    }
}
