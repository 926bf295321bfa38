using UnityEngine;

namespace Elvezo{
    /// <summary>
    /// Holds a LightProbes asset assigned in the inspector; it has no behaviour of its own.
    /// </summary>
    public class ExternalLightProbes : MonoBehaviour
    {
        // inspecterウィンドウから登録したLightProbesを格納する
        public LightProbes lightProbes;

        void Awake()
        {

        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }
    }

}
