// Stand-in for Unity (UnityEngine, UnityEngine.UI): Canvas, CanvasGroup, RectTransformUtility, GraphicRaycaster. Not the real engine.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Unity's RenderMode also has WorldSpace, which this enum lacks, so only screen-space canvases
    /// can be expressed.
    /// </summary>
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1 }

    public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode;
        [SerializeField] Camera m_Camera;
        [SerializeField] bool m_OverrideSorting;
        [SerializeField] int m_SortingOrder;

        // A nested canvas follows its root canvas's render mode.
        public RenderMode renderMode { get => isRootCanvas ? m_RenderMode : rootCanvas.renderMode; set { m_RenderMode = value; Layout(); } }
        public Camera worldCamera => m_Camera != null || isRootCanvas ? m_Camera : rootCanvas.worldCamera;
        public bool overrideSorting => m_OverrideSorting;
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public bool isRootCanvas => ParentCanvas() == null;
        public Canvas rootCanvas { get { var c = this; for (var p = c.ParentCanvas(); p != null; p = p.ParentCanvas()) c = p; return c; } }

        internal Canvas ParentCanvas()
        {
            for (var t = transform.parent; t != null; t = t.parent)
            {
                var c = t.GetComponent<Canvas>();
                if (c != null && c.enabled) return c;
            }
            return null;
        }

        // The sorting order this canvas draws with: its own when it is a root or overrides sorting, else its parent's.
        internal int SortOrder { get { var c = this; while (!c.m_OverrideSorting && c.ParentCanvas() is Canvas p) c = p; return c.m_SortingOrder; } }

        void Awake() => Layout();
        void OnEnable() => Layout();

        // A root Screen Space Overlay canvas covers the screen: world units are screen pixels.
        void Layout()
        {
            if (m_RenderMode != RenderMode.ScreenSpaceOverlay || !isRootCanvas || !(transform is RectTransform rt)) return;
            rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            rt.localScale = Vector3.one;
            rt.rotation = Quaternion.identity;
            rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }
    }

    public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;
        [SerializeField] bool m_IgnoreParentGroups;
        public float alpha { get => m_Alpha; set => m_Alpha = value; }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => m_BlocksRaycasts;
    }

    public static class RectTransformUtility
    {
        // The ray through a screen point: from the camera, or (no camera: overlay) straight into the screen plane.
        internal static void ScreenRay(Camera cam, Vector2 sp, out Vector3 origin, out Vector3 dir)
        {
            if (cam == null) { origin = new Vector3(sp.x, sp.y, -100f); dir = Vector3.forward; return; }
            var ray = cam.ScreenPointToRay(sp);
            origin = ray.origin; dir = ray.direction;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            ScreenRay(cam, screenPoint, out var o, out var d);
            Vector3 n = rect.rotation * Vector3.back;
            float den = Vector3.Dot(d, n);
            if (Mathf.Abs(den) < 1e-6f) return false;
            float t = Vector3.Dot(rect.position - o, n) / den;
            if (t < 0f) return false;
            worldPoint = o + d * t;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var w)) return false;
            localPoint = rect.InverseTransformPoint(w);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
            => ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local) && rect.rect.Contains(local);

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        [SerializeField] bool m_IgnoreReversedGraphics = true;
        Canvas canvas => GetComponent<Canvas>();
        internal Canvas RootCanvas { get { var c = canvas; return c != null ? c.rootCanvas : null; } }

        public override Camera eventCamera
        {
            get
            {
                var c = canvas;
                if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay) return null;
                return c.worldCamera != null || c.renderMode == RenderMode.ScreenSpaceCamera ? c.worldCamera : Camera.main;
            }
        }

        public override int sortOrderPriority { get { var c = canvas; return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.SortOrder : int.MinValue; } }

        // The raycast-target graphics of this canvas under the point, top-most (drawn last) first.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var c = canvas;
            if (c == null || !c.isActiveAndEnabled) return;
            Camera cam = eventCamera;
            Vector2 pos = eventData.position;
            RectTransformUtility.ScreenRay(cam, pos, out var origin, out var dir);
            var graphics = new List<(Graphic g, int depth)>();
            int counter = 0;
            var root = c.rootCanvas.transform;
            if (root.gameObject.activeInHierarchy) Collect(root, null, c, graphics, ref counter);
            var hits = new List<(Graphic g, int depth, float dist)>();
            foreach (var (g, depth) in graphics)
            {
                if (!g.raycastTarget || !RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, pos, cam) || !g.Raycast(pos, cam)) continue;
                Vector3 gf = g.transform.rotation * Vector3.forward;
                if (m_IgnoreReversedGraphics && Vector3.Dot(dir, gf) <= 0f) continue;
                float dist = cam == null ? 0f : Vector3.Dot(gf, g.transform.position - origin) / Vector3.Dot(gf, dir);
                if (dist < 0f) continue;
                hits.Add((g, depth, dist));
            }
            hits.Sort((a, b) => b.depth.CompareTo(a.depth));
            int order = c.SortOrder;
            foreach (var (g, depth, dist) in hits)
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = g.gameObject, module = this, distance = dist, index = resultAppendList.Count, depth = depth,
                    sortingOrder = order
                });
        }

        // Depth-first over the root canvas (draw order); keeps the enabled graphics whose canvas is `target`.
        static void Collect(Transform t, Canvas owner, Canvas target, List<(Graphic, int)> list, ref int counter)
        {
            if (!t.gameObject.activeSelf) return;
            var comps = t.GetComponents<Component>();
            foreach (var comp in comps) if (comp is Canvas cv && cv.enabled) owner = cv;
            int depth = counter++;
            if (owner == target)
                foreach (var comp in comps) if (comp is Graphic g && g.enabled) list.Add((g, depth));
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), owner, target, list, ref counter);
        }
    }
}
