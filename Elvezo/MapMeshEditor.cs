/*
 * Holds inspector data only: a mesh divide flag, a shader, X/Z area sizes (default 10) and X/Z
 * cell sizes (default 1/5 = 0.2).
 */
using UnityEngine;

namespace Elvezo
{
    // メッシュ分割COMPONENT
    public class MapMeshEditor : MonoBehaviour
    {
        public bool meshDivide = false;      // メッシュ分割フラグ;
        public Shader noDivideShader = null;

        public float areaSizeX = 10.0f;          // 分割用のメッシュ領域のX方向のサイズ
        public float areaSizeZ = 10.0f;          // 分割用のメッシュ領域のZ方向のサイズ

        public float cellSizeX = 1.0f / 5;       // 分割の単位
        public float cellSizeZ = 1.0f / 5;       // 分割の単位
    }
}
