// Stand-in for Unity UI (Unity is not rebuilt): UnityEngine.UI graphics — Graphic, MaskableGraphic, Image, RawImage,
// Text, Mask, RectMask2D, mesh effects (BaseMeshEffect, Shadow, Outline), VertexHelper and UIVertex.
// Values set are kept and read back; nothing is drawn. Cross-fades set the CanvasRenderer's colour at once.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        void LayoutComplete();
        void GraphicUpdateComplete();
        bool IsDestroyed();
    }

    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    public interface IMaskable { void RecalculateMasking(); }

    public interface IMeshModifier
    {
        void ModifyMesh(Mesh mesh);
        void ModifyMesh(VertexHelper verts);
    }

    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        protected Material m_Material;
        private Color m_Color = Color.white;
        private bool m_RaycastTarget = true;
        private RectTransform m_RectTransform;
        private CanvasRenderer m_CanvasRenderer;

        /// <summary>Material set on this graphic (null when none was set: there is no default canvas material here).</summary>
        public virtual Material material
        {
            get => m_Material;
            set { if (m_Material == value) return; m_Material = value; SetMaterialDirty(); }
        }

        /// <summary>
        /// Always null in this stub, unlike Unity, which returns the default canvas material; so
        /// with no material set, material and materialForRendering also give null.
        /// </summary>
        public virtual Material defaultMaterial => null;
        public virtual Material materialForRendering => material;
        /// <summary>
        /// Null in this stub, unlike Unity, which returns the white texture.
        /// </summary>
        public virtual Texture mainTexture => null;

        public virtual Color color
        {
            get => m_Color;
            set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); }
        }

        public virtual bool raycastTarget
        {
            get => m_RaycastTarget;
            set => m_RaycastTarget = value;
        }

        /// <summary>
        /// Fixed at -1 in this stub; Unity reads the CanvasRenderer's absolute depth.
        /// </summary>
        public int depth => -1;

        public RectTransform rectTransform
        {
            get
            {
                if (m_RectTransform == null)
                {
                    m_RectTransform = transform as RectTransform;
                    if (m_RectTransform == null) m_RectTransform = GetComponent<RectTransform>();
                }
                return m_RectTransform;
            }
        }

        /// <summary>The CanvasRenderer on this GameObject (added if there is none, as Unity's RequireComponent would).</summary>
        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return m_CanvasRenderer;
            }
        }

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        /// <summary>
        /// These dirty marks do nothing in this stub, unlike Unity, which queues the graphic with
        /// the canvas update registry for a layout or graphic rebuild.
        /// </summary>
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }

        /// <summary>
        /// In this stub the PreRender pass fills a VertexHelper and then drops it: no IMeshModifier
        /// runs and no mesh reaches the CanvasRenderer, while Unity applies the modifiers and sets
        /// the mesh on the renderer.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update == CanvasUpdate.PreRender)
                using (var vh = new VertexHelper()) { OnPopulateMesh(vh); }
        }

        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }

        /// <summary>Fills the helper with this graphic's quad (its rect, its colour).</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin, 0f), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax, 0f), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax, 0f), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin, 0f), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        public Rect GetPixelAdjustedRect() => rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f);

        public virtual void SetNativeSize() { }

        /// <summary>
        /// Unity also asks ICanvasRaycastFilter components and CanvasGroups up the hierarchy; this
        /// stub does not.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) => isActiveAndEnabled && raycastTarget;

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
            => CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);

        /// <summary>No fade over time: the CanvasRenderer takes the target colour at once.</summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            var cr = canvasRenderer;
            if (cr == null || (!useRGB && !useAlpha)) return;
            var current = cr.GetColor();
            cr.SetColor(new Color(
                useRGB ? targetColor.r : current.r,
                useRGB ? targetColor.g : current.g,
                useRGB ? targetColor.b : current.b,
                useAlpha ? targetColor.a : current.a));
            if (useAlpha) cr.SetAlpha(targetColor.a);
        }

        /// <summary>No fade over time: the CanvasRenderer takes the target alpha at once.</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
            => CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);

        protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }
    }

    public abstract class MaskableGraphic : Graphic, IMaskable
    {
        [Serializable] public class CullStateChangedEvent : Events.UnityEvent<bool> { }

        private bool m_Maskable = true;
        public bool maskable { get => m_Maskable; set => m_Maskable = value; }
        public bool isMaskingGraphic { get; set; }
        public CullStateChangedEvent onCullStateChanged { get; set; } = new CullStateChangedEvent();

        public virtual void RecalculateMasking() { }
        public virtual void RecalculateClipping() { }
        /// <summary>
        /// Does nothing in this stub; Unity sets the CanvasRenderer's cull flag from the clip rect
        /// and raises onCullStateChanged when that flag changes.
        /// </summary>
        public virtual void Cull(Rect clipRect, bool validRect) { }
        public virtual void SetClipRect(Rect clipRect, bool validRect) { }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
        public enum OriginHorizontal { Left = 0, Right = 1 }
        public enum OriginVertical { Bottom = 0, Top = 1 }
        public enum Origin90 { BottomLeft = 0, TopLeft = 1, TopRight = 2, BottomRight = 3 }
        public enum Origin180 { Bottom = 0, Left = 1, Top = 2, Right = 3 }
        public enum Origin360 { Bottom = 0, Right = 1, Top = 2, Left = 3 }

        private Sprite m_Sprite;
        private Sprite m_OverrideSprite;
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); }
        }

        /// <summary>Reads the sprite shown (the override if one is set, else sprite).</summary>
        public Sprite overrideSprite
        {
            get => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite;
            set { m_OverrideSprite = value; SetAllDirty(); }
        }

        public Type type { get; set; } = Type.Simple;
        public bool preserveAspect { get; set; }
        public bool fillCenter { get; set; } = true;
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public bool fillClockwise { get; set; } = true;
        public int fillOrigin { get; set; }
        public bool useSpriteMesh { get; set; }
        public float pixelsPerUnitMultiplier { get; set; } = 1f;
        public float alphaHitTestMinimumThreshold { get; set; }

        public float fillAmount
        {
            get => m_FillAmount;
            set { var v = Mathf.Clamp01(value); if (m_FillAmount == v) return; m_FillAmount = v; SetVerticesDirty(); }
        }

        /// <summary>
        /// Always false in this stub; Unity reports a border when the shown sprite has a non-zero
        /// border.
        /// </summary>
        public bool hasBorder => false;

        public override Texture mainTexture
        {
            get
            {
                var s = overrideSprite;
                if (s != null) return s.texture;
                // With no sprite and no material texture this gives null, where Unity falls back
                // to the white texture.
                return material != null ? material.mainTexture : null;
            }
        }

        /// <summary>
        /// The raw sprite rect size in this stub; Unity divides by the image's pixels per unit and,
        /// for Sliced or Tiled, uses the sprite's border size.
        /// </summary>
        public float preferredWidth => overrideSprite != null ? overrideSprite.rect.width : 0f;
        public float preferredHeight => overrideSprite != null ? overrideSprite.rect.height : 0f;
        public float minWidth => 0f;
        public float minHeight => 0f;
        public float flexibleWidth => -1f;
        public float flexibleHeight => -1f;

        /// <summary>Sizes the RectTransform to the sprite's rect.</summary>
        public override void SetNativeSize()
        {
            var s = overrideSprite;
            var rt = rectTransform;
            if (s == null || rt == null) return;
            // This stub keeps the anchors and ignores pixels per unit; Unity sets anchorMax to
            // anchorMin and divides the sprite size by pixels per unit.
            rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
            SetAllDirty();
        }
    }

    public class RawImage : MaskableGraphic
    {
        private Texture m_Texture;
        private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get => m_Texture;
            set { if (m_Texture == value) return; m_Texture = value; SetVerticesDirty(); SetMaterialDirty(); }
        }

        public Rect uvRect
        {
            get => m_UVRect;
            set { m_UVRect = value; SetVerticesDirty(); }
        }

        public override Texture mainTexture
        {
            get
            {
                if (m_Texture != null) return m_Texture;
                // Null when neither a texture nor a material texture is set, where Unity gives the
                // white texture.
                return material != null ? material.mainTexture : null;
            }
        }

        /// <summary>Sizes the RectTransform to the texture (times the uvRect).</summary>
        public override void SetNativeSize()
        {
            var t = mainTexture;
            var rt = rectTransform;
            if (t == null || rt == null) return;
            // Unity rounds each side to whole pixels and sets anchorMax to anchorMin; this stub
            // does neither.
            rt.sizeDelta = new Vector2(t.width * uvRect.width, t.height * uvRect.height);
            SetAllDirty();
        }
    }

    /// <summary>Legacy UI text. No font rendering: preferred sizes are rough estimates from the text.</summary>
    public class Text : MaskableGraphic
    {
        protected string m_Text = string.Empty;

        public virtual string text
        {
            get => m_Text;
            set
            {
                var v = value ?? string.Empty;
                if (m_Text == v) return;
                m_Text = v;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public float lineSpacing { get; set; } = 1f;
        public bool alignByGeometry { get; set; }

        /// <summary>
        /// Null in this stub; Unity returns the font material's texture, else the white texture.
        /// </summary>
        public override Texture mainTexture => null;

        public virtual float preferredWidth
        {
            get
            {
                var longest = 0;
                foreach (var line in (m_Text ?? "").Split('\n')) longest = Math.Max(longest, line.Length);
                return longest * fontSize * 0.5f;
            }
        }

        public virtual float preferredHeight => (m_Text ?? "").Split('\n').Length * fontSize * lineSpacing;
        public virtual float minWidth => 0f;
        public virtual float minHeight => 0f;
        public virtual float flexibleWidth => -1f;
        public virtual float flexibleHeight => -1f;
    }

    public class Mask : UIBehaviour
    {
        private Graphic m_Graphic;
        private RectTransform m_RectTransform;

        public bool showMaskGraphic { get; set; } = true;
        public Graphic graphic => m_Graphic != null ? m_Graphic : (m_Graphic = GetComponent<Graphic>());

        public RectTransform rectTransform
        {
            get
            {
                if (m_RectTransform == null) m_RectTransform = transform as RectTransform;
                if (m_RectTransform == null) m_RectTransform = GetComponent<RectTransform>();
                return m_RectTransform;
            }
        }

        public virtual bool MaskEnabled() => IsActive() && graphic != null;
        /// <summary>
        /// Always true in this stub; Unity tests the point against the mask's rect.
        /// </summary>
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => true;
    }

    public class RectMask2D : UIBehaviour
    {
        public Vector4 padding { get; set; }
        /// <summary>
        /// Zero in this stub; Unity works out the rect from the RectTransform's corners in canvas
        /// space.
        /// </summary>
        public Rect canvasRect => new Rect(0f, 0f, 0f, 0f);

        public RectTransform rectTransform
        {
            get
            {
                var rt = transform as RectTransform;
                return rt != null ? rt : GetComponent<RectTransform>();
            }
        }

        /// <summary>
        /// Always true in this stub, and padding is ignored; Unity tests the point against the
        /// padded rect.
        /// </summary>
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => true;
        /// <summary>
        /// No clipping in this stub; Unity passes the clip rect to the graphics below it.
        /// </summary>
        public virtual void PerformClipping() { }
    }

    // ---- mesh effects ----

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        private Graphic m_Graphic;
        protected Graphic graphic => m_Graphic != null ? m_Graphic : (m_Graphic = GetComponent<Graphic>());

        public virtual void ModifyMesh(Mesh mesh) { }
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public abstract class PositionAsUV1 : BaseMeshEffect { }

    /// <summary>Adds a copy of the triangles, moved by effectDistance, in effectColor, under the originals.</summary>
    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
        public bool useGraphicAlpha { get; set; } = true;

        protected List<UIVertex> ShadowCopy(List<UIVertex> source, float x, float y)
        {
            var copy = new List<UIVertex>(source.Count);
            foreach (var v0 in source)
            {
                var v = v0;
                v.position = new Vector3(v.position.x + x, v.position.y + y, v.position.z);
                var c = effectColor;
                byte a = (byte)Mathf.Clamp(Mathf.RoundToInt(c.a * 255f), 0, 255);
                if (useGraphicAlpha) a = (byte)(a * v0.color.a / 255);
                v.color = new Color32(
                    (byte)Mathf.Clamp(Mathf.RoundToInt(c.r * 255f), 0, 255),
                    (byte)Mathf.Clamp(Mathf.RoundToInt(c.g * 255f), 0, 255),
                    (byte)Mathf.Clamp(Mathf.RoundToInt(c.b * 255f), 0, 255), a);
                copy.Add(v);
            }
            return copy;
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            var all = ShadowCopy(verts, effectDistance.x, effectDistance.y);
            all.AddRange(verts);
            vh.Clear();
            vh.AddUIVertexTriangleStream(all);
        }
    }

    /// <summary>Four shadow copies (one per corner of effectDistance) under the originals.</summary>
    public class Outline : Shadow
    {
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            var d = effectDistance;
            var all = new List<UIVertex>();
            all.AddRange(ShadowCopy(verts, d.x, d.y));
            all.AddRange(ShadowCopy(verts, d.x, -d.y));
            all.AddRange(ShadowCopy(verts, -d.x, d.y));
            all.AddRange(ShadowCopy(verts, -d.x, -d.y));
            all.AddRange(verts);
            vh.Clear();
            vh.AddUIVertexTriangleStream(all);
        }
    }

    // ---- vertices ----

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector4 uv0;
        public Vector4 uv1;
        public Vector4 uv2;
        public Vector4 uv3;

        public static UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero,
            normal = Vector3.back,
            tangent = new Vector4(1f, 0f, 0f, -1f),
            color = new Color32(255, 255, 255, 255),
            uv0 = Vector4.zero, uv1 = Vector4.zero, uv2 = Vector4.zero, uv3 = Vector4.zero,
        };
    }

    /// <summary>Keeps vertex and index lists, as Unity's helper does before it fills a mesh.</summary>
    public class VertexHelper : IDisposable
    {
        private readonly List<Vector3> m_Positions = new List<Vector3>();
        private readonly List<Color32> m_Colors = new List<Color32>();
        private readonly List<Vector4> m_Uv0S = new List<Vector4>();
        private readonly List<Vector4> m_Uv1S = new List<Vector4>();
        private readonly List<Vector4> m_Uv2S = new List<Vector4>();
        private readonly List<Vector4> m_Uv3S = new List<Vector4>();
        private readonly List<Vector3> m_Normals = new List<Vector3>();
        private readonly List<Vector4> m_Tangents = new List<Vector4>();
        private readonly List<int> m_Indices = new List<int>();

        private static readonly Vector3 s_DefaultNormal = Vector3.back;
        private static readonly Vector4 s_DefaultTangent = new Vector4(1f, 0f, 0f, -1f);

        public VertexHelper() { }

        public int currentVertCount => m_Positions.Count;
        public int currentIndexCount => m_Indices.Count;

        /// <summary>The index list (not a Unity member; handy for tests).</summary>
        public IReadOnlyList<int> indices => m_Indices;

        public void Clear()
        {
            m_Positions.Clear(); m_Colors.Clear();
            m_Uv0S.Clear(); m_Uv1S.Clear(); m_Uv2S.Clear(); m_Uv3S.Clear();
            m_Normals.Clear(); m_Tangents.Clear(); m_Indices.Clear();
        }

        public void Dispose() => Clear();

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex.position = m_Positions[i];
            vertex.color = m_Colors[i];
            vertex.uv0 = m_Uv0S[i];
            vertex.uv1 = m_Uv1S[i];
            vertex.uv2 = m_Uv2S[i];
            vertex.uv3 = m_Uv3S[i];
            vertex.normal = m_Normals[i];
            vertex.tangent = m_Tangents[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            m_Positions[i] = vertex.position;
            m_Colors[i] = vertex.color;
            m_Uv0S[i] = vertex.uv0;
            m_Uv1S[i] = vertex.uv1;
            m_Uv2S[i] = vertex.uv2;
            m_Uv3S[i] = vertex.uv3;
            m_Normals[i] = vertex.normal;
            m_Tangents[i] = vertex.tangent;
        }

        private static Vector4 V4(Vector2 v) => new Vector4(v.x, v.y, 0f, 0f);

        public void AddVert(Vector3 position, Color32 color, Vector4 uv0, Vector4 uv1, Vector4 uv2, Vector4 uv3, Vector3 normal, Vector4 tangent)
        {
            m_Positions.Add(position);
            m_Colors.Add(color);
            m_Uv0S.Add(uv0);
            m_Uv1S.Add(uv1);
            m_Uv2S.Add(uv2);
            m_Uv3S.Add(uv3);
            m_Normals.Add(normal);
            m_Tangents.Add(tangent);
        }

        public void AddVert(Vector3 position, Color32 color, Vector4 uv0, Vector4 uv1, Vector3 normal, Vector4 tangent)
            => AddVert(position, color, uv0, uv1, Vector4.zero, Vector4.zero, normal, tangent);

        public void AddVert(Vector3 position, Color32 color, Vector4 uv0)
            => AddVert(position, color, uv0, Vector4.zero, s_DefaultNormal, s_DefaultTangent);

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
            => AddVert(position, color, V4(uv0), Vector4.zero, s_DefaultNormal, s_DefaultTangent);

        public void AddVert(UIVertex v)
            => AddVert(v.position, v.color, v.uv0, v.uv1, v.uv2, v.uv3, v.normal, v.tangent);

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }

        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = currentVertCount;
            for (int i = 0; i < 4; i++) AddVert(verts[i]);
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }

        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            if (verts != null) foreach (var v in verts) AddVert(v);
            if (indices != null) m_Indices.AddRange(indices);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null) return;
            int start = currentVertCount;
            foreach (var v in verts) AddVert(v);
            for (int i = 0; i < verts.Count; i++) m_Indices.Add(start + i);
        }

        /// <summary>One UIVertex per index (a triangle stream).</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            if (stream == null) return;
            stream.Clear();
            foreach (var i in m_Indices)
            {
                var v = new UIVertex();
                PopulateUIVertex(ref v, i);
                stream.Add(v);
            }
        }
    }
}
