// Part of the Unity stand-in: UnityEngine.UI as plain state (Graphic, Image, Text, Button, Toggle, Slider, ScrollRect, layout groups).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        /// <summary>
        /// An empty body: Unity's VertexHelper.Clear empties its vertex and index lists.
        /// </summary>
        public void Clear() { }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color m_Color = Color.white;
        public bool m_RaycastTarget = true;
        public Material m_Material;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public virtual Material material { get => m_Material; set => m_Material = value; }
        public RectTransform rectTransform => transform as RectTransform;
        public virtual void SetNativeSize() { }
        protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite m_Sprite;
        public float m_FillAmount = 1f;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        /// <summary>No-op: placeholder sprites have no size.</summary>
        public override void SetNativeSize() { }
    }

    public class Text : MaskableGraphic
    {
        public string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Selectable : UIBehaviour
    {
        public bool m_Interactable = true;
        /// <summary>
        /// Unity's IsInteractable checks the flag together with any parent CanvasGroup that blocks
        /// interaction, and not the active state; here only the flag and isActiveAndEnabled count.
        /// </summary>
        public bool IsInteractable() => m_Interactable && isActiveAndEnabled;
    }

    public class Button : Selectable
    {
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool m_AllowSwitchOff;
        [NonSerialized] internal readonly List<Toggle> m_Toggles = new List<Toggle>();
        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }
        internal void NotifyToggleOn(Toggle on) { foreach (var t in m_Toggles.ToArray()) if (t && t != on && t.isOn) t.isOn = false; }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public bool m_IsOn;
        public ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [NonSerialized] ToggleGroup m_Registered;

        public ToggleGroup group
        {
            get => m_Group;
            set { m_Group = value; Register(); if (m_IsOn && m_Group) m_Group.NotifyToggleOn(this); }
        }
        void Register()
        {
            if (m_Registered == m_Group) return;
            if (m_Registered) m_Registered.m_Toggles.Remove(this);
            m_Registered = m_Group;
            if (m_Group && !m_Group.m_Toggles.Contains(this)) m_Group.m_Toggles.Add(this);
        }
        /// <summary>Setting a different value fires onValueChanged; a toggle turned on switches the others of its group off.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                Register();
                if (m_IsOn == value) return;
                if (!value && m_Group && !m_Group.allowSwitchOff && !OtherOn()) return;
                m_IsOn = value;
                if (value && m_Group) m_Group.NotifyToggleOn(this);
                onValueChanged.Invoke(m_IsOn);
            }
        }
        bool OtherOn() { foreach (var t in m_Group.m_Toggles) if (t && t != this && t.m_IsOn) return true; return false; }
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) isOn = !isOn; }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public float m_MinValue, m_MaxValue = 1f, m_Value;
        public bool m_WholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();
        public float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value, true); }
        void Set(float v, bool notify)
        {
            float lo = Math.Min(m_MinValue, m_MaxValue), hi = Math.Max(m_MinValue, m_MaxValue);
            float nv = Mathf.Clamp(v, lo, hi);
            if (m_WholeNumbers) nv = Mathf.Round(nv);
            if (m_Value == nv) return;
            m_Value = nv;
            if (notify) onValueChanged.Invoke(nv);
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        /// <summary>
        /// The value is stored as a number and reported at once. Unity derives it from the content
        /// and viewport bounds, moves the content when it is set, and fires onValueChanged from
        /// LateUpdate.
        /// </summary>
        public float verticalNormalizedPosition { get => m_NormalizedPosition.y; set => SetNormalized(new Vector2(m_NormalizedPosition.x, value)); }
        /// <summary>Positions are kept in 0..1; a change fires onValueChanged.</summary>
        void SetNormalized(Vector2 p)
        {
            p = new Vector2(Mathf.Clamp01(p.x), Mathf.Clamp01(p.y));
            if (p.x == m_NormalizedPosition.x && p.y == m_NormalizedPosition.y) return;
            m_NormalizedPosition = p;
            onValueChanged.Invoke(p);
        }
        public void StopMovement() { velocity = Vector2.zero; }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    /// <summary>
    /// An empty body: unlike Unity's GridLayoutGroup, this one never positions or sizes its
    /// children.
    /// </summary>
    public class GridLayoutGroup : LayoutGroup
    {
    }

}

