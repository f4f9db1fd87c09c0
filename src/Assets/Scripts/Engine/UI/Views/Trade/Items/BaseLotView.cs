/*
 * Abstract base for the lot views that a trade card switches between. It supplies pooled lifetime,
 * a shared title text and a server-wait hook that each subclass implements. Deselect does nothing
 * unless a subclass overrides it.
 */
using Assets.LanraRa.Utilities.Pulls;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
    public abstract class BaseLotView : GameObjectPullable, ILotView
    {
        [SerializeField]
        protected Text _itemText;
        
        public Text Title
        {
            get { return _itemText; }
        }

        public abstract void WaitForServer(bool isWait);

        public virtual void Deselect()
        {
        }
    }
}
