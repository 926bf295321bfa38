/*
 * Holds named fog parameter sets and exposes one as the current fog, along with a blend rate,
 * through static members. Awake registers the newest instance as the single shared one. Start
 * builds the name lookup, and applyParameter and clearParameter set or reset the current values.
 * The static getters return null and 0 when no instance exists.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Elvezo
{
/// <summary>
/// フォグを管理するクラス。
/// 実際にはフィールドの背景物体にアタッチする。
/// </summary>
public class FogManager : MonoBehaviour
{
    public FogParameter[] parameters = new FogParameter[0];

    private Dictionary<string, FogParameter> parametersHash;        // 名前からパラメータを引く

    private FogParameter current;   // 現在のパラメータ

    private float blendRate;        // ブレンド率

    /// <summary>
    /// Every static member reads through this; the Unity bool check treats a destroyed instance as
    /// absent.
    /// </summary>
    private static FogManager self = null;      // フォグ管理用クラスインスタンス

    public static FogParameter CurrentParameter
    {
        get { return self ? self.current : null; }
    }

    public static float BlendRate
    {
        get { return self ? self.blendRate : 0f; }
    }

    void Awake()
    {
        // シングルトン
        if(self)
        {
            // Only the older component is destroyed. When its OnDestroy runs, self already points
            // to the new instance, so the check at 435 keeps it.
            Destroy(self);
            self = null;
        }
        self = this;
    }

    void Start()
    {
        // パラメータ登録
        if (parameters != null)
        {
            parametersHash = new Dictionary<string, FogParameter>();
            for (int i = 0; i < parameters.Length; ++i)
            {
                // Dictionary.Add throws on a duplicate name, so each entry must have a distinct
                // name.
                parametersHash.Add(parameters[i].name, parameters[i]);
            }
        }
    }

    void OnDestroy()
    {
        // シングルトンの参照切り
        if (self == this)
        {
            self = null;
        }
    }

    /// <summary>
    /// 指定されたパラメータを適用する。
    /// rateが0~1まで変化すると、それに伴いパラメータも変化する。
    /// </summary>
    /// <param name="name">適用するパラメータの名前</param>
    /// <param name="rate">0~1でブレンド率を設定する</param>
    public static void applyParameter(string name, float rate)
    {
        if (!self)
            return;

        // Calls made before Start has built the lookup are ignored.
        if (self.parametersHash == null)
            return;

        // An unknown name clears the current parameter, but the rate below is still stored.
        if (!self.parametersHash.TryGetValue(name, out self.current))
            self.current = null;

        self.blendRate = rate;
    }

    /// <summary>
    /// 現在のパラメータをクリアする。
    /// </summary>
    public static void clearParameter()
    {
        if (!self)
            return;

        self.current = null;
        self.blendRate = 0f;
    }
}
}
