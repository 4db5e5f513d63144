// Stand-in for Unity (UnityEngine.UI): Graphic, MaskableGraphic, Image, Text, Mask, MaskUtilities, StencilMaterial. Not the real engine.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public virtual Material material { set => m_Material = value; }
        public RectTransform rectTransform => transform as RectTransform;


        // Whether the raycast filters above (canvas groups, masks) let a ray at sp through, up to a canvas that overrides sorting.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return false;
            bool ignoreGroups = false;
            for (var t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (var comp in t.GetComponents<Component>())
                {
                    if (comp is Canvas c && c.overrideSorting) stop = true;
                    if (!(comp is ICanvasRaycastFilter filter) || (comp is Behaviour b && !b.enabled)) continue;
                    if (comp is CanvasGroup g) { if (ignoreGroups) continue; if (g.ignoreParentGroups) ignoreGroups = true; }
                    if (!filter.IsRaycastLocationValid(sp, eventCamera)) return false;
                }
                if (stop) break;
            }
            return true;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [NonSerialized] protected bool m_ShouldRecalculateStencil = true;
        [NonSerialized] protected Material m_MaskMaterial;
        [NonSerialized] protected int m_StencilValue;
        [SerializeField] bool m_Maskable = true;
        public bool maskable => m_Maskable;

        public virtual Material GetModifiedMaterial(Material baseMaterial)
        {
            if (m_ShouldRecalculateStencil)
            {
                var root = MaskUtilities.FindRootSortOverrideCanvas(transform);
                m_StencilValue = maskable ? MaskUtilities.GetStencilDepth(transform, root) : 0;
                m_ShouldRecalculateStencil = false;
            }
            return baseMaterial;
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        // The sprite's pixel size (pixels per unit 100, reference pixels per unit 100).
        public void SetNativeSize()
        {
            var s = m_Sprite;
            if (s == null) return;
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour, ICanvasRaycastFilter
    {
        public RectTransform rectTransform => transform as RectTransform;
        public Graphic graphic => GetComponent<Graphic>();
        public virtual bool MaskEnabled() => IsActive() && graphic != null;
        // Children of a mask are hit only inside it.
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
            => !isActiveAndEnabled || RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
    }

    public static class MaskUtilities
    {
        // The nearest canvas above that overrides sorting, else the outermost canvas.
        public static Transform FindRootSortOverrideCanvas(Transform start)
        {
            Canvas found = null;
            for (var t = start; t != null; t = t.parent)
            {
                var c = t.GetComponent<Canvas>();
                if (c == null || !c.isActiveAndEnabled) continue;
                found = c;
                if (c.overrideSorting) break;
            }
            return found != null ? found.transform : null;
        }

        // How many enabled masks enclose transform (not counting its own), up to stopAfter.
        public static int GetStencilDepth(Transform transform, Transform stopAfter)
        {
            int depth = 0;
            if (transform == stopAfter) return depth;
            for (var t = transform.parent; t != null; t = t.parent)
            {
                foreach (var m in t.GetComponents<Mask>())
                    if (m != null && m.MaskEnabled() && m.graphic.IsActive()) { ++depth; break; }
                if (t == stopAfter) break;
            }
            return depth;
        }
    }

    // Without a renderer there is no stencil shader to configure: Add hands back the base material, as Unity does
    // for a material that lacks the stencil properties.
    public static class StencilMaterial
    {
        public static Material Add(Material baseMat, int stencilID, StencilOp operation, CompareFunction compareFunction, ColorWriteMask colorWriteMask, int readMask, int writeMask) => baseMat;
        public static void Remove(Material customMat) { }
    }
}
