/*
 * Shows a confirmation popup for removing a trade lot. Initialize fills the product card and the
 * price from a TradeItemCard. AdState chooses which removal button and message are visible.
 * Confirming reports the card through OnConfirmLotSignal, and any other close reports it through
 * OnCloseButtonClickSignal. Tooltip requests from the product card are passed on to the injected
 * tooltip show and hide signals. Initialize must run before Hide or OnConfirmButtonClick, because
 * those send the stored card.
 */
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using strange.extensions.signal.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;

public class ConfirmTradeItemPopup : UIPanelView
{
    [SerializeField]
    private ProductCountCard _productCountCard;
    
    [Inject]
    public SignalOnNeedToShowTooltip jSignalOnNeedToShowTooltip { get; set; }

    [Inject]
    public SignalOnNeedToHideTooltip jSignalOnNeedToHideTooltip { get; set; }

    public TextMeshProUGUI ConfirmPriceText;

    [SerializeField]
    private TextMeshProUGUI _confirmationMessage;

    [SerializeField]
    private Button _removeByPremButton;
    [SerializeField]
    private Button _removeByAdButton;

    private TradeItemCard _currentItemCard;

    private bool _isTradeConfirmed;
    public Signal<TradeItemCard> OnCloseButtonClickSignal = new Signal<TradeItemCard>();
    public Signal<TradeItemCard> OnConfirmLotSignal = new Signal<TradeItemCard>();

    [Inject]
    public IProductsData jProductsData { get; set; }

    public void Initialize(TradeItemCard item, AllaVex.GameLogic.BuildingSystem.Products.Models.Api.IProductTextureContainer textureContainer, int removePrice)
    {
        _productCountCard.Initialize(jProductsData.GetProduct(item.CurrentLot.ProductId),
            textureContainer.GetProductSprite(item.CurrentLot.ProductId), true, item.CurrentLot.Amount);
        
        // Removing before adding keeps a single subscription when Initialize runs again on the
        // same popup, so one selection does not dispatch the tooltip twice.
        _productCountCard.SignalOnSelected.RemoveListener(OnItemSelect);
        _productCountCard.SignalOnSelected.AddListener(OnItemSelect);
        
        _productCountCard.SignalOnHideTooltip.RemoveListener(OnItemHide);
        _productCountCard.SignalOnHideTooltip.AddListener(OnItemHide);

        ConfirmPriceText.text = removePrice.ToString();

        _currentItemCard = item;
        // Reset for each new lot so that a confirm from an earlier showing does not suppress the
        // close signal this time.
        _isTradeConfirmed = false;
    }

    public void AdState(bool isAdUsed)
    {
        // When isAdUsed is true, only the ad button shows and the free-removal message is used.
        // When it is false, only the premium button and the regular removal message show.
        _removeByAdButton.gameObject.SetActive(isAdUsed);
        _removeByPremButton.gameObject.SetActive(!isAdUsed);
        _confirmationMessage.text = Singleton<LocalizationMLS>.Instance.GetText(isAdUsed ? "AUCTION_MSG_REMOVE_ITEM_FREE" : "AUCTION_MSG_REMOVE_ITEM", false);
    }
    
    private void OnItemHide()
    {
        jSignalOnNeedToHideTooltip.Dispatch();
    }

    private void OnItemSelect(TooltipData tooltipData)
    {
        // Only product tooltips are changed before dispatch. All other tooltip types pass through
        // unchanged.
        switch (tooltipData.Type)
        {
            case TooltipType.ProductItems:
                // The tooltip's go-to action closes this popup, which also sends the close signal
                // unless the lot was confirmed.
                tooltipData.OnGoToClickAction = Hide;
                break;
        }
        
        jSignalOnNeedToShowTooltip.Dispatch(tooltipData);
    }
    
    public override void Hide()
    {
        // After OnConfirmButtonClick the flag is set, so the confirmed card is not also reported
        // as closed.
        if (!_isTradeConfirmed)
        {
            OnCloseButtonClickSignal.Dispatch(_currentItemCard);
        }
        
        base.Hide();
    }

    public void OnConfirmButtonClick()
    {
        // The flag has to be set before Hide runs, otherwise Hide would dispatch the close signal
        // as well as the confirm signal.
        _isTradeConfirmed = true;
        OnConfirmLotSignal.Dispatch(_currentItemCard);
        Hide();
    }
}
