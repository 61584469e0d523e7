// Part of the Unity stand-in: UnityEngine.UI as plain state (Graphic, Image, Text, Button, Toggle, Slider, ScrollRect, layout groups).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper : IDisposable
    {
        readonly List<Vector3> m_Positions = new List<Vector3>();
        public int currentVertCount => m_Positions.Count;
        public int currentIndexCount { get; private set; }
        public void Clear() { m_Positions.Clear(); currentIndexCount = 0; }
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) => m_Positions.Add(position);
        public void AddTriangle(int idx0, int idx1, int idx2) => currentIndexCount += 3;
        public void Dispose() { }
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
        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { }
        protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
        public Sprite m_Sprite;
        public Type m_Type;
        public FillMethod m_FillMethod = FillMethod.Radial360;
        public float m_FillAmount = 1f;
        public bool m_PreserveAspect;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Sprite overrideSprite { get => m_Sprite; set => m_Sprite = value; }
        public Type type { get => m_Type; set => m_Type = value; }
        public FillMethod fillMethod { get => m_FillMethod; set => m_FillMethod = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public bool preserveAspect { get => m_PreserveAspect; set => m_PreserveAspect = value; }
        /// <summary>No-op: placeholder sprites have no size.</summary>
        public override void SetNativeSize() { }
    }

    public class Text : MaskableGraphic
    {
        public string m_Text = "";
        public int m_FontSize = 14;
        public bool supportRichText = true;
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public float preferredWidth => m_Text.Length * m_FontSize * 0.5f;
        public float preferredHeight => m_FontSize * 1.2f;
    }

    public class Selectable : UIBehaviour
    {
        public bool m_Interactable = true;
        public Graphic m_TargetGraphic;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Graphic targetGraphic { get => m_TargetGraphic; set => m_TargetGraphic = value; }
        public bool IsInteractable() => m_Interactable && isActiveAndEnabled;
        public virtual void Select() { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        /// <summary>What a click does: onClick, when the button is active, enabled and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) m_OnClick.Invoke(); }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool m_AllowSwitchOff;
        [NonSerialized] internal readonly List<Toggle> m_Toggles = new List<Toggle>();
        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }
        public bool AnyTogglesOn() { foreach (var t in m_Toggles) if (t && t.isOn) return true; return false; }
        public void SetAllTogglesOff() { foreach (var t in m_Toggles.ToArray()) if (t) t.isOn = false; }
        internal void NotifyToggleOn(Toggle on) { foreach (var t in m_Toggles.ToArray()) if (t && t != on && t.isOn) t.isOn = false; }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public bool m_IsOn;
        public ToggleGroup m_Group;
        public Graphic graphic;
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
        public void SetIsOnWithoutNotify(bool value) { m_IsOn = value; }
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) isOn = !isOn; }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }
        public float m_MinValue, m_MaxValue = 1f, m_Value;
        public bool m_WholeNumbers;
        public Direction direction;
        public RectTransform fillRect, handleRect;
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, false); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, false); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value, false); } }
        public float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value, true); }
        public float normalizedValue
        {
            get => Mathf.Approximately(m_MinValue, m_MaxValue) ? 0 : Mathf.InverseLerp(m_MinValue, m_MaxValue, value);
            set => this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value);
        }
        public void SetValueWithoutNotify(float v) => Set(v, false);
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
        public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
        public RectTransform content, viewport;
        public bool horizontal = true, vertical = true, inertia = true;
        public MovementType movementType = MovementType.Elastic;
        public float decelerationRate = 0.135f, scrollSensitivity = 1f, elasticity = 0.1f;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        public float horizontalNormalizedPosition { get => m_NormalizedPosition.x; set => SetNormalized(new Vector2(value, m_NormalizedPosition.y)); }
        public float verticalNormalizedPosition { get => m_NormalizedPosition.y; set => SetNormalized(new Vector2(m_NormalizedPosition.x, value)); }
        public Vector2 normalizedPosition { get => m_NormalizedPosition; set => SetNormalized(value); }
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

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing = Vector2.zero;
        public Corner startCorner;
        public Axis startAxis;
        public Constraint constraint;
        public int constraintCount = 2;
    }

}

