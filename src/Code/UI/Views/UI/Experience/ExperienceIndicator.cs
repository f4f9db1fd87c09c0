/*
 * Starts reward fly animations in response to game events. PostConstruct subscribes to building
 * completion, sector order sending, quest completion and achievement reward claims. The quest and
 * achievement paths both go to OnAwardCollected, which starts screen-based overlay animations for
 * soft currency, premium currency and experience. Building completion animates experience from the
 * building's world position through a separate signal. Order sending calls the experience and gold
 * helpers, with a half-second delay between them when both amounts are nonzero.
 */
using System.Collections;
using System.Linq;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using AllaVex.GameLogic.Achievements.impl;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.OrderDesk;
using AllaVex.GameLogic.Orders;
using AllaVex.GameLogic.Quests;
using Assets.LanraRa.UI.Core.Signals;
using UnityEngine;

public class ExperienceIndicator : UIPanelView
{
    [SerializeField] private Sprite _expIcon;
    
    [Inject] public StartUIObjectAnimationSignal jStartUIObjectAnimationSignal { get; set; }
    [Inject] public StartUIObjectOverlayAnimationSignal jStartUIObjectOverlayAnimationSignal { get; set; }
    [Inject] public IGameManager jGameManager { get; set; }
    [Inject] public SignalOnMapObjectBuildFinished jSignalOnMapObjectBuildFinished { get; set; }
    [Inject] public SignalOnQuestComplete jSignalOnQuestComplete { get; set; }
    [Inject] public SignalOnSectorsOrderSended jSignalOnSectorsOrderSended { get; set; }
    [Inject] public SignalOnRewardClaimed jSignalOnRewardClaimed { get; set; }
    
    /// <summary>
    /// StrangeIoC calls [PostConstruct] methods after injection, so the signal properties are
    /// already set when listeners are added.
    /// </summary>
    [PostConstruct]
    public void PostConstruct()
    {
        jSignalOnMapObjectBuildFinished.AddListener(OnBuildingComplete);
        // The sector argument is dropped; only the order slot is used.
        jSignalOnSectorsOrderSended.AddListener((orderSlot, sector) => OnOrderDescComplete(orderSlot));
        // For quests and achievements, the claim button's transform is the starting point of the
        // animation.
        jSignalOnQuestComplete.AddListener((quest, button) => OnAwardCollected(button, quest.AwardActions));
        jSignalOnRewardClaimed.AddListener((achievement,button) => OnAwardCollected(button, achievement.AwardActions));
    }

    private void OnAwardCollected(Transform pTransform, System.Collections.Generic.List<IAwardAction> awards)
    {
        if (pTransform == null)
            return;

        // Only the first award of each type counts; if two soft currency awards are present, only
        // the first award's count is shown.
        var softCurrencyAward = awards.FirstOrDefault(x => x.AwardType == AwardActionTypes.SoftCurrency);
        // The transform's position is treated as a screen point and converted to world space
        // through the main camera.
        if (softCurrencyAward != null)
            jStartUIObjectOverlayAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(pTransform.position), FlyDestinationType.SoftCurrency, null, $"{softCurrencyAward.AwardCount}");
        
        var premiumCurrencyAward = awards.FirstOrDefault(x => x.AwardType == AwardActionTypes.PremiumCurrency);
        if (premiumCurrencyAward != null)
            jStartUIObjectOverlayAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(pTransform.position), FlyDestinationType.PremiumCurrency, null, $"{premiumCurrencyAward.AwardCount}");
        
        var xpAward = awards.FirstOrDefault(x => x.AwardType == AwardActionTypes.Experience);
        // A missing experience award becomes 0, which skips the experience animation.
        var xpAmount = xpAward != null ? xpAward.AwardCount : 0;
        if (xpAmount > 0)
            StartAnimation(pTransform, xpAmount);
    }

    private void StartAnimation(Transform pTransform, int xpAmount)
    {
        if (pTransform == null)
            return;
        
        jStartUIObjectOverlayAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(pTransform.position), FlyDestinationType.Experience, _expIcon, xpAmount.ToString());
    }

    /// <summary>
    /// With both experience and coins nonzero, the helpers run in a coroutine with a 0.5-second
    /// gap. Otherwise both are called immediately.
    /// </summary>
    private void OnOrderDescComplete(IOrderSlot orderSlot)
    {
        if (orderSlot.Awards.Experience != 0 && orderSlot.Awards.Coins != 0)
        {
            StartCoroutine(StartExpAndFlyAnimations(orderSlot));
        }
        else
        {
            StartExpFlyAnimation(orderSlot);
            StartGoldFlyAnimation(orderSlot);
        }
    }

    public IEnumerator StartExpAndFlyAnimations(IOrderSlot orderSlot)
    {
        StartExpFlyAnimation(orderSlot);
        yield return new WaitForSeconds(0.5f);
        StartGoldFlyAnimation(orderSlot);
    }

    public void StartExpFlyAnimation(IOrderSlot orderSlot)
    {
    }

    public void StartGoldFlyAnimation(IOrderSlot orderSlot)
    {
    }

    /// <summary>
    /// Roads never animate, whatever their experience value.
    /// </summary>
    private void OnBuildingComplete(IMapObject mapObject)
    {
        if (mapObject.MapObjectType == MapObjectintTypes.Road)
            return;
            
        var mapBuilding = mapObject as IMapBuilding;
        // Objects that are not buildings, or that grant no construction experience, produce no
        // animation.
        if (mapBuilding != null && mapBuilding.UserExpForConstract != 0)
        {
            StartAnimation(mapObject, mapBuilding.UserExpForConstract);
        }
    }
    
    private void StartAnimation(IMapObject mapObject, int xpAmount)
    {
        // If the map view or the object's view is missing, the method returns without dispatching
        // anything.
        var mapView = jGameManager.GetMapView(mapObject.SectorId);
        if (mapView == null)
            return;
        
        var buildingView = mapView.GetMapObjectById(mapObject.MapID);
        if (buildingView == null)
            return;
        
        // This path uses the non-overlay animation signal with the building view's world position,
        // unlike the screen-based award path.
        jStartUIObjectAnimationSignal.Dispatch(buildingView.CacheMonobehavior.CachedTransform.position, FlyDestinationType.Experience, _expIcon, xpAmount.ToString());
    }
}
