// Stand-in for Unity (UnityEngine.EventSystems): event data, handler interfaces, ExecuteEvents, raycasters and the
// EventSystem, which also does the StandaloneInputModule's mouse handling from Input. Not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Imitates Unity's event system, with the standalone input module's mouse handling folded into
    /// EventSystem.Update: it handles only the left button and sends down, up, click and drag
    /// events, but no enter, exit, scroll or touch events.
    /// </summary>
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here; Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Unity's InputButton also has Right and Middle.
        /// </summary>
        public enum InputButton { Left = 0 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public bool useDragThreshold { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }
        public Camera pressEventCamera => pointerPressRaycast.module != null ? pointerPressRaycast.module.eventCamera : null;
        public bool IsPointerMoving() => delta.sqrMagnitude > 0f;
    }

    public struct RaycastResult
    {
        GameObject m_GameObject;
        public GameObject gameObject { get => m_GameObject; set => m_GameObject = value; }
        public BaseRaycaster module;
        public float distance, index;
        public int depth, sortingOrder;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> s_All = new List<BaseRaycaster>();
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public abstract Camera eventCamera { get; }
        public virtual int sortOrderPriority => int.MinValue;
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
        }

        [SerializeField] int m_DragThreshold = 10;
        PointerEventData m_Pointer;
        readonly List<RaycastResult> m_Hits = new List<RaycastResult>();

        protected override void OnEnable() { base.OnEnable(); if (!s_Systems.Contains(this)) s_Systems.Add(this); }
        protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }

        // The selected object (a pressed Selectable), which keyboard input goes to.
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>
        /// Only stores the object here; Unity also sends deselect to the old selection and select
        /// to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            BaseRaycaster.s_All.RemoveAll(r => r == null);
            foreach (var r in BaseRaycaster.s_All.ToArray())
                if (r != null && r.IsActive()) r.Raycast(eventData, raycastResults);
            var sorted = raycastResults.OrderBy(x => x, Comparer<RaycastResult>.Create(Compare)).ToList();
            raycastResults.Clear(); raycastResults.AddRange(sorted);
        }

        /// <summary>
        /// Between different raycasters, Unity's comparer also checks camera depth and render order
        /// priority, and it checks sorting layer before sorting order; this one skips those steps.
        /// </summary>
        static int Compare(RaycastResult a, RaycastResult b)
        {
            if (a.module != b.module && a.module.sortOrderPriority != b.module.sortOrderPriority)
                return b.module.sortOrderPriority.CompareTo(a.module.sortOrderPriority);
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
            p.delta = pos - p.position;
            p.position = pos;
            p.button = PointerEventData.InputButton.Left;
            // Unity's input module raycasts every frame; here a still pointer with no button
            // change skips the raycast and keeps the last hit.
            if (!down && !up && !p.IsPointerMoving()) return; // nothing changed since the last frame
            RaycastAll(p, m_Hits);
            p.pointerCurrentRaycast = m_Hits.FirstOrDefault(h => h.gameObject != null);
            GameObject over = p.pointerCurrentRaycast.gameObject;
            if (down) Press(p, over);
            if (up) Release(p, over);
            Drag(p);
        }

        void Press(PointerEventData p, GameObject over)
        {
            p.eligibleForClick = true; p.delta = Vector2.zero; p.dragging = false; p.useDragThreshold = true;
            p.pressPosition = p.position; p.pointerPressRaycast = p.pointerCurrentRaycast;
            SetSelectedGameObject(null); // a press elsewhere deselects; a Selectable pressed selects itself
            var pressed = ExecuteEvents.ExecuteHierarchy(over, p, ExecuteEvents.pointerDownHandler);
            if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            p.pointerPress = pressed;
            p.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
            if (p.pointerDrag != null) ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.initializePotentialDrag);
        }

        void Release(PointerEventData p, GameObject over)
        {
            ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerUpHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            // When no click fires and a drag is under way, Unity sends a drop event up from the
            // object under the pointer; this stub sends none.
            if (p.pointerPress != null && p.pointerPress == clickHandler && p.eligibleForClick)
                ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerClickHandler);
            p.eligibleForClick = false; p.pointerPress = null;
            if (p.pointerDrag != null && p.dragging) ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.endDragHandler);
            p.dragging = false; p.pointerDrag = null;
        }

        void Drag(PointerEventData p)
        {
            // Unity also skips this while the cursor is locked; the stub does not check the lock.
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
                p.eligibleForClick = false; p.pointerPress = null;
            }
            ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.dragHandler);
        }
    }
}
