/*
 * Routes tooltip signals to one of three tooltip views. PostConstruct subscribes to the show
 * signal and wires the hide signal to the simple and description tooltips only; the special items
 * tooltip closes through its own buttons or a press on it. Show requests are dispatched by
 * TooltipType: Simple goes to the simple tooltip, and ProductItems goes to the description tooltip
 * unless the product's Level is 0, which opens the special items tooltip with buy and go-to
 * actions.
 */
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace Assets.Scripts.Engine.UI.Views.Tooltips
{
    public class TooltipsManager : View
    {
        [SerializeField] private SimpleTooltip _simpleTooltip;
        [SerializeField] private SpecialItemsTooltip _specialItemsTooltip;
        [SerializeField] private SimpleTooltipWithDescription _simpleTooltipWithDescription;
        
        [Inject] public SignalOnNeedToHideTooltip jSignalOnNeedToHideTooltip { get; set; }
        [Inject] public SignalOnNeedToShowTooltip jSignalOnNeedToShowTooltip { get; set; }
        [Inject] public IProductsData jProductsData { get; set; }

        [PostConstruct]
        public void PostConstruct()
        {
            jSignalOnNeedToShowTooltip.AddListener(OnNeedToShowTooltipSignal);
            
            jSignalOnNeedToHideTooltip.AddListener(_simpleTooltip.HideTooltip);
            jSignalOnNeedToHideTooltip.AddListener(_simpleTooltipWithDescription.HideTooltip);
        }

        private void OnNeedToShowTooltipSignal(TooltipData tooltipData)
        {
            // TooltipType values other than these two are ignored.
            switch (tooltipData.Type)
            {
                case TooltipType.Simple:
                    _simpleTooltip.ShowTooltip(tooltipData.Message, tooltipData.ItemTransform);
                    break;

                case TooltipType.ProductItems:
                    if (tooltipData.ProductItem.Level != 0)
                    {
                        // The description is the localized "get from" prefix joined directly to
                        // the product description, with no separator added.
                        _simpleTooltipWithDescription.ShowTooltip(tooltipData.ProductItem.ProductName,
                                                                  Singleton<LocalizationMLS>.Instance.GetText("SHARED_TOOLTIP_GET_FROM", false) + tooltipData.ProductItem.ProductDescription,
                                                                  tooltipData.ItemTransform);
                    }
                    else
                    {
                        _specialItemsTooltip.ShowTooltip(tooltipData);
                    }
                    break;
            }
        }
    }
}
