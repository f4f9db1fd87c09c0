/*
 * Base for panels that hold a fixed list of BurgerItems, filled by index at reset and updated by
 * burger id afterwards.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.UI.Views.Restaurant.Items;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;
using UnityEngine;

namespace Assets.Scripts.Engine.UI.Views.Restaurant.Subviews
{
    public class SubviewWithBurgersConatiner : MonoBehaviour
    {
        [SerializeField] protected List<BurgerItem> _burgerItems;
        
        public void ResetViewWith(List<BurgerData> _burgerDatas, bool isTask)
        {
            // Loops over the items, so the data list needs at least as many entries; with isTask
            // true each item is also shown as fully ready.
            for (var i = 0; i < _burgerItems.Count; i++)
            {
                _burgerItems[i].ResetViewWith(_burgerDatas[i]);
                if (isTask)
                {
                    _burgerItems[i].UpdateViewAsAllReady();
                }
            }
        }
        
        public void ChangeBurgerWith(int burgerId, BurgerData burgerData, bool isTask)
        {
            // List.Find returns null when no item has this id.
            var burgerItem = _burgerItems.Find(bi => bi.BurgerId == burgerId);
            burgerItem.ChangeViewWith(burgerData, isTask, true);
        }
    }
}
