/*
 * View for a dwelling house on the map. It adds power-need and supply-food highlight components
 * and builds a supply highlight material from the building's sprite atlas. It also runs a local
 * coin bank. While the model has boosters and a non-zero BankPerSecond, a coroutine raises the
 * model's Bank once a second until the shortest booster runs out on server time. Tapping the coin
 * attention zeroes the bank locally and asks the server to collect. The server's reply rewrites
 * the bank properties, and a bank-properties event restarts the boosting. Listeners are added and
 * removed as a pair, and removal also stops the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using AllaVex.GameLogic.Upgrade;
using UnityEngine;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects
{
	public class DwellingMapObjectView : NeedHappinessMapObjectView, INeedPowerMapObjectView
	{
		[Inject]
		public SignalOnDwellingHouseCoinAttentionTap jSignalOnDwellingHouseCoinAttentionTap { get; set; }

		[Inject]
		public StartUIObjectOverlayAnimationSignal jStartUiObjectOverlayAnimationSignal { get; set; }

		public Material NeedPowerHighlightingMaterial { get; protected set; }

		public Material NeedSupplyHighlightMaterial { get; protected set; }

		/// <summary>
		/// True only while a model exists and its level is below 1, so a level-0 house keeps the
		/// construction animation; with no model it is false.
		/// </summary>
		public override bool KeepConstructAnimation => MapObjectModel != null && MapObjectModel.Level < 1;

		/// <summary>
		/// Null when the model is not a dwelling house, but the members below dereference it
		/// without a check, so they assume it always is one.
		/// </summary>
		private IDwellingHouseMapObject DwellingHouseMapObject => MapObjectModel as IDwellingHouseMapObject;

		private bool IsBoosting => _boostCoroutine != null;

		/// <summary>
		/// Non-null only from UpdateBoosters starting the coroutine until StopBoosting clears it;
		/// IsBoosting reads this.
		/// </summary>
		private Coroutine _boostCoroutine;
		/// <summary>
		/// Float accumulator so fractional income is not lost to rounding: starting at 10 with 0.4
		/// per second it goes 10.4, 10.8, 11.2, and Bank becomes 10, 11, 11.
		/// </summary>
		private float _boostBank;

		protected override List<string> GetComponentsNames()
		{
			// Extends the base list of component names so the cached-component lookups below can
			// find both highlight components.
			List<string> componentsNames = base.GetComponentsNames();
			componentsNames.Add("PowerNeedHighlightComponent");
			componentsNames.Add("SupplyFoodNeedHighlightComponent");
			return componentsNames;
		}

		public IHighlightComponent PowerNeedHighlightComponent
		{
			get { return GetCachedComponent<PowerNeedHighlightComponent>(); }
		}

		public IHighlightComponent SupplyFoodNeedHighlightComponent
		{
			get { return GetCachedComponent<SupplyFoodNeedHighlightComponent>(); }
		}

		/// <summary>
		/// Each highlight component is initialized only if it exists and is not yet initialized, so
		/// a repeated call does not initialize it twice.
		/// </summary>
		protected override void InitializeComponents()
		{
			base.InitializeComponents();
			if (PowerNeedHighlightComponent != null && !PowerNeedHighlightComponent.IsInitilized)
			{
				PowerNeedHighlightComponent.InitializeComponent(this);
			}
			if (SupplyFoodNeedHighlightComponent != null && !SupplyFoodNeedHighlightComponent.IsInitilized)
			{
				SupplyFoodNeedHighlightComponent.InitializeComponent(this);
			}
		}

		protected override void DisposeComponents()
		{
			base.DisposeComponents();
			if (PowerNeedHighlightComponent != null)
			{
				PowerNeedHighlightComponent.DisposeComponent();
			}
			if (SupplyFoodNeedHighlightComponent != null)
			{
				SupplyFoodNeedHighlightComponent.DisposeComponent();
			}
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			// The coin-tap signal is shared by every dwelling, so the handler filters by MapId;
			// the three model events are bound to this view's own model.
			jSignalOnDwellingHouseCoinAttentionTap.AddListener(OnDwellingHouseCoinAttentionTap);
			DwellingHouseMapObject.EventOnMapObjectBuildFinished.AddListener(OnMapObjectBuildFinished);
			DwellingHouseMapObject.EventOnBankPropertiesUpdated.AddListener(OnBankPropertiesUpdated);
			DwellingHouseMapObject.EventOnProductsForUpgradeChanged.AddListener(OnProductsForUpgradeChanged);
		}

		protected override void RemoveListeners()
		{
			base.RemoveListeners();
			jSignalOnDwellingHouseCoinAttentionTap.RemoveListener(OnDwellingHouseCoinAttentionTap);
			DwellingHouseMapObject.EventOnMapObjectBuildFinished.RemoveListener(OnMapObjectBuildFinished);
			DwellingHouseMapObject.EventOnBankPropertiesUpdated.RemoveListener(OnBankPropertiesUpdated);
			DwellingHouseMapObject.EventOnProductsForUpgradeChanged.RemoveListener(OnProductsForUpgradeChanged);
			// Stopping here keeps the coroutine from writing to the model's Bank after the view
			// has detached its listeners.
			StopBoosting();
		}

		protected override void SetMapObjectGraphics()
		{
			base.SetMapObjectGraphics();
			Texture2D atlas = jMapObjectDependencies.GetSpriteAtlas(SpriteName);
			Shader highlightingShader = jGlobalMapObjectViewSettings.BuildingHighlightingShader;
			// The first call copies the shared atlas material, so the shared one is never
			// recoloured; later calls reuse that copy instead of allocating again.
			Material highlightingMaterial = NeedSupplyHighlightMaterial ?? new Material(jMapObjectDependencies.GetSharedAtlasMaterial(SpriteName, highlightingShader));
			highlightingMaterial.SetColor("_Color", jGlobalMapObjectViewSettings.BuildingNeedSupply.MainColor);
			highlightingMaterial.SetColor("_OutlineColor", jGlobalMapObjectViewSettings.BuildingNeedSupply.OutlineColor);
			highlightingMaterial.SetTexture("_MainTex", atlas);
			NeedSupplyHighlightMaterial = highlightingMaterial;
		}

		public override void OnSettedOnMap(IMapObject model)
		{
			base.OnSettedOnMap(model);
			// In friend mode neither the construction animation nor boosting or attention updates
			// run.
			if (jGameManager.IsFriendMode)
			{
				return;
			}
			if (KeepConstructAnimation)
			{
				ConstractAnimationsComponent.ShowConstractionAnimation();
			}
			UpdateBoosters();
		}

		protected override void OnUpgradeAttentionTap()
		{
			jCamera.FocusOnMapObject(MapObjectModel);
			jUIManager.ShowPanel<UpgradeWithProductsPanelView>(MapObjectModel);
		}

		protected override void OnHappinessChanged(bool isEnabled)
		{
			// Houses with no population capacity skip the base happiness handling entirely.
			if (DwellingHouseMapObject.MaxPopulation > 0)
			{
				base.OnHappinessChanged(isEnabled);
			}
		}

		private void OnDwellingHouseCoinAttentionTap(IDwellingHouseMapObject building)
		{
			if (MapId != building.MapID)
			{
				return;
			}
			// The fly animation is given the bank value before it is zeroed on the next line, so
			// this order matters.
			jStartUiObjectOverlayAnimationSignal.Dispatch(AttentionComponent.AttentionView.CoinImage.gameObject.transform.position, FlyDestinationType.SoftCoins, null, DwellingHouseMapObject.Bank.ToString());
			DwellingHouseMapObject.Bank = 0;
			// Both the model bank and the accumulator are reset, otherwise a running coroutine
			// would re-add the old total on its next tick.
			_boostBank = 0;
			jServerCommunicator.CollectCoins(MapId, OnCollectedCoins);
			AttentionComponent.FreeView(false);
		}

		private void OnCollectedCoins(CollectCoinsResponse response)
		{
			// Coins the coroutine added after the tap reset are added to the server's bank value;
			// otherwise UpdateBankProperties would overwrite them. For example, a server bank of 0
			// plus 3 accrued locally gives 3.
			if (IsBoosting)
			{
				response.BuildingInfo.Bank += DwellingHouseMapObject.Bank;
				DwellingHouseMapObject.UpdateBankProperties(response.BuildingInfo);
			}
			else
			{
				DwellingHouseMapObject.UpdateBankProperties(response.BuildingInfo);
			}
			jPlayerProfile.PlayerResources.AddSoftCurrency(response.Coins);
		}

		private void UpdateBoosters()
		{
			StopBoosting();
			List<FoodSupplyBooster> boosters = DwellingHouseMapObject.Boosters;
			// With no boosters or a rate of zero, no coroutine is started; the view only refreshes
			// its attention icon.
			if (boosters == null || boosters.Count == 0 || Math.Abs(DwellingHouseMapObject.BankPerSecond) < float.Epsilon)
			{
				ShowAttentionIfNeeded();
				return;
			}
			// Boosting lasts as long as the shortest booster. For durations 300 and 120 it runs
			// 120, in the same units as jServerTime.CurrentUTC.
			long boostDuration = long.MaxValue;
			for (int i = 0; i < boosters.Count; i++)
			{
				FoodSupplyBooster booster = boosters[i];
				if (booster.Duration < boostDuration)
				{
					boostDuration = booster.Duration;
				}
			}
			_boostCoroutine = StartCoroutine(StartBoosting(boostDuration));
		}

		private void StopBoosting()
		{
			if (_boostCoroutine != null)
			{
				StopCoroutine(_boostCoroutine);
				_boostCoroutine = null;
			}
		}

		/// <summary>
		/// The end time is checked before each one-second wait, so the last increment can land up
		/// to a second after endTime.
		/// </summary>
		private IEnumerator StartBoosting(long duration)
		{
			long endTime = jServerTime.CurrentUTC + duration;
			// Seeds the accumulator from the current model bank so ticks build on it rather than
			// on a stale value.
			_boostBank = DwellingHouseMapObject.Bank;
			WaitForSeconds waitForSeconds = new WaitForSeconds(1);
			while (jServerTime.CurrentUTC < endTime)
			{
				yield return waitForSeconds;
				_boostBank += DwellingHouseMapObject.BankPerSecond;
				DwellingHouseMapObject.Bank = Mathf.RoundToInt(_boostBank);
				ShowAttentionIfNeeded();
			}
		}

		private void OnMapObjectBuildFinished(IMapObject building)
		{
			ShowAttentionIfNeeded(building);
		}

		private void OnBankPropertiesUpdated(IDwellingHouseMapObject building)
		{
			// The bank event is handled only for this view's own building; boosting is then
			// recomputed from the new properties.
			if (building.MapID != MapId)
			{
				return;
			}
			UpdateBoosters();
		}

		private void OnProductsForUpgradeChanged(IMapBuilding building)
		{
			ShowAttentionIfNeeded(building);
		}
	}
}
