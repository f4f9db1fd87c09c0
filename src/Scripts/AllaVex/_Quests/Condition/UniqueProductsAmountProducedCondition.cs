/*
 * Tracks a quest condition that sums produced-and-collected product counts toward a target from
 * the balance data entry "value_1". InitLocalStateData seeds the sum from
 * CityStatistics.TotalProducedProducts, using the same handler that handles live events.
 * StartEvaluateCondition subscribes that handler to OnProductProduceAndCollectSignal. Once the sum
 * reaches the target, CheckIsAchieved clamps it, sets IsAchived and unsubscribes.
 */
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilities;
using AllaVex.GameLogic.Utilites;
using UnityEngine;
using strange.extensions.injector.api;
using Assets.LanraRa.Utilities;
using strange.extensions.signal.impl;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;

public class MUniqueProductsAmountProducedCondition : Condition, IUniqueProductsAmountProducedCondition
{
    private int _currentProducedProducts;
    
    public int UniqueProductsCountToAchieve { get; set; }
    
    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }
    [Inject]
    public OnProductProduceAndCollectSignal jOnProductProduceAndCollectSignal { get; set; }
    
    public override string Description
    {
        get
        {
            return LocalizationUtils.SafeFormat(base.Description, _currentProducedProducts,
                UniqueProductsCountToAchieve);
        }
    }

    public override void InitServerBalanceData()
    {
        int result;
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out result))
            UniqueProductsCountToAchieve = result;
    }
    
    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);
        var origCondition = condition as IUniqueProductsAmountProducedCondition;
        if (origCondition != null)
        {
            UniqueProductsCountToAchieve = origCondition.UniqueProductsCountToAchieve;
        }
    }

  
    protected override ICondition GetNewConditionInstance { get { return jInjectionBinder.GetInstance<IUniqueProductsAmountProducedCondition>(); } }

   
    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);
        var result = target as IUniqueProductsAmountProducedCondition;
        if (result == null) return;
        result.UniqueProductsCountToAchieve = UniqueProductsCountToAchieve;
    }

    public override Requirement GetConditionRequirement()
    {
        // The reported current value is the constant 0; only the target comes from this instance.
        return new Requirement(0, UniqueProductsCountToAchieve, 0);
    }

    public override void StartEvaluateCondition()
    {
        jOnProductProduceAndCollectSignal.AddListener(OnProductProduced);
    }

    /// <summary>
    /// The count is added for every product id. productID and mapObject are not read, which lets
    /// InitLocalStateData pass null and id 0.
    /// </summary>
    private void OnProductProduced(IMapObject mapObject, Id<Product> productID, int count)
    {
        // A zero count returns before any dispatch, so seeding with a total of 0 sends no update.
        if (count == 0)
        {
            return;
        }

        _currentProducedProducts += count;
        
        CheckIsAchieved();
        // The update is dispatched after the check on each nonzero event, including the call from
        // InitLocalStateData.
        jOnAchievementUpdateSignal.Dispatch(this);
    }

    private bool CheckIsAchieved()
    {
        if (_currentProducedProducts >= UniqueProductsCountToAchieve)
        {
            IsAchived = true;
            // Clamping turns a sum of 57 with a target of 50 into 50, so the description shows 50
            // of 50.
            _currentProducedProducts = UniqueProductsCountToAchieve;
            jOnProductProduceAndCollectSignal.RemoveListener(OnProductProduced);
            return true;
        }
        return false;
    }

    public override void InitLocalStateData()
    {
        OnProductProduced(null, new Id<Product>(0), CityStatistics.TotalProducedProducts);
    }
}
