/*
 * Keeps one scene-wide component, reachable through a static accessor, that holds a camera lock
 * area and background clear settings. Each Awake replaces the previously registered component.
 */
using UnityEngine;

namespace Elvezo
{
    [ExecuteInEditMode]
    public class RenderCameraConfig : MonoBehaviour
    {
        private static RenderCameraConfig instance = null;
        public static RenderCameraConfig Instance
        {
            get
            {
                return instance;
            }
        }

        public bool cameraLockFlag = false;
        public enum AreaKind
        {
            Tool   =   0,
            User,
        }
        public AreaKind areaKind = AreaKind.Tool;
        public Bounds cameraLockArea;

        public bool copiedFlag = false;
        public Bounds copiedArea;

        /// <summary>
        /// With areaKind set to User and copiedFlag set, copiedArea is returned; every other case
        /// falls back to cameraLockArea.
        /// </summary>
        public Bounds CameraLockArea
        {
            get
            {
                if (areaKind == AreaKind.Tool)
                {
                    return cameraLockArea;
                }
                else
                {
                    if (copiedFlag)
                    {
                        return copiedArea;
                    }
                    else
                    {
                        return cameraLockArea;
                    }
                }
            }
        }

        public bool backgroundClear = true;
        public Color backgroundColor = Color.black;
        void Awake()
        {
            if (instance != null)
            {
                // Destroys only the older component, not its GameObject, so the newest Awake wins.
                Destroy(instance);
            }
            instance = this;
        }
        void OnDestroy()
        {
            // Destroy is deferred until after instance is reassigned, so this check stops a
            // replaced component from clearing the newer one.
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
