// Stand-in for Unity (UnityEngine.EventSystems): event data, handler interfaces, ExecuteEvents, raycasters and the
// EventSystem, which also does the StandaloneInputModule's mouse handling from Input. Not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
        public bool IsDestroyed() => this == null;
    }

    public class BaseEventData
    {
        protected EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        public bool used { get; private set; }
        public void Use() => used = true;
        public virtual void Reset() => used = false;
        public GameObject selectedObject
        {
            get => m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null;
            set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value, this); }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { pointerId = -1; }
        GameObject m_PointerPress;
        public GameObject pointerEnter { get; set; }
        public GameObject lastPress { get; private set; }
        public GameObject pointerPress { get => m_PointerPress; set { if (m_PointerPress == value) return; lastPress = m_PointerPress; m_PointerPress = value; } }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public List<GameObject> hovered = new List<GameObject>();
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public bool useDragThreshold { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }
        public Camera enterEventCamera => pointerCurrentRaycast.module != null ? pointerCurrentRaycast.module.eventCamera : null;
        public Camera pressEventCamera => pointerPressRaycast.module != null ? pointerPressRaycast.module.eventCamera : null;
        public bool IsPointerMoving() => delta.sqrMagnitude > 0f;
    }

    public struct RaycastResult
    {
        GameObject m_GameObject;
        public GameObject gameObject { get => m_GameObject; set => m_GameObject = value; }
        public BaseRaycaster module;
        public float distance, index;
        public int depth, sortingLayer, sortingOrder, displayIndex;
        public Vector3 worldPosition, worldNormal;
        public Vector2 screenPosition;
        public bool isValid => module != null && gameObject != null;
        public void Clear() => this = default;
        public override string ToString() => isValid ? "Name: " + gameObject.name + "\nmodule: " + module + "\ndistance: " + distance + "\nindex: " + index + "\ndepth: " + depth + "\nsortingOrder: " + sortingOrder : "";
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> s_All = new List<BaseRaycaster>();
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public abstract Camera eventCamera { get; }
        public virtual int sortOrderPriority => int.MinValue;
        public virtual int renderOrderPriority => int.MinValue;
        protected override void OnEnable() { base.OnEnable(); if (!s_All.Contains(this)) s_All.Add(this); }
        protected override void OnDisable() { s_All.Remove(this); base.OnDisable(); }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static T ValidateEventData<T>(BaseEventData data) where T : class
            => data as T ?? throw new ArgumentException("Invalid type: " + data?.GetType() + " passed to event expecting " + typeof(T));
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, e) => h.OnPointerDown(ValidateEventData<PointerEventData>(e));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, e) => h.OnPointerUp(ValidateEventData<PointerEventData>(e));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick(ValidateEventData<PointerEventData>(e));
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, e) => h.OnPointerEnter(ValidateEventData<PointerEventData>(e));
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, e) => h.OnPointerExit(ValidateEventData<PointerEventData>(e));
        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } = (h, e) => h.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(e));
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, e) => h.OnBeginDrag(ValidateEventData<PointerEventData>(e));
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, e) => h.OnDrag(ValidateEventData<PointerEventData>(e));
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, e) => h.OnEndDrag(ValidateEventData<PointerEventData>(e));

        // Components of go that implement T and are active and enabled.
        static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            var list = new List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (var c in go.GetComponents<Component>())
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(h);
            return list;
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = Handlers<T>(target);
            foreach (var h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            if (root == null) return null;
            var chain = new List<GameObject>();
            for (var t = root.transform; t != null; t = t.parent) chain.Add(t.gameObject);
            foreach (var go in chain) if (Execute(go, eventData, callbackFunction)) return go;
            return null;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => Handlers<T>(go).Count > 0;

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            if (root == null) return null;
            for (var t = root.transform; t != null; t = t.parent) if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        public static EventSystem current
        {
            get { s_Systems.RemoveAll(s => s == null); return s_Systems.Count > 0 ? s_Systems[0] : null; }
            set { if (s_Systems.Remove(value)) s_Systems.Insert(0, value); }
        }

        [SerializeField] int m_DragThreshold = 10;
        public int pixelDragThreshold { get => m_DragThreshold; set => m_DragThreshold = value; }
        GameObject m_Selected;
        PointerEventData m_Pointer;
        readonly List<RaycastResult> m_Hits = new List<RaycastResult>();

        public GameObject currentSelectedGameObject => m_Selected;
        public void SetSelectedGameObject(GameObject selected) => m_Selected = selected;
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) => m_Selected = selected;
        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        public bool IsPointerOverGameObject(int pointerId) => m_Pointer != null && m_Pointer.pointerEnter != null;

        protected override void OnEnable() { base.OnEnable(); if (!s_Systems.Contains(this)) s_Systems.Add(this); }
        protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            BaseRaycaster.s_All.RemoveAll(r => r == null);
            foreach (var r in BaseRaycaster.s_All.ToArray())
                if (r != null && r.IsActive()) r.Raycast(eventData, raycastResults);
            var sorted = raycastResults.OrderBy(x => x, Comparer<RaycastResult>.Create(Compare)).ToList();
            raycastResults.Clear(); raycastResults.AddRange(sorted);
        }

        static int Compare(RaycastResult a, RaycastResult b)
        {
            if (a.module != b.module)
            {
                if (a.module.sortOrderPriority != b.module.sortOrderPriority) return b.module.sortOrderPriority.CompareTo(a.module.sortOrderPriority);
                if (a.module.renderOrderPriority != b.module.renderOrderPriority) return b.module.renderOrderPriority.CompareTo(a.module.renderOrderPriority);
            }
            if (a.sortingLayer != b.sortingLayer) return b.sortingLayer.CompareTo(a.sortingLayer);
            if (a.sortingOrder != b.sortingOrder) return b.sortingOrder.CompareTo(a.sortingOrder);
            // depth is comparable only within one root canvas
            if (a.depth != b.depth && a.module is GraphicRaycaster ga && b.module is GraphicRaycaster gb && ga.RootCanvas == gb.RootCanvas)
                return b.depth.CompareTo(a.depth);
            if (a.distance != b.distance) return a.distance.CompareTo(b.distance);
            return a.index.CompareTo(b.index);
        }

        // The standalone input module's mouse handling (left button), once a frame.
        protected virtual void Update()
        {
            if (current != this) return;
            bool down = Input.GetMouseButtonDown(0), up = Input.GetMouseButtonUp(0);
            Vector2 pos = Input.mousePosition;
            var p = m_Pointer ??= new PointerEventData(this) { position = pos };
            p.Reset();
            p.delta = pos - p.position;
            p.position = pos;
            p.button = PointerEventData.InputButton.Left;
            if (!down && !up && !p.IsPointerMoving()) return; // nothing changed since the last frame
            RaycastAll(p, m_Hits);
            p.pointerCurrentRaycast = m_Hits.FirstOrDefault(h => h.gameObject != null);
            GameObject over = p.pointerCurrentRaycast.gameObject;
            if (down) Press(p, over);
            if (up) Release(p, over);
            EnterExit(p, over);
            Drag(p);
        }

        void Press(PointerEventData p, GameObject over)
        {
            p.eligibleForClick = true; p.delta = Vector2.zero; p.dragging = false; p.useDragThreshold = true;
            p.pressPosition = p.position; p.pointerPressRaycast = p.pointerCurrentRaycast;
            var pressed = ExecuteEvents.ExecuteHierarchy(over, p, ExecuteEvents.pointerDownHandler);
            if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            float time = Time.unscaledTime;
            if (pressed == p.lastPress && time - p.clickTime < 0.3f) ++p.clickCount; else p.clickCount = 1;
            p.clickTime = time;
            p.pointerPress = pressed;
            p.rawPointerPress = over;
            p.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
            if (p.pointerDrag != null) ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.initializePotentialDrag);
        }

        void Release(PointerEventData p, GameObject over)
        {
            ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerUpHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (p.pointerPress != null && p.pointerPress == clickHandler && p.eligibleForClick)
                ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerClickHandler);
            p.eligibleForClick = false; p.pointerPress = null; p.rawPointerPress = null;
            if (p.pointerDrag != null && p.dragging) ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.endDragHandler);
            p.dragging = false; p.pointerDrag = null;
            if (over != p.pointerEnter) { EnterExit(p, null); EnterExit(p, over); }
        }

        void Drag(PointerEventData p)
        {
            if (!p.IsPointerMoving() || p.pointerDrag == null) return;
            if (!p.dragging && (!p.useDragThreshold || (p.pressPosition - p.position).sqrMagnitude >= (float)m_DragThreshold * m_DragThreshold))
            {
                ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.beginDragHandler);
                p.dragging = true;
            }
            if (!p.dragging) return;
            if (p.pointerPress != p.pointerDrag)
            {
                ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerUpHandler);
                p.eligibleForClick = false; p.pointerPress = null; p.rawPointerPress = null;
            }
            ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.dragHandler);
        }

        static void EnterExit(PointerEventData p, GameObject target)
        {
            if (target == null || p.pointerEnter == null)
            {
                foreach (var h in p.hovered.ToArray()) ExecuteEvents.Execute(h, p, ExecuteEvents.pointerExitHandler);
                p.hovered.Clear();
                if (target == null) { p.pointerEnter = null; return; }
            }
            if (p.pointerEnter == target) return;
            Transform common = null;
            if (p.pointerEnter != null)
                for (var t1 = p.pointerEnter.transform; t1 != null && common == null; t1 = t1.parent)
                    for (var t2 = target.transform; t2 != null; t2 = t2.parent) if (t1 == t2) { common = t1; break; }
            if (p.pointerEnter != null)
                for (var t = p.pointerEnter.transform; t != null && t != common; t = t.parent)
                { ExecuteEvents.Execute(t.gameObject, p, ExecuteEvents.pointerExitHandler); p.hovered.Remove(t.gameObject); }
            p.pointerEnter = target;
            for (var t = target.transform; t != null && t != common; t = t.parent)
            { ExecuteEvents.Execute(t.gameObject, p, ExecuteEvents.pointerEnterHandler); p.hovered.Add(t.gameObject); }
        }
    }
}
