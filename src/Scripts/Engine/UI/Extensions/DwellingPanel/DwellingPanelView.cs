/*
 * Shows a dwelling's name, level and maximum population and offers the upgrade action. Init must
 * run before Show, because Show and the long-press handler read the stored building. Init also
 * makes the SetPanelToBuildingBehaviour component follow the building on screen. When upgrading is
 * not allowed, the enabled button is swapped for a disabled one and a long press on it explains
 * why. The tooltip is hidden two seconds later or when the panel closes.
 */
using System;
using AllaVex.Engine.UI;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using Assets.LanraRa.UI.Core.Views;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using System.Collections;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.GameManager.Controllers;
using AllaVex.GameLogic.Upgrade;

public class DwellingPanelView : UIPanelView
{
	/// <summary>
	/// Set only by Init; Show, the long-press handler and the upgrade click all depend on it.
	/// </summary>
	private IDwellingHouseMapObject _building;

	public TextMeshProUGUI peopleCountText;
	public TextMeshProUGUI BuildingNameText;

	[SerializeField]
	private Button _upgradeButton;

	[SerializeField]
	private Button _upgradeButtonDisabled;

	[SerializeField]
	private LongPressEventTrigger _longPress;

	public Button UpgradeButton { get { return _upgradeButton; } }

	[Inject]
	public IGameManager jGameManager { get; set; }

	[Inject]
	public IHardTutorial jHardTutorial { get; set; }

	[Inject]
	public IUIManager jUIManager { get; set; }

	[Inject]
	public IMapObjectsGenerator jMapObjectsGenerator { get; set; }

	#region signals

	[Inject]
	public SignalOnNeedToShowTooltip jSignalOnNeedToShowTooltip { get; set; }

	[Inject]
	public SignalOnNeedToHideTooltip jSignalOnNeedToHideTooltip { get; set; }

	#endregion

	#region postcontructor

	[PostConstruct]
	public void PostConstruct()
	{
		_longPress.onPointerDown.AddListener(OnPointerDownCallback);
	}

	private void OnPointerDownCallback()
	{
		// No upgrade levels left shows the max-level message. Upgradable but blocked shows the
		// city hall limit message. Otherwise no tooltip is shown, but the hide coroutine still
		// starts.
		if (!_building.IsUpgradable)
		{
			jSignalOnNeedToShowTooltip.Dispatch(new TooltipData()
			{
				Type = TooltipType.Simple,
				Message = Singleton<LocalizationMLS>.Instance.GetText("UPGRADE_TOOLTIP_MAX_LVL"),
				ItemTransform = (RectTransform)_upgradeButton.transform
			});
		}
		else if (!_building.CanBeUpgraded)
		{
			jSignalOnNeedToShowTooltip.Dispatch(new TooltipData()
			{
				Type = TooltipType.Simple,
				Message = Singleton<LocalizationMLS>.Instance.GetText("UPGRADE_TOOLTIP_CITYHALL_MAX_UPGRADES_REACHED"),
				ItemTransform = (RectTransform)_upgradeButton.transform
			});
		}
		StartCoroutine(TurnOffToolTip());
	}

	public IEnumerator TurnOffToolTip()
	{
		// Each long press starts its own timer, so earlier timers can hide a tooltip shown by a
		// later press.
		yield return new WaitForSeconds(2.0f);
		jSignalOnNeedToHideTooltip.Dispatch();
	}

	#endregion

	public void Init(IDwellingHouseMapObject building)
	{
		_building = building;
		// The name is upper-cased and the level shown as stored, e.g. "HOUSE LVL.2".
		BuildingNameText.text = string.Format("{0} LVL.{1}", _building.Name.ToUpper(), _building.Level);
		peopleCountText.text = building.MaxPopulation.ToString();

		CacheMonobehavior.GetCacheComponent<SetPanelToBuildingBehaviour>().Init(_building);
	}

	public override void Show()
	{
		base.Show();

		var upgradable = _building.CanBeUpgraded;
		// The long press is active only while the disabled button is shown, so the explanation
		// tooltip is reachable just when upgrading is blocked.
		_longPress.enabled = !upgradable;
		_upgradeButton.interactable = upgradable;
		_upgradeButton.gameObject.SetActive(upgradable);
		_upgradeButtonDisabled.gameObject.SetActive(!upgradable);
	}

	public void OnExitPressed()
	{
		Hide();
	}

	public override void Hide()
	{
		if (Visible)
		{
			// Tracking is stopped only if the panel was visible; the tooltip is hidden in either
			// case.
			CacheMonobehavior.GetCacheComponent<SetPanelToBuildingBehaviour>().Init(null);
		}

		jSignalOnNeedToHideTooltip.Dispatch();

		base.Hide();
	}

	public void OnUpgradeDwellingClick()
	{
		if (this._building != null)
		{
			// The button is disabled before the upgrade panel opens and this panel hides, so a
			// second click cannot act again.
			_upgradeButton.interactable = false;
			jUIManager.ShowPanel<UpgradeWithProductsPanelView>(_building);
			Hide();
		}
	}

	public ICityHall FindCityHall()
	{
		// Looks up the town sector's map and returns its city hall, or null when the found object
		// is not an ICityHall.
		var map = jGameManager.GetMap(BusinessSectorsTypes.Town.GetBusinessSectorId());
		return map.FindMapObject(MapObjectintTypes.CityHall) as ICityHall;
	}
}
