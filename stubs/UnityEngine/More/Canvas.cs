// Stand-in for UnityEngine (Unity is not rebuilt): Canvas, CanvasRenderer, CanvasGroup and RenderMode. Nothing is
// drawn; they keep the values set on them.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public enum AdditionalCanvasShaderChannels { None = 0, TexCoord1 = 1, TexCoord2 = 2, TexCoord3 = 4, Normal = 8, Tangent = 16 }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public bool overrideSorting { get; set; }
        public bool pixelPerfect { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }

        public bool isRootCanvas
        {
            get
            {
                var p = transform.parent;
                return p == null || p.GetComponentInParent<Canvas>() == null;
            }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null) root = c;
                }
                return root;
            }
        }

        /// <summary>
        /// Does nothing here; Unity brings the layout and geometry of every canvas up to date.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasRenderer : Component
    {
        private Color _color = Color.white;
        private float _alpha = 1f;

        public bool cull { get; set; }
        public bool cullTransparentMesh { get; set; }
        public int materialCount { get; set; }
        public int absoluteDepth => -1;
        public bool hasMoved => false;

        public void SetColor(Color color) => _color = color;
        public Color GetColor() => _color;
        public void SetAlpha(float alpha) => _alpha = alpha;
        public float GetAlpha() => _alpha;
        public float GetInheritedAlpha()
        {
            float a = _alpha;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null) { a *= g.alpha; if (g.ignoreParentGroups) break; }
            }
            return a;
        }

        public void SetMaterial(Material material, int index) { }
        public void SetMaterial(Material material, Texture texture) { }
        /// <summary>
        /// Always null here, because materials set on this renderer are not stored; Unity returns
        /// the material that was set.
        /// </summary>
        public Material GetMaterial() => null;
        public Material GetMaterial(int index) => null;
        public void SetTexture(Texture texture) { }
        public void SetMesh(Mesh mesh) { }
        public void Clear() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;

        public float alpha { get => _alpha; set => _alpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
