/*
 * Client state and actions for the auction. It holds the shop lots offered by others and the
 * player's own market lots, and wraps each server request in currency checks, confirmation popups,
 * resource changes and signals. Buying a lot, adding a slot and paid closing compare currency with
 * the price first. Then a confirmation or a not-enough-money popup is shown, and the outcome is
 * reported as an AuctionActionResult. After application init and after a lot is created, a timed
 * request asks whether any of the player's lots have sold.
 */
using Assets.LanraRa.UtilitesEngine;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using System;
using System.Collections.Generic;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Extensions.CurrencyInfo;
using Assets.Scripts.Engine.UI.Extensions.Trade.signals;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.Scripts.Engine.UI.Views.Trade;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;

namespace AllaVex.GameLogic.Auction
{
    public class AuctionData : IAuctionData
    {
        [Inject] public IAuctionConfigData jAuctionConfigData { get; set; }
        [Inject] public IServerCommunicator ServerCommunicator { get; set; }
        [Inject] public IGameManager jGameManager { get; set; }
        [Inject] public IPlayerProfile jPlayerProfile { get; set; }
        [Inject] public SignalOnUserTradeDataUpdated jSignalOnUserAuctionDataUpdated { get; set; }
        [Inject] public Engine.UI.Extensions.Trade.SignalHideTradePanel jSignalHideTradePanel { get; set; }
        [Inject] public Engine.UI.Extensions.MapObjects.Warehouse.SignalShowWarehousePanel jSignalShowWarehousePanel { get; set; }
        [Inject] public SignalOnUserTradeDataLoaded jSignalOnUserTradeDataLoaded { get; set; }
        [Inject] public SignalOnActionWithCurrency jSignalOnActionWithCurrency { get; set; }
        [Inject] public SignalOnSomeSlotBought jSignalOnSomeSlotBought { get; set; }
        [Inject] public SignalOnCreateNewLot jSignalOnCreateNewLot { get; set; }
        [Inject] public IDebug jDebug { get; set; }
        [Inject] public AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals.FinishApplicationInitSignal OnFinishApplicationInitSignal { get; set; }
        [Inject] public strange.extensions.injector.api.IInjectionBinder Binder { get; set; }
        [Inject] public IPopupManager jPopupManager { get; set; }
        [Inject] public ITimerManager jTimerManager { get; set; }
        [Inject] public IProductsData jProductsData { get; set; }
        [Inject] public TradeSaledSignal jTradeSaledSignal { get; set; }
        [Inject] public TradePurchasedSignal jTradePurchasedSignal { get; set; }

        public List<ILot> ShopLots { get; set; }
        public List<ILot> MarketLots { get; set; }

        public Dictionary<int, int> LevelsForFilters { get; set; }
        public int OpenAuctionLevel { get; set; }
        
        /// <summary>
        /// Timer for the sold-lot check; replaced on each relaunch and cancelled once a sale is
        /// reported.
        /// </summary>
        private ITimer _selledProductCheckTimer;

        [PostConstruct]
        public void PostConstruct()
        {
            OnFinishApplicationInitSignal.AddListener(RelaunchSelledProductCheckTimer);
        }

        /// <summary>
        /// Does nothing while the trading market building on the global city map is locked.
        /// Otherwise it cancels any running check and sets a timeout of 10. Its callback asks the
        /// server how many lots have sold. A positive count cancels the timer and dispatches
        /// SignalOnSomeSlotBought; zero leaves the timer as it is.
        /// </summary>
        private void RelaunchSelledProductCheckTimer()
        {
            if (jGameManager.GlobalCityMapView.TradingMarketBuildingView.MapBuildingModel.IsLocked)
            {
                return;
            }
            
            if (_selledProductCheckTimer != null)
            {
                _selledProductCheckTimer.CancelTimeout();
            }
            
            _selledProductCheckTimer = jTimerManager.SetTimeout(10f, tickTime =>
            {
                jDebug.Log("RelaunchSelledProductCheckTimer check...");
                ServerCommunicator.CheckSelledProducts(countSelledProducts =>
                {
                    if (countSelledProducts > 0)
                    {
                        _selledProductCheckTimer.CancelTimeout();
                        jSignalOnSomeSlotBought.Dispatch();
                    }
                });
            });
        }

        /// <summary>
        /// Price of the next extra slot grows linearly with the slots owned above the default. For
        /// example, start 100, increment 50, default 3 and 5 available slots give 100 + 50 * 2 =
        /// 200; with exactly the default count it equals the start price.
        /// </summary>
        public int AdditionalSlotPrice =>
            jAuctionConfigData.AdditionalSlotStartPrice +
            jAuctionConfigData.AdditionalSlotIncrementValue * (jPlayerProfile.AvailableTradeSlots - jAuctionConfigData.DefaultSlotsForSaleCount);

        /// <summary>
        /// Replaces the shop list, filter levels and opening level with the server's result for the
        /// filter, attaches product data, then calls back.
        /// </summary>
        public void LoadShopLots(ProductsFilterType filterType, Action callback)
        {
            ServerCommunicator.LoadShopLots(filterType, lots =>
            {
                ShopLots = lots.Lots;
                LevelsForFilters = lots.LevelsForFilters;
                OpenAuctionLevel = lots.OpenAuctionLevel;
                SetProductInfo(ShopLots);
                callback?.Invoke();
            });
        }

        /// <summary>
        /// The loaded signal is dispatched before MarketLots is replaced, so its listeners still
        /// see the previous list.
        /// </summary>
        public void LoadUserTradeData(Action<List<ILot>> callback = null)
        {
            ServerCommunicator.LoadUserTradeData(data =>
            {
                jSignalOnUserTradeDataLoaded.Dispatch();
                MarketLots = data;
                SetProductInfo(data);
                callback?.Invoke(data);
            });
        }
        
        /// <summary>
        /// With enough hard currency, a confirmation popup leads to a request for one more slot
        /// than currently available, and cancelling reports Cancel. A shortfall shows a popup with
        /// the missing amount, hides the trade panel on Ok, and reports NotEnoughMoney either way.
        /// </summary>
        public void AddNewSlot(Action<AuctionActionResult> callback = null)
        {
            if (jPlayerProfile.PlayerResources.HardCurrency >= AdditionalSlotPrice)
            {
                var settings = new PurchaseByPremiumPopupSettings(AdditionalSlotPrice, null);
                jPopupManager.Show(settings, result =>
                {
                    if (result == PopupResult.Ok)
                    {
                        // The callback's arguments are not read; the charge and slot count below
                        // come from client values.
                        ServerCommunicator.AddNewTradeSlot(jPlayerProfile.AvailableTradeSlots + 1, (spendedPremium, currentPremium, maxSlots) =>
                        {
                            // Charged before the slot count rises, so the price matches the one
                            // shown in the popup; swapping these two lines would charge the next
                            // slot's higher price.
                            jPlayerProfile.PlayerResources.BuyHardCurrency(AdditionalSlotPrice);
                            jPlayerProfile.AvailableTradeSlots += 1;
                            callback?.Invoke(AuctionActionResult.Done);
                        });
                    }
                    else
                    {
                        callback?.Invoke(AuctionActionResult.Cancel);
                    }
                });
            }
            else
            {
                // Shows only the missing part, e.g. a price of 200 with 150 hard currency shows
                // 50.
                var settings = new NotEnoughMoneyPopupSettings(PriceType.OnlyHard, AdditionalSlotPrice - jPlayerProfile.PlayerResources.HardCurrency);
                jPopupManager.Show(settings, result =>
                {
                    if (result == PopupResult.Ok)
                    {
                        jSignalHideTradePanel.Dispatch();
                    }
                    callback?.Invoke(AuctionActionResult.NotEnoughMoney);
                });
            }
        }

        /// <summary>
        /// Checks soft currency first, then warehouse space for the lot amount. Missing space shows
        /// a popup that can open the warehouse, and NotEnoughSpace is reported at once without
        /// waiting for that popup. When both checks pass, onRequestSended runs before the purchase
        /// request; missing money is handled as in AddNewSlot but with soft currency.
        /// </summary>
        public void BuyoutLot(ILot lot, Action<AuctionActionResult> callback = null, Action onRequestSended = null)
        {
            if (jPlayerProfile.PlayerResources.SoftCurrency >= lot.CurrentPrice)
            {
                if (!jPlayerProfile.PlayerResources.IsCanPlaceToWarehouse(lot.Amount))
                {
                    jPopupManager.Show(new NotEnoughSpacePopupSettings(), result =>
                    {
                        if (result == PopupResult.Ok)
                        {
                            jSignalShowWarehousePanel.Dispatch(true);
                        }
                    });
                    callback?.Invoke(AuctionActionResult.NotEnoughSpace);
                    return;
                }
                
                onRequestSended?.Invoke();
                ConfirmPurchase(lot, callback);
            }
            else
            {
                var settings = new NotEnoughMoneyPopupSettings(PriceType.OnlySoft, lot.CurrentPrice - jPlayerProfile.PlayerResources.SoftCurrency);
                jPopupManager.Show(settings, result =>
                {
                    if (result == PopupResult.Ok)
                    {
                        jSignalHideTradePanel.Dispatch();
                    }
                    callback?.Invoke(AuctionActionResult.NotEnoughMoney);
                });
            }
        }

        /// <summary>
        /// The lot leaves ShopLots before the request, so it is gone from the local list whatever
        /// the server answers. A false answer shows an error popup and reports
        /// ItemWasPurchasedByAnotherPlayer without touching resources. On success, soft currency is
        /// charged and the products are added before the currency, purchase and callback
        /// notifications go out.
        /// </summary>
        private void ConfirmPurchase(ILot lot, Action<AuctionActionResult> callback = null)
        {
            ShopLots.Remove(lot);

            ServerCommunicator.BuyoutLot(lot, result =>
            {
                if (!result)
                {
                    jPopupManager.Show(new TradePurchaseErrorPopupSettings(), null);
                    callback?.Invoke(AuctionActionResult.ItemWasPurchasedByAnotherPlayer);
                    return;
                }

                jPlayerProfile.PlayerResources.BuySoftCurrency(lot.CurrentPrice);
                jPlayerProfile.PlayerResources.AddProduct(lot.ProductId, lot.Amount);
                
                // Currency-use event tagged with the auction action; the product name is null when
                // no product is attached to the lot.
                jSignalOnActionWithCurrency.Dispatch(new SoftInfo(CurrencyConsumeActions.Auction, new Price
                {
                    SoftPrice = lot.CurrentPrice
                }, lot.Product != null ? lot.Product.ProductName : null));
                
                jTradePurchasedSignal.Dispatch(lot);

                callback?.Invoke(AuctionActionResult.Done);
            });
        }

        /// <summary>
        /// Builds the lot through the injector from the given values and the current city name,
        /// then sends it. The lot the server returns, not the local one, gets product data and
        /// decides which product and amount are removed from the player's resources.
        /// </summary>
        public void CreateNewLot(int slotNumber, Product product, int amount, int price, Action<ILot> callback = null, Action onError = null)
        {
            var lot = Binder.GetInstance<ILot>();
            lot.SlotNumber = slotNumber;
            lot.ProductId = product.ProductTypeID;
            lot.Amount = amount;
            lot.CurrentPrice = price;
            lot.OwnerCityName = jGameManager.CurrentUserCity.CityName;
            lot.Product = product;
            
            ServerCommunicator.CreateLot(lot, newLot =>
            {
                // Starts the sold-lot check only when none exists or it is no longer enabled, so a
                // running countdown is not restarted by each new lot.
                if (_selledProductCheckTimer == null || !_selledProductCheckTimer.IsEnabled)
                {
                    RelaunchSelledProductCheckTimer();
                }

                newLot.Product = jProductsData.GetProduct(newLot.ProductId);
                jPlayerProfile.PlayerResources.RemoveProduct(newLot.ProductId, newLot.Amount);
                
                jSignalOnCreateNewLot.Dispatch(newLot);
                
                callback?.Invoke(newLot);
            });
        }

        /// <summary>
        /// The server's returned lot is not read: the coins credited are the local lot's
        /// CurrentPrice. onSuccess runs before the status resets to Undefined and before the sold
        /// signal goes out, so it still sees the old status.
        /// </summary>
        public void CollectLotCoins(ILot lot, Action<ILot> onSuccess)
        {
            ServerCommunicator.CollectLotCoins(lot.LotId.Value, serverLot =>
            {
                jPlayerProfile.PlayerResources.AddSoftCurrency(lot.CurrentPrice);
                onSuccess(lot);

                lot.Status = LotStatus.Undefined;

                jTradeSaledSignal.Dispatch(lot);
            });
        }

        /// <summary>
        /// Closing costs RemoveLotPrice in hard currency and needs confirmation. When the player
        /// can afford it, onRequestSended and callback are called without null checks, so both must
        /// be passed. onRequestSended runs only after Ok, and a false server answer reports
        /// ItemWasPurchasedByAnotherPlayer without charging.
        /// </summary>
        public void CloseLot(ILot lot, Action<AuctionActionResult> callback, Action onRequestSended)
        {
            if (jPlayerProfile.PlayerResources.HardCurrency >= jAuctionConfigData.RemoveLotPrice)
            {
                jPopupManager.Show(new PurchaseByPremiumPopupSettings(jAuctionConfigData.RemoveLotPrice, null), res =>
                {
                    if (res == PopupResult.Ok)
                    {
                        onRequestSended.Invoke();
                        
                        ServerCommunicator.CloseLot(lot, result =>
                        {
                            if (!result)
                            {
                                callback(AuctionActionResult.ItemWasPurchasedByAnotherPlayer);
                                return;
                            }
                            jPlayerProfile.PlayerResources.BuyHardCurrency(jAuctionConfigData.RemoveLotPrice);

                            callback(AuctionActionResult.Done);
                        });
                    }
                    else
                    {
                        callback(AuctionActionResult.Cancel);
                    }
                });
            }
            else
            {
                var notEnoughSettings = new NotEnoughMoneyPopupSettings(PriceType.OnlyHard,
                    jAuctionConfigData.RemoveLotPrice - jPlayerProfile.PlayerResources.HardCurrency);
                jPopupManager.Show(notEnoughSettings, null);
                
                callback?.Invoke(AuctionActionResult.NotEnoughMoney);
            }
        }

        /// <summary>
        /// Closes without any currency check or charge; onRequestSended runs before the request,
        /// and both actions must be non-null because neither is checked.
        /// </summary>
        public void CloseLotByAd(ILot lot, Action<AuctionActionResult> callback, Action onRequestSended)
        {
            onRequestSended();
            
            ServerCommunicator.CloseLotByAd(lot, result =>
            {
                if (!result)
                {
                    callback(AuctionActionResult.ItemWasPurchasedByAnotherPlayer);
                    return;
                }
            
                callback(AuctionActionResult.Done);
            });
        }

        /// <summary>
        /// Overwrites Product on every lot with the products data entry for its ProductId; the list
        /// itself must not be null.
        /// </summary>
        private void SetProductInfo(List<ILot> lots)
        {
            foreach (var lot in lots)
            {
                lot.Product = jProductsData.GetProduct(lot.ProductId);
            }
        }
    }
}
