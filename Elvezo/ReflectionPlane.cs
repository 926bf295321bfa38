/*
 * Builds, once in Start, a world-space plane, bounds, center point and mesh for the object from
 * one of two sources. With useMeshFilter, it bakes the object's MeshFilter mesh into world space
 * and takes the plane from explicit data, planeTransform or the top of the bounds. Otherwise it
 * builds a flat quad on the local XZ plane. Later changes to the transform or the fields are not
 * picked up.
 */
using UnityEngine;

namespace Elvezo
{
    /// <summary>
    /// オブジェクトのY軸正方位を法線とする平面のクラス
    /// </summary>
    public class ReflectionPlane : MonoBehaviour
    {
        private Plane plane;
        private Bounds bounds;
        private Vector3 center;
        private Mesh mesh;

        public Transform planeTransform;

        public bool useMeshFilter = true;

        public float sizeX = 5.0f;
        public float sizeZ = 5.0f;

        public bool planeDataFlag;

        public Vector3 planeNormal = Vector3.up;
        public Vector3 planePosition = Vector3.zero;

        public Plane Plane
        {
            get { return plane; }
        }

        public Bounds Bounds
        {
            get { return bounds; }
        }

        public Vector3 Center
        {
            get { return center; }
        }

        public Mesh Mesh
        {
            get { return mesh; }
        }

        private void UpdateInfo()
        {
            if (useMeshFilter)
            {
                MeshFilter meshFilter = GetComponent<MeshFilter>();
                mesh = new Mesh();
                CombineInstance[] combineInstances = new CombineInstance[1];
                combineInstances[0].mesh = meshFilter.mesh;
                // Only submesh 0 is combined; the matrix bakes the mesh into world space, so
                // Bounds and Mesh are world-space.
                combineInstances[0].subMeshIndex = 0;
                combineInstances[0].transform = transform.localToWorldMatrix;
                mesh.CombineMeshes(combineInstances);
                bounds = mesh.bounds;

                // Precedence: planeDataFlag's normal and position, then planeTransform's up axis,
                // then a horizontal plane through bounds.max, the top of the mesh.
                if (planeDataFlag)
                {
                    plane = new Plane(planeNormal, planePosition);
                }
                else
                {
                    if (planeTransform != null)
                    {
                        plane = new Plane(planeTransform.up, planeTransform.position);
                    }
                    else
                    {
                        plane = new Plane(Vector3.up, bounds.max);
                    }
                }

                // Center of the top face: bounds center (1,0,2) with extents (1,1,1) gives
                // (1,1,2).
                center = new Vector3(bounds.center.x, bounds.max.y, bounds.center.z);
            }
            else
            {
                Vector3[] points = new Vector3[4];

                // Corners at ±sizeX and ±sizeZ, so the defaults of 5 give a 10 by 10 quad before
                // transform scale.
                points[0] = new Vector3(sizeX, 0.0f, sizeZ);
                points[1] = new Vector3(-sizeX, 0.0f, sizeZ);
                points[2] = new Vector3(-sizeX, 0.0f, -sizeZ);
                points[3] = new Vector3(sizeX, 0.0f, -sizeZ);

                for (int i = 0; i < points.Length; i++)
                {
                    points[i] = this.transform.TransformPoint(points[i]);
                }

                // TransformVector applies scale, hence the normalisation.
                Vector3 normal = this.transform.TransformVector(Vector3.up).normalized;
                center = this.transform.TransformPoint(Vector3.zero);
                plane = new Plane(normal, center);
                bounds = new Bounds(points[0], Vector3.zero);
                bounds.Encapsulate(points[1]);
                bounds.Encapsulate(points[2]);
                bounds.Encapsulate(points[3]);
                mesh = new Mesh();
                mesh.vertices = points;
                // Two triangles sharing edge 1–3 cover the quad.
                mesh.triangles = new int[] { 0, 3, 1, 1, 3, 2 };
            }
        }

        void Awake()
        {
        }

        public void Start()
        {
            UpdateInfo();
        }

        void LateUpdate()
        {
        }

        void OnDestroy()
        {
            // Only the planeTransform object is handed on for cleanup.
            if (planeTransform != null)
            {
                RenderUtil.RemoveEmptyGameObject(planeTransform.gameObject);
            }
        }
    }
}
