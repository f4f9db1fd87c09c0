/*
 * Shows a shop building's build requirements (time, energy, products) and its rewards (experience,
 * population, energy, sector icons). SetMapObject stores the building and its shop item, fills
 * both sections through RefreshProperties, then lines the tooltip up horizontally with the item.
 * It does this once at once and again at end of frame. Any new touch reported by the injected
 * begin-touch signal hides the tooltip unless CanHide is false. A pointer-down on the tooltip
 * itself sets a flag that lets the next such touch pass without hiding it.
 */
using System;
using System.Collections;
using strange.extensions.context.api;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.Engine.UI.Components;
using TMPro;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.Engine.UI.Extensions.BuildingsShopPanel;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;

namespace AllaVex.Engine.UI.Views.BuildingsShopPanel
{
	public class BuildingPropertiesTooltip : UIPanelView, IPointerDownHandler
	{
		[SerializeField] private RewardsContainer _rewardsContainer;
		[SerializeField] private ProductsContainer _productsToBuildContainer;

		[SerializeField] private TextGameObject _timeRequierments;
		[SerializeField] private GameObject _energyRequierments;
		[SerializeField] private GameObject _requirementsContainer;

		[Inject] public IProductsData jProductsData { get; set; }

		[Inject] public SignalOnBeginTouch jSignalOnBeginTouch { get; set; }

		[Inject] public IMapObjectsGenerator jMapObjectsGenerator { get; set; }

		public IMapBuilding MapObject { get; private set; }

		/// <summary>
		/// Shop item the tooltip lines up with; only its x position is read.
		/// </summary>
		private BuildingItem _targetItem;

		/// <summary>
		/// Set by OnPointerDown and cleared by the next OnTouch, so a touch that lands on the
		/// tooltip does not close it.
		/// </summary>
		private bool _ignoreTouch;

		/// <summary>
		/// Backs CanHide; while false, touches elsewhere leave the tooltip open.
		/// </summary>
		private bool _canHide = true;

		public bool CanHide
		{
			get { return _canHide; }
			set { _canHide = value; }
		}

		/// <summary>
		/// A null building throws, but targetItem is not checked even though SetPositionImmediatly
		/// reads it. Both fields are set before the refresh because both Show methods read
		/// MapObject.
		/// </summary>
		public void SetMapObject(IMapBuilding target, BuildingItem targetItem)
		{
			if (target == null)
				throw new ArgumentNullException("target");

			MapObject = target;
			_targetItem = targetItem;
			RefreshProperties();
			// The coroutine repeats the positioning at end of frame, so a change to the item's
			// position later in this frame is picked up.
			SetPositionImmediatly();
			StartCoroutine(SetPosition());
		}

		public void RefreshProperties()
		{
			ShowPrimaryRequierments();
			ShowRewards();
		}

		/// <summary>
		/// Replaces the base Awake. It registers with the Strange context when not yet registered,
		/// which injects the properties, so jSignalOnBeginTouch is set before the listener is
		/// added.
		/// </summary>
		protected override void Awake()
		{
			if (autoRegisterWithContext && !registeredWithContext)
				bubbleToContext(this, true, true);
			jSignalOnBeginTouch.AddListener(OnTouch);
		}

		private void OnTouch()
		{
			if (_ignoreTouch)
			{
				_ignoreTouch = false;
				return;
			}
			// The ignore flag is checked first, so it is cleared even when nothing would be
			// hidden.
			if (Visible && _canHide)
				Hide();
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			_ignoreTouch = true;
		}

		private void ShowPrimaryRequierments()
		{
			_timeRequierments.Text.text = UiUtilities.GetFormattedTimeFromSeconds(MapObject.BuildMaxTime);

			// Each cast yields null when the building lacks that interface, and those nulls decide
			// which rows show.
			IBuildingWithElectricity binding = MapObject as IBuildingWithElectricity;

			IObjectWithPrice objectWithPrice = MapObject as IObjectWithPrice;

			bool withTime = MapObject.BuildMaxTime > 0;
			bool withEnergy = binding != null;

			_timeRequierments.gameObject.SetActive(withTime);
			_energyRequierments.SetActive(withEnergy);
			// Same as withTime || withEnergy: the container shows when either row does.
			_requirementsContainer.SetActive(withTime ? true : withEnergy);

			// A null or empty product dictionary, or a building with no price, hides the product
			// row.
			if (objectWithPrice != null && objectWithPrice.Price.ProductsPrice != null && objectWithPrice.Price.ProductsPrice.Count > 0)
			{
				_productsToBuildContainer.gameObject.SetActive(true);
				_productsToBuildContainer.ShowProductsRequirementsForBuild(objectWithPrice.Price.ProductsPrice);
			}
			else
			{
				_productsToBuildContainer.gameObject.SetActive(false);
			}
		}

		private void ShowRewards()
		{
			this._rewardsContainer.Exp.Text.text = MapObject.UserExpForConstract.ToString();
			IDwellingHouseMapObject dwellingHouse = MapObject as IDwellingHouseMapObject;
			this._rewardsContainer.Population.gameObject.SetActive(dwellingHouse != null);
			if (dwellingHouse != null)
			{
				// An upgradable house shows the population of the model for Level + 1 of its
				// object type, so a level 2 house shows the level 3 maximum.
				if (dwellingHouse.IsUpgradable)
				{
					var nextLevelModel = jMapObjectsGenerator.GetMapObjectModel(dwellingHouse.ObjectTypeID, dwellingHouse.Level + 1) as IDwellingHouseMapObject;
					this._rewardsContainer.Population.Text.text = nextLevelModel.MaxPopulation.ToString();
				}
				else
				{
					this._rewardsContainer.Population.Text.text = dwellingHouse.MaxPopulation.ToString();
				}
			}

			IPowerPlantMapObject powerPlant = MapObject as IPowerPlantMapObject;
			this._rewardsContainer.Energy.SetActive(powerPlant != null);

			IHeadQuarter headQuarter = MapObject as IHeadQuarter;
			// For a headquarters, each sector icon shows only when TargetSector equals that icon's
			// fixed id; other buildings hide both.
			if (headQuarter != null)
			{
				this._rewardsContainer.HeavySector.SetActive(headQuarter.TargetSector == (Id<IBusinessSector>)3L);
				this._rewardsContainer.FarmSector.SetActive(headQuarter.TargetSector == (Id<IBusinessSector>)5L);
			}
			else
			{
				this._rewardsContainer.FarmSector.SetActive(false);
				this._rewardsContainer.HeavySector.SetActive(false);
			}
		}

		private IEnumerator SetPosition()
		{
			yield return new WaitForEndOfFrame();
			SetPositionImmediatly();
		}

		/// <summary>
		/// Copies only x from the item's world position and keeps the tooltip's own y and z.
		/// </summary>
		private void SetPositionImmediatly()
		{
			Vector3 tooltipPosition = this.CacheMonobehavior.CachedTransform.position;
			tooltipPosition.x = this._targetItem.CacheMonobehavior.CachedTransform.position.x;
			this.CacheMonobehavior.CachedTransform.position = tooltipPosition;
		}
	}
}
