/*
 * Sizes a ScrollRect's first child (its content) to fit a grid, and enables scrolling only when
 * that content is larger than the ScrollRect's own rect. Each LateUpdate counts how many active
 * items share the first item's x (rows) and y (columns). ChangeMovementTypeIfNeeded then turns
 * those counts, plus the GridLayoutGroup cell size, spacing and padding, into a content size.
 * OnEnable runs the same check with the counts left by the last LateUpdate, which are zero before
 * the first one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.lanrara.UI.Extensions {
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollMovementTrigger : MonoBehaviour {
        [Tooltip("If true - lock width of inner scrollview to current scroll rect, otherwise - lock height, available only for Grid Layout")]
        public bool LockWidth;
        [Tooltip("Expand scrollview to container size if it less than container size")]
        public bool ExpandScrollView;
        private RectTransform _containerTransform;
        private RectTransform _scrollViewTransform;
        private ScrollRect _scrollRect;
        private bool _isScrollOverContainer;

        private int _itemsPerContainerSize;
        private int _currentHorizontalItemsCount;
        private int _currentVerticalItemsCount;

        
        /// <summary>
        /// Flag that indicate that rects of container and scroll view container different by size and scroll should be enabled
        /// </summary>
        public bool IsScrollOverContainer {
            get { return _isScrollOverContainer; }
        }
        
        private void Awake() {
            _containerTransform = gameObject.GetComponent<RectTransform>();
            _scrollRect = gameObject.GetComponent<ScrollRect>();
            // The scrolled content is taken to be child 0 of this object; both transform fields
            // and the later grid lookups depend on that.
            _scrollViewTransform = transform.GetChild(0).GetComponent<RectTransform>();
        }

        private void OnEnable() {
            ChangeMovementTypeIfNeeded();
        }

        private void LateUpdate() {
            int childCount = 0;
            _currentHorizontalItemsCount = 0;
            _currentVerticalItemsCount = 0;
    
            Vector2 items = Vector2.zero;
            
            for(int i = 0; i < transform.GetChild(0).childCount; i++) {
                if(i == 0)
                    items = transform.GetChild(0).GetChild(i).transform.position;
                    
                if(transform.GetChild(0).GetChild(i).gameObject.activeInHierarchy) {
                    childCount++;
                    if(items.x == transform.GetChild(0).GetChild(i).position.x)
                        _currentHorizontalItemsCount += 1;
                    if(items.y == transform.GetChild(0).GetChild(i).position.y)
                        _currentVerticalItemsCount += 1;
                }
            }

            ChangeMovementTypeIfNeeded();
        }

        private void ChangeMovementTypeIfNeeded() {
            var gridLayoutGroup = transform.GetChild(0).GetComponent<GridLayoutGroup>();
            float width = 0.0f;
            float height = 0.0f;
            
            if(gridLayoutGroup) {
                var itemSize = new Vector2(gridLayoutGroup.cellSize.x + gridLayoutGroup.spacing.x,
                    gridLayoutGroup.cellSize.y + gridLayoutGroup.spacing.y);
                var alignment = gridLayoutGroup.childAlignment;
                // The configured alignment is saved here and written back before the method
                // returns.
                gridLayoutGroup.childAlignment = TextAnchor.UpperLeft;

                if(!LockWidth) {
                    // Width grows with the column count: cell 100, spacing 10, four columns and
                    // horizontal padding 20 give 4 × 110 + 20 = 460. With ExpandScrollView, a
                    // wider container replaces that value.
                    width = itemSize.x * _currentVerticalItemsCount + gridLayoutGroup.padding.horizontal;

                    if(_containerTransform.rect.width > width && ExpandScrollView)
                        width = _containerTransform.rect.width;

                    height = _containerTransform.rect.height;
                } else {
                    height = itemSize.y * _currentHorizontalItemsCount + gridLayoutGroup.padding.vertical;

                    if(_containerTransform.rect.height > height && ExpandScrollView)
                        height = _containerTransform.rect.height;

                    width = _containerTransform.rect.width;
                }

                // sizeDelta holds the difference from the container, so a 460-wide grid in a
                // 300-wide container gets an x delta of 160, and the locked axis gets 0.
                _scrollViewTransform.sizeDelta = new Vector2(width - _containerTransform.rect.width,
                    height - _containerTransform.rect.height);
                
                gridLayoutGroup.childAlignment = alignment;
            } else {
                width = _scrollViewTransform.rect.width;
                height = _scrollViewTransform.rect.height;
            }

            // Scrolling switches on when either dimension exceeds the container; without a grid,
            // the content's current rect is used unchanged.
            if(_containerTransform.rect.width < width || _containerTransform.rect.height < height) {
                _scrollRect.enabled = true;
                _isScrollOverContainer = true;
            } else {
                _scrollRect.enabled = false;
                _isScrollOverContainer = false;
            }
        }
    }
}
