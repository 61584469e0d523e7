// Part of the Unity stand-in: UnityEngine.EventSystems (EventSystem.RaycastAll over UI graphics, pointer data, handler interfaces).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Finds UI graphics under a pointer by testing each active Graphic's rectangle around its
    /// transform position, and supplies an EventSystem even when the scene has none.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public interface IEventSystemHandler { }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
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
            // Assigning current is ignored in this stub, unlike Unity, where an EventSystem
            // assigned here becomes current.
            set { }
        }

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
                raycastResults.Add(new RaycastResult { gameObject = hits[i] });
        }
    }
}
