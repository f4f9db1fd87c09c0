/*
 * A tappable area that closes its target dropdown. In Awake it subscribes to the list's open and
 * close signals. While the list is open, it turns on its Image's raycast target and its Button's
 * interactability, and it turns both off when the list closes. OnTapThisArea calls HideList.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.LanraRa.Utilities;

namespace AllaVex.Engine.UI.Components
{
    [RequireComponent(typeof(Button), typeof(Image))]
    public class HideDropDownListArea : MonoBehaviour
    {
        [Tooltip("Целевой выпадающий список")]
        [SerializeField]
        private DropDownList _targetDropDownList;

        private CacheMonobehavior _cachedMonobehavior;

        public CacheMonobehavior CachedMonobehavior
        {
            // Created on first access and reused afterwards. RequireComponent guarantees the Image
            // and Button that the handlers look up.
            get { return _cachedMonobehavior ?? (_cachedMonobehavior = new CacheMonobehavior(this)); }
        }

        protected void Awake()
        {
            _targetDropDownList.SignalOnListDroped.AddListener(OnListDroped);
            _targetDropDownList.SignalOnListClosed.AddListener(OnListClosed);
        }

        private void OnListDroped()
        {
            CachedMonobehavior.GetCacheComponent<Image>().raycastTarget = true;
            CachedMonobehavior.GetCacheComponent<Button>().interactable = true;
        }

        private void OnListClosed()
        {
            CachedMonobehavior.GetCacheComponent<Image>().raycastTarget = false;
            CachedMonobehavior.GetCacheComponent<Button>().interactable = false;
        }

        public void OnTapThisArea()
        {
            _targetDropDownList.HideList();
        }
    }
}
