// Stand-in for Unity UI (Unity is not rebuilt): UnityEngine.UI controls — Selectable, Button, Toggle, ToggleGroup,
// Slider, Scrollbar, ScrollRect, InputField. State and events work (a click, a value change, a text change fire the
// events); there is no visual transition, no layout and no keyboard. A test clicks with button.onClick.Invoke() or,
// honouring interactable, with button.OnPointerClick(null) / ExecuteEvents.Execute(go, data, ExecuteEvents.pointerClickHandler).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Imitates the Unity UI selectable controls and their value structs, keeping state in fields
    /// and firing each control's events synchronously when a value really changes. Toggles register
    /// with their ToggleGroup, which switches the other members off whenever one turns on, and
    /// ScrollRect copies its positions into its scrollbars without notifying them. Active
    /// selectables are kept in a shared static list for as long as they are enabled.
    /// </summary>
    [Serializable]
    public struct ColorBlock : IEquatable<ColorBlock>
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = new Color(1f, 1f, 1f, 1f),
            highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
            pressedColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f),
            selectedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
            disabledColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 0.5019608f),
            colorMultiplier = 1f,
            fadeDuration = 0.1f,
        };

        public bool Equals(ColorBlock other) =>
            normalColor == other.normalColor && highlightedColor == other.highlightedColor &&
            pressedColor == other.pressedColor && selectedColor == other.selectedColor &&
            disabledColor == other.disabledColor && colorMultiplier == other.colorMultiplier &&
            fadeDuration == other.fadeDuration;

        public override bool Equals(object obj) => obj is ColorBlock other && Equals(other);
        public override int GetHashCode() => normalColor.GetHashCode() ^ pressedColor.GetHashCode();
        public static bool operator ==(ColorBlock a, ColorBlock b) => a.Equals(b);
        public static bool operator !=(ColorBlock a, ColorBlock b) => !a.Equals(b);
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite selectedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        public Mode mode { get; set; }
        public bool wrapAround { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }

        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    public class Selectable : UIBehaviour,
        IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler,
        ISelectHandler, IDeselectHandler
    {
        public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }

        private static readonly List<Selectable> s_Selectables = new List<Selectable>();
        public static Selectable[] allSelectablesArray => s_Selectables.ToArray();
        public static int allSelectableCount => s_Selectables.Count;

        private bool m_Interactable = true;
        private Graphic m_TargetGraphic;

        public Navigation navigation { get; set; } = Navigation.defaultNavigation;
        public Transition transition { get; set; } = Transition.ColorTint;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public SpriteState spriteState { get; set; }
        public AnimationTriggers animationTriggers { get; set; } = new AnimationTriggers();

        public Graphic targetGraphic
        {
            get => m_TargetGraphic;
            set => m_TargetGraphic = value;
        }

        public bool interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
            }
        }

        /// <summary>The target graphic as an Image.</summary>
        public Image image
        {
            get => m_TargetGraphic as Image;
            set => m_TargetGraphic = value;
        }

        public Animator animator => GetComponent<Animator>();

        protected bool isPointerInside { get; private set; }
        protected bool isPointerDown { get; private set; }
        protected bool hasSelection { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Selectables.Contains(this)) s_Selectables.Add(this);
        }

        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            isPointerInside = isPointerDown = hasSelection = false;
            base.OnDisable();
        }

        /// <summary>interactable, and every CanvasGroup above allows interaction.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            // Every ancestor is checked and ignoreParentGroups is never read, unlike Unity, which
            // stops walking up at a group that ignores parent groups.
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group == null) continue;
                if (group.enabled && !group.interactable) return false;
            }
            return true;
        }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// These return the explicit selectOn fields in every navigation mode, so with the default
        /// Automatic mode they give null unless set, unlike Unity, which searches for the nearest
        /// selectable in that direction; OnMove does nothing at all.
        /// </summary>
        public Selectable FindSelectableOnLeft() => navigation.selectOnLeft;
        public Selectable FindSelectableOnRight() => navigation.selectOnRight;
        public Selectable FindSelectableOnUp() => navigation.selectOnUp;
        public Selectable FindSelectableOnDown() => navigation.selectOnDown;

        public virtual void OnMove(AxisEventData eventData) { }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // Selection happens even when the navigation mode is None, which Unity skips, and null
            // data is accepted where Unity would throw.
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable()) Select();
            isPointerDown = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
        }

        public virtual void OnPointerEnter(PointerEventData eventData) => isPointerInside = true;
        public virtual void OnPointerExit(PointerEventData eventData) => isPointerInside = false;
        public virtual void OnSelect(BaseEventData eventData) => hasSelection = true;
        public virtual void OnDeselect(BaseEventData eventData) => hasSelection = false;
    }

    [Serializable]
    public class AnimationTriggers
    {
        public string normalTrigger { get; set; } = "Normal";
        public string highlightedTrigger { get; set; } = "Highlighted";
        public string pressedTrigger { get; set; } = "Pressed";
        public string selectedTrigger { get; set; } = "Selected";
        public string disabledTrigger { get; set; } = "Disabled";
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick
        {
            get => m_OnClick;
            set => m_OnClick = value;
        }

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        /// <summary>A left click (or null data) on an active, interactable button invokes onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler, ICanvasElement
    {
        public enum ToggleTransition { None = 0, Fade = 1 }
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;
        private ToggleGroup m_Group;

        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                if (m_Group == value) return;
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null && IsActive())
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn) m_Group.NotifyToggleOn(this);
                }
            }
        }

        /// <summary>Setting a different value fires onValueChanged (and, in a group, turns the others off).</summary>
        public bool isOn
        {
            get => m_IsOn;
            set => Set(value, true);
        }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                // In a group that does not allow "all off", the last toggle on stays on.
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            PlayEffect();
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        private void PlayEffect()
        {
            if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Group != null)
            {
                m_Group.RegisterToggle(this);
                if (m_IsOn && m_Group.isActiveAndEnabled) m_Group.NotifyToggleOn(this);
            }
            PlayEffect();
        }

        protected override void OnDisable()
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            base.OnDisable();
        }

        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();

        public virtual void Rebuild(CanvasUpdate executing) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
    }

    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);

        /// <summary>Turns every other toggle of the group off.</summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            // A toggle that is not registered in this group is not rejected here, unlike Unity,
            // which throws an ArgumentException.
            foreach (var t in m_Toggles.ToArray())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false;
                else t.SetIsOnWithoutNotify(false);
            }
        }

        /// <summary>
        /// Nothing in this stub calls this on its own, unlike Unity's group, which runs it itself
        /// when it is enabled and starts; a test has to call it.
        /// </summary>
        public void EnsureValidState()
        {
            if (!allowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0) m_Toggles[0].isOn = true;
        }

        public bool AnyTogglesOn() => m_Toggles.Exists(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => m_Toggles.FindAll(t => t.isOn);
        public Toggle GetFirstActiveToggle() => m_Toggles.Find(t => t.isOn);

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool old = allowSwitchOff;
            allowSwitchOff = true;
            foreach (var t in m_Toggles.ToArray())
            {
                if (sendCallback) t.isOn = false;
                else t.SetIsOnWithoutNotify(false);
            }
            allowSwitchOff = old;
        }
    }

    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler, ICanvasElement
    {
        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private bool m_WholeNumbers;
        protected float m_Value;

        public RectTransform fillRect { get; set; }
        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; } = Direction.LeftToRight;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value, true); } }

        /// <summary>Kept between minValue and maxValue (rounded when wholeNumbers); a change fires onValueChanged.</summary>
        public virtual float value
        {
            get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value;
            set => Set(value, true);
        }

        public float normalizedValue
        {
            get => Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, value);
            set => this.value = Mathf.Lerp(minValue, maxValue, value);
        }

        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        private float ClampValue(float input)
        {
            float lo = Mathf.Min(m_MinValue, m_MaxValue), hi = Mathf.Max(m_MinValue, m_MaxValue);
            float v = Mathf.Clamp(input, lo, hi);
            return m_WholeNumbers ? Mathf.Round(v) : v;
        }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float v = ClampValue(input);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }

        public void SetDirection(Direction direction, bool includeRectLayouts) => this.direction = direction;

        /// <summary>
        /// Dragging leaves the value unchanged, unlike Unity, which moves the value to the pointer;
        /// set value or normalizedValue directly.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { if (eventData != null) eventData.useDragThreshold = false; }

        public virtual void Rebuild(CanvasUpdate executing) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
    }

    public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler, ICanvasElement
    {
        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        private float m_Value;
        private float m_Size = 0.2f;
        private int m_NumberOfSteps;

        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; } = Direction.LeftToRight;
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

        /// <summary>0..1 (snapped to numberOfSteps when above 1); a change fires onValueChanged.</summary>
        public float value
        {
            get
            {
                float v = m_Value;
                if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
                return v;
            }
            set => Set(value, true);
        }

        public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }
        public int numberOfSteps { get => m_NumberOfSteps; set { m_NumberOfSteps = value; Set(m_Value, true); } }

        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float current = value;
            m_Value = Mathf.Clamp01(input);
            if (current == value) return;
            if (sendCallback) onValueChanged.Invoke(value);
        }

        public void SetDirection(Direction direction, bool includeRectLayouts) => this.direction = direction;

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { if (eventData != null) eventData.useDragThreshold = false; }

        public virtual void Rebuild(CanvasUpdate executing) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
    }

    /// <summary>
    /// Keeps its settings and its normalized position (as set; 0..1 per axis); no content moves and nothing is laid out.
    /// Setting a position that differs fires onValueChanged with the new normalizedPosition.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour,
        IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler, ICanvasElement
    {
        public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
        public enum ScrollbarVisibility { Permanent = 0, AutoHide = 1, AutoHideAndExpandViewport = 2 }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        private float m_HorizontalNormalizedPosition;
        private float m_VerticalNormalizedPosition = 1f;

        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float elasticity { get; set; } = 0.1f;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public RectTransform viewport { get; set; }
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
        public float horizontalScrollbarSpacing { get; set; }
        public float verticalScrollbarSpacing { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public Vector2 velocity { get; set; }

        public Vector2 normalizedPosition
        {
            get => new Vector2(m_HorizontalNormalizedPosition, m_VerticalNormalizedPosition);
            set
            {
                bool changed = m_HorizontalNormalizedPosition != value.x || m_VerticalNormalizedPosition != value.y;
                m_HorizontalNormalizedPosition = value.x;
                m_VerticalNormalizedPosition = value.y;
                if (changed) ValueChanged();
            }
        }

        public float horizontalNormalizedPosition
        {
            get => m_HorizontalNormalizedPosition;
            set
            {
                if (m_HorizontalNormalizedPosition == value) return;
                m_HorizontalNormalizedPosition = value;
                ValueChanged();
            }
        }

        public float verticalNormalizedPosition
        {
            get => m_VerticalNormalizedPosition;
            set
            {
                if (m_VerticalNormalizedPosition == value) return;
                m_VerticalNormalizedPosition = value;
                ValueChanged();
            }
        }

        /// <summary>
        /// onValueChanged fires here, at once from the setter, with the stored position not clamped
        /// to content bounds, unlike Unity, which moves the content and invokes the event from
        /// LateUpdate when the content position changed.
        /// </summary>
        private void ValueChanged()
        {
            if (horizontalScrollbar != null) horizontalScrollbar.SetValueWithoutNotify(m_HorizontalNormalizedPosition);
            if (verticalScrollbar != null) verticalScrollbar.SetValueWithoutNotify(m_VerticalNormalizedPosition);
            onValueChanged.Invoke(normalizedPosition);
        }

        public virtual void StopMovement() => velocity = Vector2.zero;

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => velocity = Vector2.zero;
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnScroll(PointerEventData eventData) { }

        public virtual void Rebuild(CanvasUpdate executing) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }

    /// <summary>Legacy input field: text, limits and events; no keyboard, caret or rendering.</summary>
    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler, ICanvasElement
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class EndEditEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        private string m_Text = string.Empty;
        private int m_CharacterLimit;

        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        /// <summary>
        /// Setting contentType leaves characterValidation, inputType and lineType as they were,
        /// unlike Unity, which sets them to match the chosen content type.
        /// </summary>
        public ContentType contentType { get; set; } = ContentType.Standard;
        public InputType inputType { get; set; } = InputType.Standard;
        public CharacterValidation characterValidation { get; set; } = CharacterValidation.None;
        public LineType lineType { get; set; } = LineType.SingleLine;
        public bool readOnly { get; set; }
        public bool multiLine => lineType != LineType.SingleLine;
        public char asteriskChar { get; set; } = '*';
        public bool shouldHideMobileInput { get; set; }
        public Color caretColor { get; set; } = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        public Color selectionColor { get; set; } = new Color(168f / 255f, 206f / 255f, 255f / 255f, 192f / 255f);
        public int caretPosition { get; set; }
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public OnValidateInput onValidateInput { get; set; }
        public bool isFocused { get; private set; }
        public bool wasCanceled { get; private set; }

        public int characterLimit
        {
            get => m_CharacterLimit;
            set { m_CharacterLimit = Math.Max(0, value); SetText(m_Text, true); }
        }

        /// <summary>Cut to characterLimit; a change fires onValueChanged and updates textComponent.</summary>
        public string text
        {
            get => m_Text;
            set => SetText(value, true);
        }

        public void SetTextWithoutNotify(string input) => SetText(input, false);

        private void SetText(string value, bool sendCallback)
        {
            // Only characterLimit is applied; the characterValidation, onValidateInput and
            // single-line newline removal that Unity applies to assigned text are skipped.
            var v = value ?? string.Empty;
            if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
            if (m_Text == v) return;
            m_Text = v;
            if (textComponent != null) textComponent.text = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }

        /// <summary>
        /// Focus is set at once, unlike Unity, which defers activation to the next update.
        /// </summary>
        public void ActivateInputField() { if (IsActive() && IsInteractable()) isFocused = true; }

        /// <summary>Ends editing: onEndEdit fires with the text if the field had focus.</summary>
        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            onEndEdit.Invoke(m_Text);
        }

        public void ForceLabelUpdate() { if (textComponent != null) textComponent.text = m_Text; }

        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }

        /// <summary>
        /// Any pointer button activates the field here, unlike Unity, which reacts only to the left
        /// button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => ActivateInputField();

        /// <summary>
        /// This fires onSubmit and ends editing, unlike Unity, whose OnSubmit only activates a
        /// field that is not focused.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            onSubmit.Invoke(m_Text);
            DeactivateInputField();
        }

        public virtual void Rebuild(CanvasUpdate update) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
    }
}
