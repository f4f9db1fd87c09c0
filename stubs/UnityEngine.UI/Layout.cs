// Stand-in for Unity UI (Unity is not rebuilt): UnityEngine.UI layout — layout groups, LayoutElement, fitters,
// LayoutRebuilder, CanvasScaler, GraphicRaycaster. Settings are kept and read back; nothing is laid out
// (children keep the sizes and positions they were given) and the raycaster finds nothing.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController { }
    public interface ILayoutSelfController : ILayoutController { }
    public interface ILayoutIgnorer { bool ignoreLayout { get; } }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        private RectOffset m_Padding;
        private Vector2 m_TotalMinSize, m_TotalPreferredSize, m_TotalFlexibleSize;

        public RectOffset padding
        {
            get => m_Padding ??= new RectOffset();
            set => m_Padding = value;
        }

        public TextAnchor childAlignment { get; set; } = TextAnchor.UpperLeft;

        protected RectTransform rectTransform
        {
            get
            {
                var rt = transform as RectTransform;
                return rt != null ? rt : GetComponent<RectTransform>();
            }
        }

        /// <summary>The active children that take part in layout.</summary>
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    var rt = transform.GetChild(i) as RectTransform;
                    if (rt == null || !rt.gameObject.activeInHierarchy) continue;
                    // This stub honours only a LayoutElement's ignoreLayout; Unity checks every
                    // enabled ILayoutIgnorer component on the child.
                    var ignorer = rt.GetComponent<LayoutElement>();
                    if (ignorer != null && ignorer.isActiveAndEnabled && ignorer.ignoreLayout) continue;
                    list.Add(rt);
                }
                return list;
            }
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public abstract void CalculateLayoutInputVertical();
        /// <summary>
        /// The totals are never set in this stub, so these six sizes always read 0; Unity's groups
        /// compute them from the children.
        /// </summary>
        public virtual float minWidth => m_TotalMinSize.x;
        public virtual float preferredWidth => m_TotalPreferredSize.x;
        public virtual float flexibleWidth => m_TotalFlexibleSize.x;
        public virtual float minHeight => m_TotalMinSize.y;
        public virtual float preferredHeight => m_TotalPreferredSize.y;
        public virtual float flexibleHeight => m_TotalFlexibleSize.y;
        public virtual int layoutPriority => 0;

        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        /// <summary>
        /// Does nothing in this stub; Unity marks the group's layout for rebuild.
        /// </summary>
        protected void SetDirty() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
        public bool childScaleWidth { get; set; }
        public bool childScaleHeight { get; set; }
        public bool reverseArrangement { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { }
        public override void SetLayoutVertical() { }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { }
        public override void SetLayoutVertical() { }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        private int m_ConstraintCount = 2;

        public Corner startCorner { get; set; } = Corner.UpperLeft;
        public Axis startAxis { get; set; } = Axis.Horizontal;
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; } = Vector2.zero;
        public Constraint constraint { get; set; } = Constraint.Flexible;
        public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = Math.Max(1, value); }

        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { }
        public override void SetLayoutVertical() { }
    }

    /// <summary>Sizes a child asks its layout group for; -1 means "not set".</summary>
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        public virtual bool ignoreLayout { get; set; }
        public virtual float minWidth { get; set; } = -1f;
        public virtual float minHeight { get; set; } = -1f;
        public virtual float preferredWidth { get; set; } = -1f;
        public virtual float preferredHeight { get; set; } = -1f;
        public virtual float flexibleWidth { get; set; } = -1f;
        public virtual float flexibleHeight { get; set; } = -1f;
        public virtual int layoutPriority { get; set; } = 1;

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }

    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }

        public FitMode horizontalFit { get; set; } = FitMode.Unconstrained;
        public FitMode verticalFit { get; set; } = FitMode.Unconstrained;

        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }

    public class AspectRatioFitter : UIBehaviour, ILayoutSelfController
    {
        public enum AspectMode { None = 0, WidthControlsHeight = 1, HeightControlsWidth = 2, FitInParent = 3, EnvelopeParent = 4 }

        public AspectMode aspectMode { get; set; } = AspectMode.None;
        public float aspectRatio { get; set; } = 1f;

        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }

    /// <summary>Nothing is laid out here: rebuild requests do nothing.</summary>
    public class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public enum Unit { Centimeters = 0, Millimeters = 1, Inches = 2, Points = 3, Picas = 4 }

        public ScaleMode uiScaleMode { get; set; } = ScaleMode.ConstantPixelSize;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode { get; set; } = ScreenMatchMode.MatchWidthOrHeight;
        public float matchWidthOrHeight { get; set; }
        public Unit physicalUnit { get; set; } = Unit.Points;
        public float fallbackScreenDPI { get; set; } = 96f;
        public float defaultSpriteDPI { get; set; } = 96f;
        public float dynamicPixelsPerUnit { get; set; } = 1f;
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }

        public bool ignoreReversedGraphics { get; set; } = true;
        public BlockingObjects blockingObjects { get; set; } = BlockingObjects.None;

        /// <summary>
        /// Always null in this stub; Unity gives the canvas's camera unless the canvas is a
        /// screen-space overlay.
        /// </summary>
        public override Camera eventCamera => null;

        /// <summary>No raycasting here: adds nothing.</summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
}
