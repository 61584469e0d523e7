// Part of the Unity stand-in: UnityEngine.EventSystems (EventSystem.RaycastAll over UI graphics, pointer data, handler interfaces).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        public bool used { get; private set; }
        public void Use() => used = true;
        public GameObject selectedObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public float distance;
        public int index;
        public int depth;
        public Vector2 screenPosition;
        public Vector3 worldPosition;
        public bool isValid => gameObject != null;
        public void Clear() => this = default;
        public override string ToString() => "Name: " + (gameObject != null ? gameObject.name : "null") + "\nindex: " + index;
    }

    /// <summary>EventSystem.current is the enabled one in the scene, else a detached stand-in instance (always available).</summary>
    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Fallback;
        internal static void ResetState() { s_Fallback = null; }
        public static EventSystem current
        {
            get
            {
                var inScene = Engine.FindObjectsOfType(typeof(EventSystem)).Cast<EventSystem>().FirstOrDefault(e => e.isActiveAndEnabled);
                if (inScene != null) return inScene;
                if ((object)s_Fallback == null) s_Fallback = new EventSystem { m_Name = "EventSystem" };
                return s_Fallback;
            }
            set { }
        }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        public bool IsPointerOverGameObject() => false;

        /// <summary>Every enabled, active, raycastTarget Graphic whose world rectangle (position ± sizeDelta*lossyScale/2)
        /// contains the camera world point of eventData.position; topmost (last drawn) first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            Vector2 sp = eventData.position;
            var world = new Vector2(sp.x - Screen.width / 2f, sp.y - Screen.height / 2f);
            var hits = new List<GameObject>();
            foreach (var go in Engine.SceneObjectsInOrder())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.m_Components)
                {
                    if (!(c is Graphic g) || g.IsDead || !g.enabled || !g.raycastTarget) continue;
                    var t = go.transform;
                    Vector3 p = t.position;
                    Vector2 size = t is RectTransform rt ? rt.sizeDelta : Vector2.zero;
                    Vector3 s = t.lossyScale;
                    float hw = Math.Abs(size.x * s.x) / 2f, hh = Math.Abs(size.y * s.y) / 2f;
                    if (Math.Abs(world.x - p.x) <= hw && Math.Abs(world.y - p.y) <= hh) { hits.Add(go); break; }
                }
            }
            hits.Reverse();
            for (int i = 0; i < hits.Count; i++)
                raycastResults.Add(new RaycastResult { gameObject = hits[i], index = i, depth = hits.Count - i, screenPosition = sp, worldPosition = new Vector3(world.x, world.y, 0) });
        }
    }
}
