// Stand-in for the Unity engine: canvases and the UI widgets as plain holders of their values (nothing is laid out or drawn).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }

    public sealed class Font : Object
    {
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv1;
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        /// <summary>
        /// Get-only and never set here, so it is always null; Unity's Canvas also lets a camera be
        /// assigned.
        /// </summary>
        public Camera worldCamera { get; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Component
    {
        float m_Alpha = 1f;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            return cam.WorldToScreenPoint(worldPoint);
        }

        // The screen point on the rectangle's plane, in the rectangle's local space.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 origin, direction;
            if (cam == null)
            {
                origin = new Vector3(screenPoint.x, screenPoint.y, -100f);
                direction = Vector3.forward;
            }
            else
            {
                origin = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, cam.nearClipPlane));
                Vector3 far = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, cam.farClipPlane));
                direction = (far - origin).normalized;
            }
            Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float enter;
            Ray ray = new Ray(origin, direction);
            if (!plane.Raycast(ray, out enter)) return false;
            Vector3 local = rect.InverseTransformPoint(ray.GetPoint(enter));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void Start() { }
    }

    /// <summary>Keeps the selected object; the enabled event system is the current one.</summary>
    public sealed class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }

        GameObject m_Selected;

        public GameObject currentSelectedGameObject { get { return m_Selected; } }

        /// <summary>
        /// This only stores the object; Unity's EventSystem also sends deselect and select events
        /// to the old and new objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { m_Selected = selected; }

        /// <summary>
        /// Only the first system enabled becomes current, and disabling it leaves current null even
        /// while another is enabled; Unity keeps a list of enabled systems and passes current to
        /// the next one.
        /// </summary>
        void OnEnable()
        {
            if (current == null) current = this;
        }

        void OnDisable()
        {
            if ((object)current == this) current = null;
        }
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();

        public void Clear() { vertices.Clear(); }
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(vertices);
        }
        public void AddUIVertexTriangleStream(List<UIVertex> verts) { vertices.AddRange(verts); }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Material material { get { return m_Material; } set { m_Material = value; } }
        /// <summary>
        /// Returns the assigned material as it is, null when none is set; Unity falls back to the
        /// default UI material and lets mask components modify it.
        /// </summary>
        public Material materialForRendering { get { return m_Material; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // The canvas that would rebuild the vertices is not part of the stand-in.
        public void SetVerticesDirty() { }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }

        // Without font metrics: a full-width character advances one font size, others half of it;
        // the widest line counts.
        public float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (string line in m_Text.Split('\n'))
                {
                    float w = 0f;
                    foreach (char ch in line) w += ch < 0x2000 || (ch >= 0xFF61 && ch <= 0xFF9F) ? m_FontSize * 0.5f : m_FontSize;
                    widest = Math.Max(widest, w);
                }
                return widest;
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        public void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_Value;

        // Unity's default range, 0 to 1.
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;

        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_CharacterLimit;
        [SerializeField] Graphic m_Placeholder;

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                m_Text = m_CharacterLimit > 0 && v.Length > m_CharacterLimit ? v.Substring(0, m_CharacterLimit) : v;
            }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                text = m_Text;
            }
        }

        public Graphic placeholder { get { return m_Placeholder; } }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] Scrollbar m_VerticalScrollbar;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } }
    }

    public class GridLayoutGroup : UIBehaviour
    {
        [SerializeField] int m_ConstraintCount = 2;

        public int constraintCount { get { return m_ConstraintCount; } }
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            /// <summary>
            /// Only the constant pixel size mode exists here; Unity's CanvasScaler also offers
            /// scaling with screen size and constant physical size.
            /// </summary>
            ConstantPixelSize = 0,
        }

        [SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] float m_ScaleFactor = 1f;

        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Math.Max(0.01f, value); } }
    }
}
