/*
 * Runs the step in which the player chooses and places the first headquarters. It opens the
 * ChooseHQPanel and plays a chain of replics whose completions reveal the panel's heavy, agro and
 * button parts one after another. It then waits on a press action that covers the whole panel. The
 * panel's own click callbacks create the chosen HQ type and complete that action. The action's
 * OnComplete then finds the new HQ on the map and moves it to a fixed tile, and build-confirm
 * actions are queued that accept either type.
 */
using System;
using Assets.Scripts.GameLogic.BuildingSystem.CityMaps.Models.impl;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.Engine.UI.Views.MapObjectPreview;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.GameLogic.BuildingSystem.CityMaps.Models.api;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.Engine.UI.Views.Popups;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using Assets.LanraRa.Utilities;

public class TutorialViewBuildFirstHQ : TutorialView
{
    /// <summary>
    /// The two HQ types the player can pick; both are accepted later, when the placed HQ is
    /// searched for and when the build is confirmed.
    /// </summary>
    readonly Id_IMapObjectType _industrialHQTypeID = new Id_IMapObjectType(81);
    readonly Id_IMapObjectType _agriculturalHQTypeID = new Id_IMapObjectType(108);
    /// <summary>
    /// Map position the created HQ is forced to, whichever type was chosen.
    /// </summary>
    readonly Vector2F _hqMapPosition = new Vector2F(4, 15);
    
    [Inject]
    public IConstructionController jConstructionController { get; set; }
    
    public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
    {
        if (stepType != StepType.BuildFirstHQ)
        {
            return;
        }

        base.OnTutorialStepStarted(stepType, onComplete);

        var panel = UIManager.GetPanel<ChooseHQPanel>();
        // Shown and reset up front; the replic completions below then call ShowHeavy, ShowAgro and
        // ShowButtonsAndCharacters in that order.
        panel.Show();
        panel.ResetView();

        AddOnlyReplicAction("TUTORIAL_CITY_CHOOSE_SECTOR_0", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.Cool)
            .SetCamera(TutorialViewSharedControls.ResidentialBuildingCameraPos);

        AddOnlyReplicAction("TUTORIAL_CITY_CHOOSE_SECTOR_1", ReplicCharacter.Girl, ReplicPosition.Right, CharacterExpression.Idle, true);
        var showAction = AddOnlyReplicAction("TUTORIAL_CITY_CHOOSE_SECTOR_2", ReplicCharacter.Girl, ReplicPosition.LeftBubbleUp, CharacterExpression.LookAt, true);
        showAction.SetCamera(TutorialViewSharedControls.HQCameraPos);
        showAction.OnComplete = () => { panel.ShowHeavy(); };
        AddOnlyReplicAction("TUTORIAL_CITY_CHOOSE_SECTOR_3", ReplicCharacter.Engineer, ReplicPosition.LeftBubbleUp, CharacterExpression.Idle).OnComplete = () => { panel.ShowAgro(); };
        AddOnlyReplicAction("TUTORIAL_CITY_CHOOSE_SECTOR_4", ReplicCharacter.Farmer, ReplicPosition.RightBubbleUp, CharacterExpression.Idle).OnComplete = () => { panel.ShowButtonsAndCharacters(); };

        var chooseHQAction = jInjectionBinder.GetInstance<TutorialActionPressButton>();
        // Targets the whole panel with an invisible arrow; a plain press does not finish it,
        // DoCompleteAction from OnHeavyClicked or OnAgroClicked does.
        chooseHQAction.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, panel.gameObject, true,
                            this, new VeilParams{arrowMode = EArrowMode.Invisible});

        chooseHQAction.OnComplete = () =>
        {
            var currentMapObject = jGameManager.CurrentCityMapView.Objects;
            // Matches either HQ type, because the player's choice is not stored in this class.
            var hq = currentMapObject.Find(curr => curr.ObjectTypeId == _agriculturalHQTypeID || curr.ObjectTypeId == _industrialHQTypeID);
            hq.DragComponent.HardChangePostion(_hqMapPosition);
        };

        ActionsToDoList.Add(chooseHQAction);

        panel.OnHeavyClicked = () =>
        {
            panel.Hide();

            // The HQ is created at the default (zero) position; the chooseHQAction OnComplete
            // handler later moves it to _hqMapPosition.
            jConstructionController.CreateMapObject(_industrialHQTypeID, 0, default(Vector3F));
            chooseHQAction.DoCompleteAction(false);
        };
        
        panel.OnAgroClicked = () =>
        {
            panel.Hide();
            
            jConstructionController.CreateMapObject(_agriculturalHQTypeID, 0, default(Vector3F));
            chooseHQAction.DoCompleteAction(false);
        };

        // Build confirmation is queued with both type ids, since either HQ may have been chosen.
        AddBuildConfirmAndWaitActions(_industrialHQTypeID, _agriculturalHQTypeID);
        ActionCompletedCallback();
    }
}
