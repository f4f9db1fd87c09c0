/*
 * Tracks how many products of any kind the city has produced and collected, toward a target count.
 * The target comes from balance data or is copied from a prototype; progress comes from saved
 * states and city statistics. After StartEvaluateCondition, each produce-and-collect signal adds
 * its count and sends an achievement update. Once progress reaches the target, it is clamped
 * there, the condition is marked achieved and it stops listening.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilites;
using AllaVex.GameLogic.Utilities;
using UnityEngine;

/// <summary>
/// Условие: произвести (и собрать) заданное количество продуктов любого вида.
/// </summary>
public class MProductsTotalProducedCondition : Condition, IProductsTotalProducedCondition
{
    private int _currentProducedProducts;

    public int CountProducedProducts { get; set; }

    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }
    [Inject]
    public OnProductProduceAndCollectSignal jOnProductProduceAndCollectSignal { get; set; }

    public override string Description
    {
        get { return LocalizationUtils.SafeFormat(base.Description, _currentProducedProducts, CountProducedProducts); }
    }

    public override void InitServerBalanceData()
    {
        int result;
        // In balance data "value_1" is the target; if it does not parse, the target keeps its old
        // value.
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out result))
            CountProducedProducts = result;
    }

    public override void InitServerStatesData()
    {
        base.InitServerStatesData();
        // In states data the same key holds saved progress; a failed parse leaves it 0. Saved
        // progress above the target is cut to it, e.g. 12 of 10 becomes 10.
        int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out _currentProducedProducts);
        if (_currentProducedProducts > CountProducedProducts)
            _currentProducedProducts = CountProducedProducts;
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);
        var origCondition = condition as IProductsTotalProducedCondition;
        if (origCondition != null)
            CountProducedProducts = origCondition.CountProducedProducts;
    }

    protected override ICondition GetNewConditionInstance { get { return jInjectionBinder.GetInstance<IProductsTotalProducedCondition>(); } }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);
        var result = target as IProductsTotalProducedCondition;
        if (result == null) return;
        result.CountProducedProducts = CountProducedProducts;
    }

    public override Requirement GetConditionRequirement()
    {
        return new Requirement(0, CountProducedProducts, _currentProducedProducts);
    }

    public override void StartEvaluateCondition()
    {
        jOnProductProduceAndCollectSignal.AddListener(OnProductProduced);
    }

    private void OnProductProduced(IMapObject mapObject, Id<Product> productID, int count)
    {
        // Zero or negative counts are ignored, so progress never goes down.
        if (count <= 0)
            return;

        _currentProducedProducts += count;

        CheckIsAchieved();
        // The update is sent on every counted product, not only when the target is reached.
        jOnAchievementUpdateSignal.Dispatch(this);
    }

    private bool CheckIsAchieved()
    {
        // A target of 0 is met on the first check.
        if (_currentProducedProducts >= CountProducedProducts)
        {
            _currentProducedProducts = CountProducedProducts;
            IsAchived = true;
            jOnProductProduceAndCollectSignal.RemoveListener(OnProductProduced);
            return true;
        }

        return false;
    }

    public override void InitLocalStateData()
    {
        // Takes the larger of saved progress and the city's total, e.g. saved 4 and total 7 gives
        // 7, then checks the target.
        _currentProducedProducts = Mathf.Max(_currentProducedProducts, CityStatistics.TotalProducedProducts);
        CheckIsAchieved();
    }
}
