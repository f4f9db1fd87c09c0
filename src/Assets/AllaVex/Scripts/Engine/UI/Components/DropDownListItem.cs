/*
 * One dropdown entry. Init stores its shown text and ID, and OnSelectThisItem dispatches the item
 * itself through SignalOnItemSelected. OnPush removes every listener and blanks the text, so
 * listeners added by DropDownList.AddItem do not remain after it.
 */
using strange.extensions.signal.impl;
using TMPro;
using UnityEngine;
using Assets.LanraRa.Utilities.Pulls;

namespace AllaVex.Engine.UI.Components
{
    public class DropDownListItem : GameObjectPullable
    {
        public Signal<DropDownListItem> SignalOnItemSelected = new Signal<DropDownListItem>();
        public int ID { get; private set; }
        public string Text { get { return _itemText.text; } }

        [SerializeField]
        private TextMeshProUGUI _itemText;

        public override void OnPush()
        {
            SignalOnItemSelected.RemoveAllListeners();
            _itemText.text = string.Empty;
        }

        public void Init(string itemText, int id)
        {
            _itemText.text = itemText;
            ID = id;
        }

        public void OnSelectThisItem()
        {
            SignalOnItemSelected.Dispatch(this);
        }
    }
}
