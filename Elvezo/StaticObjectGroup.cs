/*
 * Each frame, tests bounds against RenderCameraMain.TestPlanesAABB and activates or deactivates
 * every direct child as a group. With culling off, the component removes itself in Start.
 */
using UnityEngine;

namespace Elvezo
{
    //
    // カメラから見えるかどうかで子オブジェクトの表示を切り替えるもの
    //
    public class StaticObjectGroup : MonoBehaviour
    {
        public bool culling;
        public Bounds bounds;
        public Transform center;

        /// <summary>
        /// 1 means shown and 0 hidden. It starts at 1, so the children are untouched until the
        /// first failed test, and SetActive runs only on transitions.
        /// </summary>
        private int dispFlag = 1;

        void Start()
        {
            if (!culling)
            {
                Destroy(this);
                return;
            }
        }

        void Update()
        {
            // bounds is used as stored in world terms; the center field is not read here.
            bool flag = RenderCameraMain.TestPlanesAABB(bounds);

            if (flag && dispFlag != 1)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    GameObject obj = transform.GetChild(i).gameObject;
                    obj.SetActive(true);
                }
                dispFlag = 1;
            }
            else if (!flag && dispFlag != 0)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    GameObject obj = transform.GetChild(i).gameObject;
                    obj.SetActive(false);
                }
                dispFlag = 0;
            }
        }
    }
}
