/*
 * HUD profile panel showing the avatar, city name, experience progress and the products that
 * unlock at the next level. Init must run once before the first Show. It builds the card container
 * from the card template, remembers the avatar's default texture and closes the panel whenever
 * another panel reports being opened. Show works as a toggle and refills the product cards each
 * time the panel opens. Each card's select and hide events are relayed through the shared tooltip
 * show and hide signals, and Hide also asks that tooltip to close.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using Assets.Scripts.Engine.UI.Views.Trade;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.SocialCommunicator.api;
using UnityEngine;
using Assets.LanraRa.UI.Core.Components;
using UnityEngine.Assertions;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using TMPro;

public class HudTooltipProfile : UIPanelView
{
	[SerializeField]
	private Text _cityName;

	[SerializeField]
	private TextMeshProUGUI _experienceValue;

	[SerializeField]
	private ItemContainer Container1;

	[SerializeField]
	private GameObject _nextItemsPanel;

	[SerializeField]
	private ProductCountCard ProductCountCard;

	[SerializeField]
	private RawImage playerAvatar;

	private Texture defaultAvatarTexture2D;

	[Inject]  public IPlayerProfile                  jPlayerProfile                    { get; set; }
	[Inject]  public IProductTextureContainer        jProductTextureContainer          { get; set; }
	[Inject]  public IProductsData                   jProductsData                     { get; set; }
	[Inject ( SocialNetworkCommunicatorTypes.Secondary )]
	          public ISocialNetworkCommunicator      FacebookSocialNetworkCommunicator { get; set; }
	[Inject]  public SignalCameraSwipe 				 jSignalCameraSwipe 			   { get; set; }

	[Inject] public virtual OnPlayerOpenedPanelSignal jSignalOnPlayerOpenedPanel  			{ get; set; }
	[Inject] public SignalOnNeedToShowTooltip jSignalOnNeedToShowTooltip     			{ get; set; }
	[Inject] public SignalOnNeedToHideTooltip jSignalOnNeedToHideTooltip				{ get; set; }

	public void Init ()
	{
		Container1.InstaniteContainer ( ProductCountCard, 0 );
		// Kept so the avatar can be reset whenever the social profile is not authenticated.
		defaultAvatarTexture2D = playerAvatar.texture;

		jSignalOnPlayerOpenedPanel.AddListener ( () =>
		{
			Hide();
		});
	}

	public sealed override void Show ()
	{
		// Calling Show on an open panel closes it instead, so one control can both open and close
		// the panel.
		if ( Visible )
		{
		    Hide ();
		    return;
		}

	    base.Show();

	    // AddOnce: the first camera swipe after the panel opens closes it, and then the listener
	    // is dropped.
	    jSignalCameraSwipe.AddOnce ( cameraSwipe =>
	    {
	    	Hide ();
	    });

	    if(FacebookSocialNetworkCommunicator.ActiveProfile.authenticated)
	    {
			playerAvatar.texture = FacebookSocialNetworkCommunicator.ActiveProfile.image;
	    }
	    else
	    {
			playerAvatar.texture = defaultAvatarTexture2D;
	    }

		// When CurrentLevel is at or past the end of Levels, the entry before it is used instead
		// of reading out of range. With 10 levels and CurrentLevel 10, the text uses entry 9's
		// Experience. With CurrentLevel 4, it uses entry 4.
		if ( jPlayerProfile.CurrentLevelData.ObjectUserLevelsesBalanceData.Levels.Count <= jPlayerProfile.CurrentLevelData.CurrentLevel)
		{
			_experienceValue.text = jPlayerProfile.CurrentLevelData.CurrentExp.ToString () + " / " + jPlayerProfile.CurrentLevelData.ObjectUserLevelsesBalanceData.Levels[jPlayerProfile.CurrentLevelData.CurrentLevel - 1].Experience.ToString ();
		}
		else
		{
			_experienceValue.text = jPlayerProfile.CurrentLevelData.CurrentExp.ToString () + " / " + jPlayerProfile.CurrentLevelData.ObjectUserLevelsesBalanceData.Levels[jPlayerProfile.CurrentLevelData.CurrentLevel].Experience.ToString ();
		}

		_cityName.text = jPlayerProfile.UserCity.CityName.ToUpper();

		Container1.ClearCurrentItems ();

		// Keeps only products whose UnlockLevel is exactly one above the current level. If there
		// are none, the next-items panel is hidden and card setup is skipped.
		List<Product> newItems = jProductsData.Products.FindAll ( curr => curr.UnlockLevel == jPlayerProfile.CurrentLevelData.CurrentLevel + 1 );

		if ( newItems.Count < 1 )
		{
			_nextItemsPanel.SetActive ( false );
			return;
		}else
		{
			_nextItemsPanel.SetActive ( true );
		}
		foreach ( Product newItem in newItems )
		{
			var card = ( ProductCountCard ) Container1.AddItem ();

			card.Initialize ( newItem, jProductTextureContainer.GetProductSprite( newItem.ProductTypeID ), true );
			// Removing the handler before adding it keeps a card that was set up before from
			// holding two subscriptions to the same handler.
			card.SignalOnSelected.RemoveListener ( OnSelectSignal );
			card.SignalOnSelected.AddListener ( OnSelectSignal );
			card.SignalOnHideTooltip.RemoveListener ( OnHideSelectedItem );
			card.SignalOnHideTooltip.AddListener ( OnHideSelectedItem );
		}
	}

	private void OnHideSelectedItem ()
	{
		this.jSignalOnNeedToHideTooltip.Dispatch ();
	}

	private void OnSelectSignal ( TooltipData tooltipData )
	{
		switch ( tooltipData.Type )
		{
			case TooltipType.ProductItems:

				// Product tooltips get a go-to action that closes this panel.
				tooltipData.OnGoToClickAction = Hide;
				break;
		}

		jSignalOnNeedToShowTooltip.Dispatch(tooltipData);
	}

	public override void Hide ()
	{
		// The item tooltip is closed before the panel itself so that it does not stay on screen
		// after the panel hides.
		jSignalOnNeedToHideTooltip.Dispatch();
		base.Hide ();
	}
}
