/*
 * View for a food-supply building. It draws the building's supply area, sized and shaped from the
 * model, and keeps it in step with layout changes. It builds a supply highlight material and keeps
 * the attention icon current. Many game signals and model events all funnel into
 * ShowAttentionIfNeeded, which recomputes the icon. A reward is claimed through the food supply
 * service when the ready signal fires or this building's attention is tapped, and only if the
 * model's status allows it.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using AllaVex.Engine.BuildingSystem.MapObjects.PowerPlants;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using UnityEngine;

public class FoodSupplyMapObjectView : AMapBuildingView
{
	[Inject]
	public IProductTextureContainer jProductTextureContainer { get; set; }

	[Inject]
	public IFoodSupplyService jFoodSupplyService { get; set; }

	[Inject]
	public SignalOnSupplyFoodAttentionTap jSignalOnSupplyFoodAttentionTap { get; set; }

	[Inject]
	public SignalOnSupplyReadyForReward jSignalOnSupplyReadyForReward { get; set; }

	[Inject]
	public SignalOnSupplyRewardClaimed jSignalOnSupplyRewardClaimed { get; set; }

	[Inject]
	public SignalOnBuildingElectricityChanged jSignalOnBuildingElectricityChanged { get; set; }

	[Inject]
	public SignalOnSupplyVideoFilled jSignalOnSupplyVideoFilled { get; set; }

	[SerializeField]
	private AreaOfEffectView _foodSupplyAoe;
	public AreaOfEffectView FoodSupplyAoe { get { return _foodSupplyAoe; } }

	public Material FoodSupplyHighlightingMaterial { get; protected set; }

	public ISupplyFoodMapBuilding SupplyFoodMapBuilding
	{
		// A hard cast, so a model that is not a supply-food building throws here rather than
		// returning null.
		get { return (ISupplyFoodMapBuilding)MapObjectModel; }
	}

	public IHighlightComponent SupplyFoodHighlightComponent
	{
		get { return GetCachedComponent<SupplyFoodHighlightComponent>(); }
	}

	public IHighlightComponent PowerNeedHighlightComponent
	{
		get { return GetCachedComponent<PowerNeedHighlightComponent>(); }
	}

	protected override void AddListeners()
	{
		base.AddListeners();
		// Global signals are subscribed alongside two events of this building's own model;
		// RemoveListeners must mirror the same set so no handler outlives the view.
		jSignalOnSupplyFoodAttentionTap.AddListener(OnSupplyFoodAttentionClick);
		jSignalOnSupplyReadyForReward.AddListener(OnSupplyReadyForReward);
		jSignalOnSupplyRewardClaimed.AddListener(OnSupplyRewardClaimed);
		jSignalOnBuildingElectricityChanged.AddListener(OnBuildingElectricityChanged);
		jSignalOnSupplyVideoFilled.AddListener(OnSupplyVideoFilled);
		jSignalOnTutorialStepChanged.AddListener(OnTutorialStepChanged);
		MapObjectModel.EventOnBuildingRoadConnectionChanged.AddListener(OnRoadConnectionChanged);
		SupplyFoodMapBuilding.SignalOnSupplyFoodAoeLayotChanged.AddListener(OnAoeLayoutChanged);
	}

	protected override void RemoveListeners()
	{
		base.RemoveListeners();
		jSignalOnSupplyFoodAttentionTap.RemoveListener(OnSupplyFoodAttentionClick);
		jSignalOnSupplyReadyForReward.RemoveListener(OnSupplyReadyForReward);
		jSignalOnSupplyRewardClaimed.RemoveListener(OnSupplyRewardClaimed);
		jSignalOnBuildingElectricityChanged.RemoveListener(OnBuildingElectricityChanged);
		jSignalOnSupplyVideoFilled.RemoveListener(OnSupplyVideoFilled);
		jSignalOnTutorialStepChanged.RemoveListener(OnTutorialStepChanged);
		MapObjectModel.EventOnBuildingRoadConnectionChanged.RemoveListener(OnRoadConnectionChanged);
		SupplyFoodMapBuilding.SignalOnSupplyFoodAoeLayotChanged.RemoveListener(OnAoeLayoutChanged);
	}

	protected override List<string> GetComponentsNames()
	{
		List<string> componentsNames = base.GetComponentsNames();
		componentsNames.Add("SupplyFoodHighlightComponent");
		componentsNames.Add("PowerNeedHighlightComponent");
		return componentsNames;
	}

	protected override void InitializeComponents()
	{
		base.InitializeComponents();
		// Each highlight component is initialized only if present and not yet initialized.
		if (PowerNeedHighlightComponent != null && !PowerNeedHighlightComponent.IsInitilized)
		{
			PowerNeedHighlightComponent.InitializeComponent(this);
		}
		if (SupplyFoodHighlightComponent != null && !SupplyFoodHighlightComponent.IsInitilized)
		{
			SupplyFoodHighlightComponent.InitializeComponent(this);
		}
	}

	protected override void DisposeComponents()
	{
		base.DisposeComponents();
		if (PowerNeedHighlightComponent != null)
		{
			PowerNeedHighlightComponent.DisposeComponent();
		}
		if (SupplyFoodHighlightComponent != null)
		{
			SupplyFoodHighlightComponent.DisposeComponent();
		}
	}

    public override void OnSettedOnMap(IMapObject model)
	{
		base.OnSettedOnMap(model);
		ISupplyFoodMapBuilding supplyFoodMapBuilding = (ISupplyFoodMapBuilding)model;
		// The area is built from the model's layout type and X/Y supply size, then hidden until
		// something activates it.
		_foodSupplyAoe.InitializeArea(model, supplyFoodMapBuilding.AoeLayoutType, new Vector2(supplyFoodMapBuilding.SupplyAreaX, supplyFoodMapBuilding.SupplyAreaY), jGlobalMapObjectViewSettings.SupplyAreaColor.OutlineColor, jGlobalMapObjectViewSettings.SupplyAreaColor.MainColor);
		_foodSupplyAoe.SetActiveArea(false, false);
		ShowAttentionIfNeeded();
	}

	/// <summary>
	/// Empty override, so tapping this building does nothing here instead of running the base tap
	/// behaviour.
	/// </summary>
	protected override void OnBuildingTap()
	{
	}

	protected override void SetMapObjectGraphics()
	{
		base.SetMapObjectGraphics();
		Texture2D atlas = jMapObjectDependencies.GetSpriteAtlas(SpriteName);
		Shader highlightingShader = jGlobalMapObjectViewSettings.BuildingHighlightingShader;
		// The shared atlas material is copied once and the copy is reused and recoloured on later
		// calls.
		Material highlightingMaterial = FoodSupplyHighlightingMaterial ?? new Material(jMapObjectDependencies.GetSharedAtlasMaterial(SpriteName, highlightingShader));
		highlightingMaterial.SetColor("_Color", jGlobalMapObjectViewSettings.BuildingSupplyColor.MainColor);
		highlightingMaterial.SetColor("_OutlineColor", jGlobalMapObjectViewSettings.BuildingSupplyColor.OutlineColor);
		highlightingMaterial.SetTexture("_MainTex", atlas);
		FoodSupplyHighlightingMaterial = highlightingMaterial;
	}

	protected override void ShowAttentionIfNeeded()
	{
		// In friend mode, while preloader clouds are shown, or inside a locked sub-sector, the
		// icon is freed with true and nothing else is evaluated.
		if (jGameManager.IsFriendMode || jUIManager.IsPreloaderCloudsActive || MapBuildingModel.IsObjectInLockedSubSector())
		{
			AttentionComponent.FreeView(true);
			return;
		}
		if (SupplyFoodMapBuilding.IsConstructed)
		{
			AttentionData attentionData = SupplyFoodMapBuilding.GetTroubles();
			// A trouble takes priority over the product hint.
			if (attentionData.AttentionType != AttentionsTypes.Empty)
			{
				AttentionComponent.ShowIcon(attentionData.AttentionType);
			}
			else if (SupplyFoodMapBuilding.FoodSupplyInfo.Status != SupplyFoodInfoStatus.ReadyToCollectReward)
			{
				ISupplyFoodSlotItem productToLoad = null;
				if (SupplyFoodMapBuilding.FoodSupplyInfo.SupplyFoodSlotItems != null)
				{
					// Finds the first slot that is not loaded and that the player can fill in
					// full. A slot needing 5 qualifies when the player holds 5 or more.
					foreach (ISupplyFoodSlotItem slotItem in SupplyFoodMapBuilding.FoodSupplyInfo.SupplyFoodSlotItems)
					{
						if (!slotItem.IsLoaded)
						{
							int productCount = jPlayerProfile.PlayerResources.GetProductCount(slotItem.ProductID);
							if (productCount >= slotItem.ProductsCount)
							{
								productToLoad = slotItem;
								break;
							}
						}
					}
				}
				if (productToLoad != null)
				{
					AttentionComponent.ShowIcon(AttentionsTypes.CustomProductToLoad);
					AttentionComponent.SetCustomSupplyIcon(jProductTextureContainer.GetProductSprite(productToLoad.ProductID));
				}
				else
				{
					AttentionComponent.FreeView(false);
				}
			}
		}
		else
		{
			AttentionComponent.FreeView(false);
		}
	}

	private void OnSupplyReadyForReward()
	{
		// This signal carries no building, so every food-supply view tries a claim;
		// ClaimSupplyReward skips the ones that are not ready.
		ClaimSupplyReward();
	}

	private void OnSupplyRewardClaimed(ISupplyFoodMapBuilding obj)
	{
		ShowAttentionIfNeeded();
	}

	private void OnBuildingElectricityChanged(IMapObject arg1, bool arg2)
	{
		ShowAttentionIfNeeded();
	}

	private void OnSupplyVideoFilled(ISupplyFoodMapBuilding obj)
	{
		ShowAttentionIfNeeded();
	}

	private void OnTutorialStepChanged(StepType stepType)
	{
		ShowAttentionIfNeeded();
	}
	private void OnRoadConnectionChanged(IMapObject model)
	{
		ShowAttentionIfNeeded();
	}

	private void OnAoeLayoutChanged(ISupplyFoodMapBuilding supplyFoodMapBuilding)
	{
		_foodSupplyAoe.ChangeLayout(supplyFoodMapBuilding.AoeLayoutType);
		// Announces the view as moved so listeners react to the new area shape.
		SignalOnMapObjectViewMoved.Dispatch(this);
	}

	public override void FreeObject()
	{
		// The attention view is freed before the base frees the object.
		AttentionComponent.FreeView(false);
		base.FreeObject();
	}

	public void SetAttentionState(bool state)
	{
		// True hides the icon; false recomputes it through the normal rules.
		if (state)
		{
			AttentionComponent.FreeView(false);
			return;
		}
		
		ShowAttentionIfNeeded();
	}

	private void OnSupplyFoodAttentionClick(ISupplyFoodMapBuilding building)
	{
		// The tap signal is shared, so only the tapped building's view claims.
		if (building.MapID != SupplyFoodMapBuilding.MapID)
		{
			return;
		}
		ClaimSupplyReward();
	}

	private void ClaimSupplyReward()
	{
		ISupplyFoodInfo info = SupplyFoodMapBuilding.FoodSupplyInfo;
		// Any other status makes this a no-op, so repeated signals do not ask the service twice
		// for a building that is not ready.
		if (info.Status == SupplyFoodInfoStatus.ReadyToCollectReward)
		{
			jFoodSupplyService.ClaimSupplyReward(SupplyFoodMapBuilding.MapID);
		}
	}
}
