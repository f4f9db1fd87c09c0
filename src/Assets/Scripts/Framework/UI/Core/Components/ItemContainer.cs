/*
 * Keeps a list of pooled UI items parented under Container, drawing them from an MObjectsPull that
 * is created once per component. InstaniteContainer resets the pool, sets it up from a Component
 * prefab, and prewarms it by taking and returning the requested number of items, which leaves
 * nothing shown. AddItem and RemoveItem then take items from the pool and give them back, while
 * CurrentItems tracks the items in use.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.LanraRa.Utilities.Pulls;

namespace Assets.LanraRa.UI.Core.Components
{
    public class ItemContainer : MonoBehaviour
    {
        public Transform Container;

        public int Count;

        protected virtual IObjectsPull ItemsPull { get; set; }

        private bool _isInit;
        private bool _isInstantiateed;

        private readonly List<IPullableObject> _currentItems = new List<IPullableObject>();
        public List<IPullableObject> CurrentItems
        {
            get { return _currentItems; }
        }

        public bool IsInstantiateed
        {
            get { return _isInstantiateed; }
        }
        protected virtual void Awake()
        {
            Init();
        }

        /// <summary>
        /// Guarded so the pool is created only once. InstaniteContainer calls it too, which covers
        /// a call that comes before Awake has run.
        /// </summary>
        private void Init()
        {
            if (!_isInit)
            {
                ItemsPull = new MObjectsPull();
                _isInit = true;
            }
        }

        /// <summary>Fills the pool from the prefab with <see cref="Count"/> items made ahead.</summary>
        public void InstaniteContainer(IPullableObject prefab)
        {
            InstaniteContainer(prefab, Count);
        }

        public void InstaniteContainer(IPullableObject prefab, int count)
        {
            // AddItem casts each item to Component to reach its Transform, so the prefab must be
            // one.
            if(!(prefab is Component))
                throw new System.Exception("Prefab item must be Component!");

            // Clears the old pool and frees the shown items before the pool is set up with the new
            // prefab.
            ClearContainer();
            Init();
            ItemsPull.InstanitePull(prefab);
            _isInstantiateed = true;
            // Prewarm: with a count of 5, five items are taken and parented, then all freed, so
            // the pool holds them and CurrentItems ends empty.
            for (var i = 0; i < count; i++)
            {
                AddItem();
            }

            foreach (var item in CurrentItems)
            {
                item.FreeObject();
            }
            CurrentItems.Clear();
        }

        /// <summary>
        /// Parents the item under Container as the last child, so items appear in call order. Local
        /// scale is reset because SetParent keeps world scale by default.
        /// </summary>
        public IPullableObject AddItem()
        {
            var obj = ItemsPull.GetInstance();
            CurrentItems.Add(obj);
            var comp = obj as Component;
            comp.transform.SetParent(Container);
            comp.transform.SetAsLastSibling();
            comp.transform.localScale = Vector3.one;
            return obj;
        }

        /// <summary>
        /// Frees only items that this container tracks; any other item is logged and left alone.
        /// </summary>
        public void RemoveItem(IPullableObject item)
        {
            if (CurrentItems.Contains(item))
            {
                item.FreeObject();
                CurrentItems.Remove(item);
            }
            else
                Debug.LogWarning("Doesn't contains item+" + item);
        }

        /// <summary>
        /// Out-of-range indices, negative ones included, are logged and ignored.
        /// </summary>
        public void RemoveItem(int itemIndex)
        {
            if(itemIndex >= 0 && itemIndex < CurrentItems.Count)
            {
                var item = CurrentItems[itemIndex];
                item.FreeObject();
                CurrentItems.Remove(item);
            }
            else            
                Debug.LogError("Item indes is out of range");            
        }

        /// <summary>
        /// Calls ClearPull on the pool first, then frees and forgets the items still in use.
        /// </summary>
        public void ClearContainer()
        {
            if (ItemsPull != null)
            {
                ItemsPull.ClearPull();
            }

            ClearCurrentItems();
        }

        public void ClearCurrentItems()
        {

            if (CurrentItems == null) return;
            foreach (var item in CurrentItems)
            {
                item.FreeObject();
            }
            CurrentItems.Clear();
        }
    }
}
