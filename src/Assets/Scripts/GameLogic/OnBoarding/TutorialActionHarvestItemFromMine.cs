/*
 * A tutorial step that waits for the mine returned by GetMineFunc to produce and collect
 * ProductId. The pre-check caches the mine in _mine and reports done if the parent check passes or
 * the mine has no produce slots. It also reports done if no slot is producing the product while
 * _producedProduct is null. Activate then listens to the mine's own produce-and-collect signal, or
 * completes at once if no mine was cached. The handler detaches itself on a match.
 */
using System;
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using strange.extensions.injector.api;
using UnityEngine;

public class TutorialActionHarvestItemFromMine : TutorialAction
{
    public Id<Product> ProductId;
    /// <summary>
    /// Must be set before the pre-check, which calls it without a null check.
    /// </summary>
    public Func<IMineObject> GetMineFunc;

    private IMineObject _mine;
    private IProducingItemData _producedProduct;

    public override bool PreActivateIsCompletedCheck()
    {
        if (ParentFunc != null && ParentFunc())
        {
            return true;
        }

        // Activate relies on this cached value, so the pre-check must run first. Otherwise _mine
        // is null and Activate completes immediately.
        _mine = GetMineFunc();

        if (_mine.CurrentProduceSlots == null || _mine.CurrentProduceSlots.Count == 0)
        {
            return true;
        }

        foreach (IProduceSlot produceSlot in _mine.CurrentProduceSlots)
        {
            // A slot still producing the target product means the step is not done yet.
            if (produceSlot.ItemDataIsProducing != null && produceSlot.ItemDataIsProducing.OutcomingProducts == ProductId)
            {
                return false;
            }
        }

        if (_producedProduct == null)
        {
            return true;
        }

        return false;
    }

    public override void Activate(GameObject fullGUIBlocker)
    {
        base.Activate(fullGUIBlocker);
        if (_mine != null)
        {
            _mine.jOnProductProduceAndCollectSignal.AddListener(OnMineCollected);
            return;
        }
        DoCompleteAction();
    }

    private void OnMineCollected(IMapObject mapObject, Id<Product> id, int arg3)
    {
        // Compares by reference to the cached mine and requires the exact product id; the count
        // argument is ignored.
        if (mapObject == _mine && id == ProductId)
        {
            _mine.jOnProductProduceAndCollectSignal.RemoveListener(OnMineCollected);
            DoCompleteAction();
        }
    }
}
