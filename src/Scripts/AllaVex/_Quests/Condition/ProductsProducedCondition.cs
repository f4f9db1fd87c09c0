/*
 * Tracks a quest condition that is met once a given product has been produced and collected in a
 * given amount. Balance data gives the product in "value_1" and the amount in "value_2". Progress
 * comes from saved state in "value_2", or from CityStatistics.ProducedProducts in
 * InitLocalStateData. After StartEvaluateCondition, each matching OnProductProduceAndCollectSignal
 * adds its count. CheckIsAchieved then clamps progress to Amount, sets IsAchived and unsubscribes.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilities;
using AllaVex.GameLogic.Utilites;
using UnityEngine;
using strange.extensions.injector.api;

public class ProductsProducedCondition : Condition, IProductsProducedCondition
{
    private int _currentCount;

    public Id<Product> ProductType { get; set; }
    public int Amount { get; set; }

    [Inject]
    public OnProductProduceAndCollectSignal jOnProductProduceAndCollectSignal { get; set; }
    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

    public override string Description
    {
        get
        {
            return LocalizationUtils.SafeFormat(base.Description, _currentCount, Amount, LocalizationUtils.GetProductText(ProductType));
        }
    }

    public override void InitServerBalanceData()
    {
        int result;
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out result))
            ProductType = new Id<Product>(result);

        if(int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_2"), out result))
            Amount = result;
    }

    public override void InitServerStatesData()
    {
        base.InitServerStatesData();
        // If parsing fails, the count is set to 0. A saved value above Amount is cut down, so 12
        // with an Amount of 10 becomes 10.
        int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_2"), out _currentCount);
        if (_currentCount >= Amount)
            _currentCount = Amount;
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);
        var origCondition = condition as IProductsProducedCondition;
        if (origCondition != null)
        {
            ProductType = origCondition.ProductType;
            Amount = origCondition.Amount;
        }
    }

    protected override ICondition GetNewConditionInstance { get { return jInjectionBinder.GetInstance<IProductsProducedCondition>(); } }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);
        var result = target as IProductsProducedCondition;
        if (result == null) return;
        result.ProductType = ProductType;
        result.Amount = Amount;
    }

    [Inject]
    public IProductsData ProductsData { get; set; }
    
    public override Requirement GetConditionRequirement()
    {
        // Unlike the other counting conditions in this document, this one passes the product id as
        // the first Requirement argument.
        return new Requirement(ProductType.Value, Amount, _currentCount);
    }

    public override void StartEvaluateCondition()
    {
        jOnProductProduceAndCollectSignal.AddListener(OnProductsUpdated);
    }

    /// <summary>
    /// The dictionary is not read; this method only re-runs the threshold check.
    /// </summary>
    public void OnProductsUpdatedDict(Dictionary<Id<Product>, int> products)
    {
        CheckIsAchieved();
    }

    public void OnProductsUpdated(IMapObject mapObject, Id<Product> productID, int count)
    {
        if (ProductType == productID)
        {
            // Zero-count events are skipped, so they neither trigger the check nor dispatch an
            // update.
            if (count == 0)
            {
                return;
            }

            _currentCount += count;
            CheckIsAchieved();
            // An update is dispatched on every matching nonzero event, including the one that
            // reaches the target.
            jOnAchievementUpdateSignal.Dispatch(this);
        }
    }

    public bool CheckIsAchieved()
    {
        if (_currentCount >= Amount)
        {
            IsAchived = true;
            _currentCount = Amount;
            // Unsubscribing here stops counting once Amount is reached.
            jOnProductProduceAndCollectSignal.RemoveListener(OnProductsUpdated);
            return true;
        }
        return false;
    }

    public override void InitLocalStateData()
    {
        // TryGetValue replaces the current count with the statistic, or with 0 when the product
        // has no entry. The check that follows can then mark the condition achieved without any
        // signal being dispatched.
        CityStatistics.ProducedProducts.TryGetValue(ProductType, out _currentCount);
        CheckIsAchieved();
    }
}
