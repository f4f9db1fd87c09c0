/*
 * Mediates the construction confirm panel between the construction controller and its view.
 * Construction-state, road-creation and selection signals show the panel and point it at the
 * controller's selected object. The view's OK and Cancel signals confirm or cancel the change on
 * the controller and are then re-broadcast as confirm or cancel signals. The build button's
 * clickability follows whether the placement area is free, roads are always buildable, and opening
 * another panel cancels build mode.
 */
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using strange.extensions.signal.impl;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using Assets.LanraRa.Utilities;

namespace AllaVex.Engine.UI.Views.ConstractConfirmPanel
{
	/// <summary>
	/// Dispatched after the panel cancels a construction change; it carries no payload.
	/// </summary>
	public class SignalOnCancelConstractInView : Signal { }
	/// <summary>
	/// Dispatched after a non-road construction is confirmed and the panel hidden.
	/// </summary>
	public class SignalOnConfirmConstractInView : Signal { }

	public class ConstractConfirmPanelMediator : UIPanelMediator
	{
		#region Injections
		[Inject] public SignalOnMapObjectChangedSelect jSignalOnMapObjectChangedSelect {get;set;}
		[Inject] public SignalOnStartRoadCreation jSignalOnStartRoadCreation { get; set; }

		[Inject] public ConstractConfirmPanelView View {get;set;}
		[Inject] public IConstructionController ConstructionController {get;set;}
		[Inject] public SignalMoveMapObjectView SignalMoveMapObjectView {get;set;}
		[Inject] public SignalOnConstructControllerChangeState jSignalOnConstructControllerChangeState { get; set; }
		[Inject] public SignalOnShownPanel jSignalOnShownPanel { get; set; }
		[Inject] public SignalOnCancelConstractInView jSignalOnCancelConstractInView { get; set; }
		[Inject] public SignalOnConfirmConstractInView jSignalOnConfirmConstractInView { get; set; }
		[Inject] public OnPlayerOpenedPanelSignal jSignalOnPlayerOpenedPanel { get; set; }
		#endregion

		public override void OnRegister()
		{
			jSignalOnStartRoadCreation.AddListener(OnStartRoadCreation);
			jSignalOnMapObjectChangedSelect.AddListener(OnSelectMapObject);

			View.OnCancelSignal.AddListener(OnCancelBuild);
			View.OnOkSignal.AddListener(OnConfirmBuild);
		    SignalMoveMapObjectView.AddListener(OnMapObjectMove);
		    jSignalOnConstructControllerChangeState.AddListener(OnConstructionControllerStateChangedSignal);
		    jSignalOnPlayerOpenedPanel.AddListener(CloseBuildingMode);
		}

	    /// <summary>
	    /// Goes through the view's cancel handler, so opening another panel only cancels while the
	    /// view is visible and the hard tutorial is completed.
	    /// </summary>
	    private void CloseBuildingMode()
	    {
	        if (View.Visible)
	        {
	            View.OnCancelButtonClick();
	        }
	    }

	    private void OnConstructionControllerStateChangedSignal(bool isEnabledConstruct)
	    {
	        if (isEnabledConstruct)
	        {
	            View.Show(ConstructionController.IsRoadBuildingMode);
	            View.SetTarget(ConstructionController.SelectedObjectView);
	        }
	        else
	        {
	            View.Hide();
            }
        }

	    /// <summary>
	    /// Road creation always shows the panel in road mode; the tile count is not read.
	    /// </summary>
	    private void OnStartRoadCreation(int roadTilesCount)
		{
			View.Show(true);
			View.SetTarget(ConstructionController.SelectedObjectView);
		}

		/// <summary>
		/// Deselection does nothing here; the panel appears only when an object is selected while
		/// build mode is on.
		/// </summary>
		private void OnSelectMapObject(MapObjectView sender, bool isSelected)
		{
			if(isSelected && ConstructionController.IsBuildModeEnabled)
			{
				View.Show(ConstructionController.IsRoadBuildingMode);
				View.SetTarget(ConstructionController.SelectedObjectView);
			}
		}

		/// <summary>
		/// In road building mode the panel stays shown and no confirm signal goes out; for any
		/// other object the panel hides and the signal is dispatched.
		/// </summary>
		private void OnConfirmBuild()
		{
			ConstructionController.ConfirmChangeObject();

			if (!ConstructionController.IsRoadBuildingMode)
			{
				View.Hide();
			    jSignalOnConfirmConstractInView.Dispatch();
			}
		}

		/// <summary>
		/// Cancel always reverts on the controller, hides the panel and dispatches the cancel
		/// signal.
		/// </summary>
		private void OnCancelBuild()
		{
			ConstructionController.CancelChangeObject();
			View.Hide();
		    jSignalOnCancelConstractInView.Dispatch();
		}

	    /// <summary>
	    /// Movement sets clickability from IsAreaFree for any object; Update then overrides it to
	    /// enabled for roads while the panel is visible.
	    /// </summary>
	    private void OnMapObjectMove(Vector2F newPos, AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IMapObject obj)
	    {
	        View.BuildButton.interactable = ConstructionController.IsAreaFree;
	    }

	    /// <summary>
	    /// While visible, a selected road is always buildable and any other selected object only
	    /// when its area is free; with no selection the button keeps its last state.
	    /// </summary>
	    private void Update()
	    {
            if(!View.Visible) {
                return;
            }

            if(ConstructionController.SelectedModel != null) {
                if(ConstructionController.SelectedModel.MapObjectType == AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.Road) {
                    View.BuildButton.interactable = true;
                } else {
                    View.BuildButton.interactable = ConstructionController.IsAreaFree;
                }
            }
        }
	}
}
