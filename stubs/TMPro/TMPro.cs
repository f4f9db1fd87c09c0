// Stand-in for TextMeshPro (not served by any registry): TMP_Text and its two components (TextMeshProUGUI,
// TextMeshPro), TMP_FontAsset, TMP_InputField, the text-info structures and the option enums.
// Values set are kept and read back; nothing is drawn. ForceMeshUpdate lays the characters out on one rough grid
// (each visible character a quad fontSize/2 wide, lines fontSize apart) so textInfo, meshInfo and bounds hold
// sensible numbers for code that bends or measures text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264, TopFlush = 272, TopGeoAligned = 288,
        Left = 513, Center = 514, Right = 516, Justified = 520, Flush = 528, CenterGeoAligned = 544,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032, BottomFlush = 1040, BottomGeoAligned = 1056,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052, BaselineJustified = 2056, BaselineFlush = 2064, BaselineGeoAligned = 2080,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100, MidlineJustified = 4104, MidlineFlush = 4112, MidlineGeoAligned = 4128,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196, CaplineJustified = 8200, CaplineFlush = 8208, CaplineGeoAligned = 8224,
        Converted = 65535,
    }

    [Flags]
    public enum FontStyles
    {
        Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32,
        Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512,
    }

    public enum TextOverflowModes { Overflow = 0, Ellipsis = 1, Masking = 2, Truncate = 3, ScrollRect = 4, Page = 5, Linked = 6 }

    [Flags]
    public enum TMP_VertexDataUpdateFlags { None = 0, Vertices = 1, Uv0 = 2, Uv2 = 4, Uv4 = 8, Colors32 = 16, All = 255 }

    public abstract class TMP_Asset : ScriptableObject
    {
        public int hashCode;
        public Material material;
        public int materialHashCode;
    }

    public class TMP_FontAsset : TMP_Asset
    {
        public List<TMP_FontAsset> fallbackFontAssetTable = new List<TMP_FontAsset>();
    }

    public class TMP_SpriteAsset : TMP_Asset { }

    public struct TMP_CharacterInfo
    {
        public char character;
        public int index;
        public int stringLength;
        public bool isVisible;
        public int lineNumber;
        public int pageNumber;
        public int vertexIndex;
        public int materialReferenceIndex;
        public Vector3 topLeft;
        public Vector3 bottomLeft;
        public Vector3 topRight;
        public Vector3 bottomRight;
        public float origin;
        public float xAdvance;
        public float ascender;
        public float baseLine;
        public float descender;
        public float pointSize;
        public float scale;
        public Color32 color;
        public FontStyles style;
    }

    public struct TMP_MeshInfo
    {
        public Mesh mesh;
        public int vertexCount;
        public Vector3[] vertices;
        public Vector3[] normals;
        public Vector4[] tangents;
        public Vector2[] uvs0;
        public Vector2[] uvs2;
        public Color32[] colors32;
        public int[] triangles;
        public Material material;
    }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public int spriteCount;
        public int spaceCount;
        public int wordCount;
        public int linkCount;
        public int lineCount;
        public int pageCount;
        public int materialCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[8];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[1];

        public TMP_TextInfo() { }
        public TMP_TextInfo(TMP_Text textComponent) { this.textComponent = textComponent; }

        public void Clear()
        {
            characterCount = spriteCount = spaceCount = wordCount = linkCount = lineCount = pageCount = 0;
        }
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        /// <summary>
        /// Any text between angle brackets counts as a tag here, so GetParsedText also drops
        /// unknown or malformed tags, which TextMeshPro leaves in as visible characters.
        /// </summary>
        private static readonly Regex s_Tags = new Regex("<[^<>]*>", RegexOptions.Compiled);
        private static readonly Regex s_Placeholder = new Regex(@"\{(\d)(?::(\d+))?\}", RegexOptions.Compiled);

        protected string m_text = string.Empty;
        private float m_FontSize = 36f;
        private Material m_FontMaterial;
        private Material m_SharedMaterial;
        private TMP_TextInfo m_TextInfo;
        private Bounds m_Bounds;

        /// <summary>True after a change, until ForceMeshUpdate.</summary>
        public bool havePropertiesChanged { get; set; }

        public virtual string text
        {
            get => m_text;
            set
            {
                var v = value ?? string.Empty;
                if (m_text == v) return;
                m_text = v;
                havePropertiesChanged = true;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public override Color color
        {
            get => base.color;
            set { if (base.color == value) return; base.color = value; havePropertiesChanged = true; }
        }

        public float fontSize
        {
            get => m_FontSize;
            set { if (m_FontSize == value) return; m_FontSize = value; havePropertiesChanged = true; }
        }

        public TMP_FontAsset font { get; set; }
        public FontStyles fontStyle { get; set; } = FontStyles.Normal;

        /// <summary>The material of this text (falls back to the shared one).</summary>
        public virtual Material fontMaterial
        {
            get => m_FontMaterial != null ? m_FontMaterial : fontSharedMaterial;
            set { m_FontMaterial = value; havePropertiesChanged = true; SetMaterialDirty(); }
        }

        public virtual Material fontSharedMaterial
        {
            get => m_SharedMaterial != null ? m_SharedMaterial : (font != null ? font.material : null);
            set { m_SharedMaterial = value; havePropertiesChanged = true; SetMaterialDirty(); }
        }

        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public bool enableAutoSizing { get; set; }
        public float fontSizeMin { get; set; } = 18f;
        public float fontSizeMax { get; set; } = 72f;
        public bool enableWordWrapping { get; set; } = true;
        public float wordWrappingRatios { get; set; } = 0.4f;
        public TextOverflowModes overflowMode { get; set; } = TextOverflowModes.Overflow;
        public bool richText { get; set; } = true;
        public bool parseCtrlCharacters { get; set; } = true;
        public bool isRightToLeftText { get; set; }
        public int maxVisibleCharacters { get; set; } = 99999;
        public int maxVisibleWords { get; set; } = 99999;
        public int maxVisibleLines { get; set; } = 99999;
        public int pageToDisplay { get; set; } = 1;
        public Vector4 margin { get; set; }
        public float characterSpacing { get; set; }
        public float wordSpacing { get; set; }
        public float lineSpacing { get; set; }
        public float paragraphSpacing { get; set; }
        public bool enableKerning { get; set; } = true;
        public bool extraPadding { get; set; }
        public Color32 faceColor { get; set; } = new Color32(255, 255, 255, 255);
        public Color32 outlineColor { get; set; } = new Color32(0, 0, 0, 255);
        public float outlineWidth { get; set; }
        public bool autoSizeTextContainer { get; set; }
        /// <summary>
        /// Always false in this stub, unlike TextMeshPro, which reports true when the text runs
        /// past its container.
        /// </summary>
        public bool isTextOverflowing => false;
        /// <summary>
        /// Always false in this stub, unlike TextMeshPro, which reports true when overflow handling
        /// has cut characters off.
        /// </summary>
        public bool isTextTruncated => false;

        public TMP_TextInfo textInfo
        {
            get
            {
                if (m_TextInfo == null) { m_TextInfo = new TMP_TextInfo(this); ForceMeshUpdate(); }
                return m_TextInfo;
            }
        }

        public Bounds bounds => m_Bounds;
        /// <summary>
        /// Both properties give the same box in this stub, unlike TextMeshPro, where bounds is the
        /// mesh's extent and textBounds the extent of the text itself.
        /// </summary>
        public Bounds textBounds => m_Bounds;

        /// <summary>The text with rich-text tags taken out (when richText is on).</summary>
        public string GetParsedText() => richText ? s_Tags.Replace(m_text ?? "", "") : (m_text ?? "");

        public void SetText(string sourceText) => SetText(sourceText, true);
        public void SetText(string sourceText, bool syncTextInputBox) => text = sourceText;
        public void SetText(StringBuilder sourceText) => text = sourceText?.ToString();
        public void SetText(char[] sourceText) => text = sourceText == null ? null : new string(sourceText);
        public void SetText(string sourceText, float arg0) => text = Format(sourceText, arg0, 0f, 0f);
        public void SetText(string sourceText, float arg0, float arg1) => text = Format(sourceText, arg0, arg1, 0f);
        public void SetText(string sourceText, float arg0, float arg1, float arg2) => text = Format(sourceText, arg0, arg1, arg2);

        /// <summary>"{0}" is the number, "{0:2}" the number with 2 decimals (TextMeshPro's SetText format).</summary>
        private static string Format(string source, float a0, float a1, float a2)
        {
            if (source == null) return null;
            var args = new[] { a0, a1, a2 };
            return s_Placeholder.Replace(source, m =>
            {
                int i = m.Groups[1].Value[0] - '0';
                if (i > 2) return m.Value;
                int decimals = m.Groups[2].Success ? int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) : 0;
                return args[i].ToString("F" + decimals, CultureInfo.InvariantCulture);
            });
        }

        private string[] Lines() => GetParsedText().Split('\n');

        public virtual float preferredWidth
        {
            get
            {
                // The width is the longest line's character count times CharWidth, not glyph
                // advances from the font as in TextMeshPro; tags are already gone, so "<b>ab</b>"
                // at size 36 with no spacing gives 2 * 18 = 36, plus the left and right margins.
                int longest = 0;
                foreach (var line in Lines()) longest = Math.Max(longest, line.Length);
                return longest * CharWidth + margin.x + margin.z;
            }
        }

        public virtual float preferredHeight => (GetParsedText().Length == 0 ? 0 : Lines().Length) * m_FontSize + margin.y + margin.w;
        public virtual float renderedWidth => preferredWidth;
        public virtual float renderedHeight => preferredHeight;
        public virtual float minWidth => 0f;
        public virtual float minHeight => 0f;
        public virtual float flexibleWidth => -1f;
        public virtual float flexibleHeight => -1f;

        public Vector2 GetPreferredValues() => new Vector2(preferredWidth, preferredHeight);
        public Vector2 GetPreferredValues(string input)
        {
            var old = m_text; m_text = input ?? ""; var v = GetPreferredValues(); m_text = old; return v;
        }
        public Vector2 GetRenderedValues() => GetPreferredValues();

        private float CharWidth => m_FontSize * 0.5f + characterSpacing;

        /// <summary>Lays the parsed text out (see the file comment) into textInfo and bounds; clears havePropertiesChanged.</summary>
        public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            // Both arguments are ignored, and unlike TextMeshPro this layout takes no account of
            // alignment, word wrapping, overflow mode, margins, line, word or paragraph spacing,
            // auto-sizing or font metrics; only fontSize, characterSpacing, color, fontStyle and
            // maxVisibleCharacters affect the result.
            if (m_TextInfo == null) m_TextInfo = new TMP_TextInfo(this);
            var info = m_TextInfo;
            info.Clear();

            var parsed = GetParsedText();
            int n = parsed.Length;
            if (info.characterInfo == null || info.characterInfo.Length < n) info.characterInfo = new TMP_CharacterInfo[Math.Max(8, n)];
            if (info.meshInfo == null || info.meshInfo.Length < 1) info.meshInfo = new TMP_MeshInfo[1];

            var verts = new List<Vector3>();
            Color32 c32 = color;
            float x = 0f, y = 0f, w = CharWidth, h = m_FontSize;
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            int line = 0, visible = 0;
            bool inWord = false;

            for (int i = 0; i < n; i++)
            {
                char ch = parsed[i];
                var ci = new TMP_CharacterInfo
                {
                    character = ch, index = i, stringLength = 1, lineNumber = line, pointSize = m_FontSize, scale = 1f,
                    color = c32, style = fontStyle, baseLine = y, ascender = y + h * 0.8f, descender = y - h * 0.2f,
                    origin = x, materialReferenceIndex = 0,
                };
                bool isVisible = !char.IsWhiteSpace(ch) && !char.IsControl(ch) && visible < maxVisibleCharacters;
                if (isVisible)
                {
                    ci.isVisible = true;
                    ci.vertexIndex = verts.Count;
                    ci.bottomLeft = new Vector3(x, ci.descender, 0f);
                    ci.topLeft = new Vector3(x, ci.ascender, 0f);
                    ci.topRight = new Vector3(x + w, ci.ascender, 0f);
                    ci.bottomRight = new Vector3(x + w, ci.descender, 0f);
                    verts.Add(ci.bottomLeft); verts.Add(ci.topLeft); verts.Add(ci.topRight); verts.Add(ci.bottomRight);
                    minX = Math.Min(minX, x); maxX = Math.Max(maxX, x + w);
                    minY = Math.Min(minY, ci.descender); maxY = Math.Max(maxY, ci.ascender);
                    visible++;
                }
                if (ch == ' ') info.spaceCount++;
                bool letter = char.IsLetterOrDigit(ch);
                if (letter && !inWord) info.wordCount++;
                inWord = letter;

                if (ch == '\n') { line++; x = 0f; y -= h; }
                else x += w;
                ci.xAdvance = x;
                info.characterInfo[i] = ci;
            }

            info.characterCount = n;
            info.lineCount = n == 0 ? 0 : line + 1;
            info.pageCount = n == 0 ? 0 : 1;
            info.materialCount = 1;

            int vc = verts.Count;
            var mi = new TMP_MeshInfo
            {
                vertexCount = vc,
                vertices = verts.ToArray(),
                normals = new Vector3[vc],
                tangents = new Vector4[vc],
                uvs0 = new Vector2[vc],
                uvs2 = new Vector2[vc],
                colors32 = new Color32[vc],
                triangles = new int[vc / 4 * 6],
                material = fontSharedMaterial,
            };
            for (int q = 0; q < vc / 4; q++)
            {
                int v = q * 4, t = q * 6;
                mi.triangles[t] = v; mi.triangles[t + 1] = v + 1; mi.triangles[t + 2] = v + 2;
                mi.triangles[t + 3] = v + 2; mi.triangles[t + 4] = v + 3; mi.triangles[t + 5] = v;
                mi.uvs0[v] = new Vector2(0f, 0f); mi.uvs0[v + 1] = new Vector2(0f, 1f);
                mi.uvs0[v + 2] = new Vector2(1f, 1f); mi.uvs0[v + 3] = new Vector2(1f, 0f);
            }
            for (int v = 0; v < vc; v++) mi.colors32[v] = c32;
            info.meshInfo[0] = mi;

            if (visible == 0) m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
            else
            {
                var center = new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, 0f);
                m_Bounds = new Bounds(center, new Vector3(maxX - minX, maxY - minY, 0f));
            }
            havePropertiesChanged = false;
        }

        /// <summary>Would push textInfo's mesh data to the renderer: nothing to do.</summary>
        public virtual void UpdateVertexData() { }
        public virtual void UpdateVertexData(TMP_VertexDataUpdateFlags flags) { }
        public virtual void UpdateMeshPadding() { }
        /// <summary>
        /// Does nothing in this stub, unlike TextMeshPro, where it hands the given mesh to the
        /// renderer of the text or of its sub-object at that index.
        /// </summary>
        public virtual void UpdateGeometry(Mesh mesh, int index) { }

        public override void SetVerticesDirty() { havePropertiesChanged = true; base.SetVerticesDirty(); }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text
    {
        /// <summary>
        /// Both values are only stored in this stub, unlike TextMeshPro, which reads and writes the
        /// sorting layer and order of its renderer.
        /// </summary>
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
    }

    /// <summary>Text, limits and events; no keyboard, caret or rendering.</summary>
    public class TMP_InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Digit, Integer, Decimal, Alphanumeric, Name, Regex, EmailAddress, CustomValidator }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }

        private string m_Text = string.Empty;
        private int m_CharacterLimit;

        public TMP_Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public RectTransform textViewport { get; set; }
        public TMP_FontAsset fontAsset { get; set; }
        public float pointSize { get; set; }
        /// <summary>
        /// Setting it changes nothing else in this stub, unlike TextMeshPro, where it also sets
        /// lineType, inputType and characterValidation to match the content type.
        /// </summary>
        public ContentType contentType { get; set; } = ContentType.Standard;
        public InputType inputType { get; set; } = InputType.Standard;
        public CharacterValidation characterValidation { get; set; } = CharacterValidation.None;
        public LineType lineType { get; set; } = LineType.SingleLine;
        public bool readOnly { get; set; }
        public bool richText { get; set; } = true;
        public bool multiLine => lineType != LineType.SingleLine;
        public char asteriskChar { get; set; } = '*';
        public bool shouldHideMobileInput { get; set; }
        public bool resetOnDeActivation { get; set; } = true;
        public bool restoreOriginalTextOnEscape { get; set; } = true;
        public int caretPosition { get; set; }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
        public SelectionEvent onSelect { get; set; } = new SelectionEvent();
        public SelectionEvent onDeselect { get; set; } = new SelectionEvent();
        public bool isFocused { get; private set; }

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
            var v = value ?? string.Empty;
            if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
            if (m_Text == v) return;
            m_Text = v;
            // The label gets the text as is even for Password input, unlike TextMeshPro, which
            // shows asteriskChar in place of each character.
            if (textComponent != null) textComponent.text = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable() || isFocused) return;
            isFocused = true;
            onSelect.Invoke(m_Text);
        }

        /// <summary>Ends editing: onEndEdit (then onDeselect) fire with the text if the field had focus.</summary>
        public void DeactivateInputField(bool preserveSelection = false)
        {
            if (!isFocused) return;
            isFocused = false;
            onEndEdit.Invoke(m_Text);
            onDeselect.Invoke(m_Text);
        }

        public void ForceLabelUpdate() { if (textComponent != null) textComponent.text = m_Text; }

        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }

        public virtual void OnPointerClick(PointerEventData eventData) => ActivateInputField();

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            onSubmit.Invoke(m_Text);
            DeactivateInputField();
        }
    }
}
