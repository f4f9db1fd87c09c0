/*
 * Fills the production-finish popup with the price from its settings; Initialize casts the
 * settings to FinishProductionPopupSettings, so settings of any other type make the cast throw.
 */
namespace Assets.Scripts.Engine.UI.Views.Popups
{
    using Scripts.Engine.UI.Views.Popups.Settings;
    using UnityEngine;
    using UnityEngine.UI;

    public class FinishProductionPopup : BasePopupView
    {
        [SerializeField] private Text _countText;

        public override void Initialize(IPopupSettings settings)
        {
            var prop = (FinishProductionPopupSettings)settings;

            this._countText.text = prop.Price.ToString();
        }
    }
}
