/*
 * Runs the first-harvest step for either the industrial or the farm branch, chosen by the step
 * type. Both branches first queue waits for the matching business sector. The industrial branch
 * then queues collecting product 157 from a mine, while the farm branch shows a how-to screen
 * followed by a crop-harvest action. Each harvest action gets a delegate, GetIronView or
 * FindAgriculturalFieldGameObject, that supplies the object to highlight when asked. FindMine is
 * the shared lookup that ties the mine action to its ready-product icon.
 */
using System;
using AllaVex.Engine.UI;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.Engine.UI.Views.Agriculture;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
using AllaVex.Engine.UI.Extensions.Agricultural;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models;

public class TutorialViewCollectFirstProduct : TutorialView
{
    [SerializeField]
    Button _nextButtonHowToHarvestCrop;

    [Inject]
    public IWorldSpaceCanvas WorldSpaceCanvas { get; set; }

    
    public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
    {
        // Only the two collect steps pass; for any other step the view stays idle.
        if (stepType != StepType.Industrial_CollectFirstProduct && stepType != StepType.Farm_CollectFirstProduct)
        {
            return;
        }

        base.OnTutorialStepStarted(stepType, onComplete);

        // Example: Farm_CollectFirstProduct gives isIndustrial false, so the step waits for
        // FarmBusinesSectorID and the crop branch runs.
        var isIndustrial = stepType == StepType.Industrial_CollectFirstProduct;
        AddWaitForTargetSectorIfNeedActions(isIndustrial ? HeavyBusinesSectorID : FarmBusinesSectorID);
        if (isIndustrial)
        {
            AddCollectIronAction();
        }
        else
        {
            // The farm branch shows the harvest how-to first, using the serialized button as its
            // next control, and then queues the harvest action.
            AddHowToShowAction(_nextButtonHowToHarvestCrop.gameObject, TutorialViewSharedControls.HowToController.ShowHowToHarvestCrops);
            AddHarvestCropAction();
        }
        ActionCompletedCallback();

    }


    void AddCollectIronAction()
    {
        var mineTakeAction = jInjectionBinder.GetInstance<TutorialActionHarvestItemFromMine>();
        mineTakeAction.ProductId = new Id<Product>(157);
        // This is the same FindMine that GetIronView uses, so the action and the highlighted icon
        // refer to one mine.
        mineTakeAction.GetMineFunc = FindMine;
        mineTakeAction.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerWorldSpace, null, true, this,
                            new VeilParams{ OffsetMin = new Vector2(15F, 15F), OffsetMax = new Vector2(15F, 15F)}, GetIronView);
        mineTakeAction.SetCamera(TutorialViewSharedControls.MineCameraPos);

        ActionsToDoList.Add(mineTakeAction);
    }

    GameObject GetIronView()
    {
        var mine = FindMine();
        // Scans the world-space ready-product icons for the one whose map object MapID equals the
        // mine's; its ButtonTapArea is what the player is shown to tap.
        var item = (ReadyProductItem)WorldSpaceCanvas.ReadyProudctsController.ItemContainer.CurrentItems.Find(i => ((ReadyProductItem)i).MapObjectView.MapObjectModel.MapID == mine.MapID);
        return item.ButtonTapArea;
    }

    void AddHarvestCropAction()
    {
        // The agricultural panel's transform becomes the veil's TargetObject, with SiblingOffset
        // -1 and a fully transparent tint (alpha 0).
        var viewAgro = UIManager.GetPanel<AgriculturalPanelView>();

        var takeCropAction = jInjectionBinder.GetInstance<TutorialActionStartHarvestCrops>();
        takeCropAction.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtMapObject, null, true,
                            this, new VeilParams{ OffsetMin = new Vector2(20F, 60F), OffsetMax = new Vector2(0F, 60F),
                                                  TintColor = new Color(0F, 0F, 0F, 0F),
                                                  TargetObject = viewAgro.transform, SiblingOffset = -1}, FindAgriculturalFieldGameObject);
        takeCropAction.SetCamera(TutorialViewSharedControls.CropsCameraPos);

        ActionsToDoList.Add(takeCropAction);
    }
}
