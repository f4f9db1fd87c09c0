/*
 * Runs a dropdown list whose entries come from an item container built from a template item.
 * AddItem sets up each new entry and wires its selection signal to OnSomeItemSelected. That
 * handler copies the entry's text and ID into the header, closes the list and dispatches
 * SignalOnSomeItemSelected. OnButtonDropClick switches between DropList and HideList using
 * _currentlyDropped. Both of those methods flip the arrow's X scale, show or hide the container
 * object and dispatch their own signal, so listeners can follow the open state.
 */
using strange.extensions.signal.impl;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;

namespace AllaVex.Engine.UI.Components
{
    public class DropDownList : strange.extensions.mediation.impl.View
    {
        public Signal SignalOnSomeItemSelected = new Signal();
        public Signal SignalOnListDroped = new Signal();
        public Signal SignalOnListClosed = new Signal();

        [SerializeField]
        private DropDownListItem _dropDownListItem;
        [SerializeField]
        private ItemContainer _itemsContainer;
        [SerializeField]
        private TextMeshProUGUI _currentChosenItemText;
        [Tooltip("Стрелка справа")]
        [SerializeField]
        private GameObject _dropArrow;

        /// <summary>
        /// A negative value means nothing is chosen: Awake sets -1, and OnEnable with
        /// DeselectOnEnable sets -9999. Selecting an entry replaces it with that entry's ID.
        /// </summary>
        public int CurrentSelectedItemID { get; private set; }
        /// <summary>
        /// Builds a new list on each read by casting every container entry, so an entry that is not
        /// a DropDownListItem shows up as null.
        /// </summary>
        public List<DropDownListItem> CurrentItems { get { return _itemsContainer.CurrentItems.Select(item => item as DropDownListItem).ToList(); }}
        public bool DeselectOnEnable = true;
        private bool _currentlyDropped = false;
          
        [Inject]
        public IDebug jDebug { get; set; }

        protected override void Awake()
        {
            base.Awake();
            // Builds the container from the template, with 0 as the second argument, only when it
            // is not yet instantiated. A container that is already set up keeps its entries.
            if (!_itemsContainer.IsInstantiateed)
            {
                _itemsContainer.InstaniteContainer(_dropDownListItem, 0);
            }
            CurrentSelectedItemID = -1;
            _currentChosenItemText.text = Singleton<LocalizationMLS>.Instance.GetText("DROPDOWNLIST_ELEMENT_NOT_CHOSEN_LABEL", false);
        }

        public void ClearItems()
        {
            _itemsContainer.ClearCurrentItems();
        }

        public void AddItem(string itemText, int id)
        {
            // The cast gives null when the container returns something other than a
            // DropDownListItem, and that case takes the error branch.
            DropDownListItem addedItem = _itemsContainer.AddItem() as DropDownListItem;

            if (addedItem != null)
            {
                addedItem.Init(itemText, id);
                addedItem.SignalOnItemSelected.AddListener(OnSomeItemSelected);
            }
            else
            {
                jDebug.LogError("Error: Cant instantiate DropDownListItem in DropDownList", false, null);
            }
        }

        public void OnEnable ()
	    {
            // HideList runs before the early return, so the list always starts closed on enable
            // and SignalOnListClosed fires even when the selection is kept.
            HideList();

            if (DeselectOnEnable == false)
            {
                return;
            }

            _currentChosenItemText.text = Singleton<LocalizationMLS>.Instance.GetText("DROPDOWNLIST_ELEMENT_NOT_CHOSEN_LABEL", false);
            CurrentSelectedItemID = -9999;
	    }

        public void OnButtonDropClick()
        {
            if (_currentlyDropped)
            {
                HideList();
            }
            else
            {
                DropList();
            }       
        }

        private void OnSomeItemSelected(DropDownListItem dropDownListItem)
        {
            _currentChosenItemText.text = dropDownListItem.Text;
            CurrentSelectedItemID = dropDownListItem.ID;
            HideList();
            SignalOnSomeItemSelected.Dispatch();

        }

        private void DropList()
        {
            _dropArrow.transform.localScale = new Vector3(-1, 1, 1);
            _itemsContainer.gameObject.SetActive(true);
            _currentlyDropped = true;
            SignalOnListDroped.Dispatch();
        }

        public void HideList()
        {
            _dropArrow.transform.localScale = new Vector3(1, 1, 1);
            _itemsContainer.gameObject.SetActive(false);
            _currentlyDropped = false;
            SignalOnListClosed.Dispatch();
        }
    }
}
