/*
 * A MonoBehaviour holding public settings: object, effect and character names, an after-effect
 * sound, and integer wait, move and hide times. Its Awake, Start and Update do nothing.
 */
using UnityEngine;

namespace Elvezo
{
    public class Transfer : MonoBehaviour
    {
        void Awake ()
        {
	        
	    }
	    
	    void Start ()
        {
	        
	    }
	    
	    void Update ()
        {
	        
	    }

        public string placementObject;

        public int fadeinWait;

        public int moveTime;

        public int waitTime;

        public string effectObjectName;

        public string effectCharaName;

        public int charaHideTime;
        
        public string affterEffectObjectName;

        public string affterEffectCharaName;

        public string affterSE;
    }
}
