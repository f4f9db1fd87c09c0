/*
 * Keeps the player's tutorial progress in step with the server. The current step is stored in the
 * injected player profile, so every read and write goes through the profile. Advancing the step
 * dispatches the step-changed signal at once, but the step-completed signal waits for the server's
 * acknowledgement. The class also holds fixed grid cells for tutorial road building, and helpers
 * that find a shop entry or a map object view for tutorial arrows to point at.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Commands;
using Assets.Scripts.Engine.UI.Controllers.MainScreen;
using Assets.Scripts.Engine.UI.Localization;
using Assets.Scripts.Engine.UI.Models.Api;
using Assets.Scripts.Engine.UI.Views.MainScreen;
using Assets.Scripts.GameLogic.BuildingSystem.RoadBuilder.Commands;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using Assets.Scripts.GameLogic.TutorialSystem.commands;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.GameLogic.UISystem.api;
using Assets.Scripts.Resources_Proxy;
using AllaVex.Engine.UI.Views.BuildingsShopPanel;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.impl;
using UnityEngine;

namespace Assets.Scripts.GameLogic.TutorialSystem.impl
{
	public class Tutorial : ITutorial
	{

		#region Injects

		[Inject]
		public IPlayerProfile jPlayerProfile { get; set; }

		[Inject]
		public IServerCommunicator jServerCommunicator { get; set; }

		[Inject]
		public IGameManager jGameManager { get; set; }

		[Inject]
		public SignalOnTutorialStepChanged jSignalOnTutorialStepChanged { get; set; }

		[Inject]
		public SignalOnTutorialStepCompleted jSignalOnTutorialStepCompleted { get; set; }

		#endregion

		#region Fields

		/// <summary>
		/// No copy is cached here, so any change made elsewhere on the profile is seen at once.
		/// </summary>
		public StepType CurrentStep
		{
			get { return jPlayerProfile.TutorialStep; }
			set { jPlayerProfile.TutorialStep = value; }
		}

		public bool IsTutorialCompleted
		{
			// A step whose integer value is 1000 or more counts as finished, so 999 is still in
			// progress and 1000 is completed.
			get { return (int)CurrentStep >= 1000; }
		}

		#endregion

		/// <summary>
		/// Residential road cells form a straight line along x = 9, from y = 7 down to y = 3, five
		/// cells in all.
		/// </summary>
		private List<Vector2>  _buildRoadForResidentalPositions = new List<Vector2>()
		{
			new Vector2(9,7),
			new Vector2(9,6),
			new Vector2(9,5),
			new Vector2(9,4),
			new Vector2(9,3),
		};
		public List<Vector2> BuildRoadForResidentalPositions
		{
			get { return _buildRoadForResidentalPositions; }
			set { _buildRoadForResidentalPositions = value; }
		}
	
		/// <summary>
		/// Four cells along x = 7, from y = 10 down to y = 7. The bakery and metal factory lists
		/// share (7,9), (7,8) and (7,7).
		/// </summary>
		private List<Vector2>  _buildRoadForBakeryPositions = new List<Vector2>()
		{
			new Vector2(7,10),
			new Vector2(7,9),
			new Vector2(7,8),
			new Vector2(7,7),
		};

		public List<Vector2> BuildRoadForBakeryPositions
		{
			get { return _buildRoadForBakeryPositions; }
			set { _buildRoadForBakeryPositions = value; }
		}


		private List<Vector2>  _buildRoadForMetalFactoryPositions = new List<Vector2>()
		{
			new Vector2(7,9),
			new Vector2(7,8),
			new Vector2(7,7),
			new Vector2(7,6),
		};

		public List<Vector2> BuildRoadForMetalFactoryPositions
		{
			get { return _buildRoadForMetalFactoryPositions; }
			set { _buildRoadForMetalFactoryPositions = value; }
		}

		/// <summary>
		/// Mark Step As Completed
		/// </summary>
		public void StepCompleted(StepType stepType)
		{
			// The step advances by one enum value whatever stepType is; stepType is only forwarded
			// to the completed signal. The local step changes before the server replies.
			CurrentStep++;
			jSignalOnTutorialStepChanged.Dispatch(CurrentStep);
			jServerCommunicator.StepCompleted( ()=>
			{
				// The completed signal fires only inside the server callback, so its listeners run
				// after the step-changed listeners have already run.
				jSignalOnTutorialStepCompleted.Dispatch(stepType);
			});
		}

		public void JumpStep(StepType stepType, Action onJumped)
		{
			// If the step already matches, onJumped runs at once with no server call. Otherwise
			// the new step, the signal and onJumped all wait for the server callback.
			if (CurrentStep != stepType)
				jServerCommunicator.JumpStep((int)stepType, ()=>
				{
					CurrentStep = stepType;
					jSignalOnTutorialStepChanged.Dispatch(CurrentStep);
					onJumped();
				});
			else
				onJumped();
		}

		public GameObject FindObjectInShop(BuildingsShopPanelView buildingsShopPanelView, Id_IMapObjectType typeToFind)
		{
			foreach (var currentItem in buildingsShopPanelView.BuildingsContainer.CurrentItems)
			{
				// A direct cast, so any container item that is not a BuildingItem throws
				// InvalidCastException.
				var buildingItem = (AllaVex.Engine.UI.Extensions.BuildingsShopPanel.BuildingItem)currentItem;
				if (buildingItem.CurrentMapObject.ObjectTypeID == typeToFind)
				{
					// The first matching item is scrolled into view before its buy button is
					// returned. Null means no item of that type is in the shop.
					buildingsShopPanelView.ScrollTo(buildingItem, false);
					return buildingItem.GetBuyButtonGameObject();
				}
			}
			return null;
		}

		public MapObjectView FindMapObjectViewOnMapByType(AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes typeObjectToFind)
		{
			var temp = jGameManager.CurrentCityMap.FindMapObject(typeObjectToFind);
			// If no object of the type is on the map, the currently selected object view is
			// returned instead, and that view may itself be null.
			var tempView = temp != null ? jGameManager.CurrentCityMapView.GetMapObjectById(temp.MapID) : jGameManager.CurrentSelectedObjectView;

			return tempView;
		}
	}
}
