// Stand-in for Unity UI (Unity is not rebuilt): UnityEngine.UI.Extensions, the community add-on — the two types src/
// names: ScrollSnap (pages of a ScrollRect) and FlowLayoutGroup (spacing). Page changes are kept; nothing moves.
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public class ScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        public delegate void PageSnapChange(int page);
        public event PageSnapChange onPageChange;

        private int m_CurrentPage;

        public int ItemsVisibleAtOnce = 1;
        public bool AutoLayoutItems = true;
        public bool LinkScrolbarSteps;
        public bool LinkScrolrectScrollSensitivity;
        public Button NextButton;
        public Button PrevButton;

        public int CurrentPage() => m_CurrentPage;

        /// <summary>Goes to the page (negative pages go to 0) and tells onPageChange.</summary>
        public void ChangePage(int page)
        {
            m_CurrentPage = page < 0 ? 0 : page;
            onPageChange?.Invoke(m_CurrentPage);
        }

        public void NextScreen() => ChangePage(m_CurrentPage + 1);
        public void PreviousScreen() => ChangePage(m_CurrentPage - 1);

        public void OnBeginDrag(PointerEventData eventData) { }
        public void OnEndDrag(PointerEventData eventData) { }
        public void OnDrag(PointerEventData eventData) { }
    }

    public class FlowLayoutGroup : LayoutGroup
    {
        public float SpacingX { get; set; }
        public float SpacingY { get; set; }
        public bool ExpandHorizontalSpacing { get; set; }
        public bool ChildForceExpandWidth { get; set; }
        public bool ChildForceExpandHeight { get; set; }

        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { }
        public override void SetLayoutVertical() { }
    }
}
