/*
 * A pooled shop entry that holds a Product and its icon, forwards pointer down and up as signals,
 * and on a long press dispatches itself and swaps both background images to their active sprites
 * until pointer up restores the normal ones. OnPush clears the icon and every signal listener
 * before the item goes back to the pool, so a reused item carries no handlers from its previous
 * product. A separate animation can be started or stopped for the requirements bounce.
 */
using System;
using Assets.LanraRa.Utilities.Pulls;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using AllaVex.Engine.UI.Components;
public class BuildingShopProductItem : GameObjectPullable, IPointerDownHandler, IPointerUpHandler
{
#pragma warning disable 0649
    [SerializeField] 
    private Image _productIcon;
    [SerializeField] 
    private Image _backgroundImage;
    [SerializeField] 
    private Sprite _normalBgSprite;
    [SerializeField] 
    private Sprite _activeBgSprite;

    [SerializeField]
    private Image _backgroundInnerImage;
    [SerializeField]
    private Sprite _normalInnerBgSprite;
    [SerializeField]
    private Sprite _activeInnerBgSprite;
    [SerializeField]
    private Animation _requiermentsBounceAnimation;
    public RequiermentsCounter RequiermentsCounter;
#pragma warning restore 0649
	
    public Product Product { get; private set; }

    public Signal<BuildingShopProductItem> OnLongPress = new Signal<BuildingShopProductItem>();
    public Signal SignalOnPointerDown = new Signal();
    public Signal SignalOnPointerUp = new Signal();
   
    /// <summary>
    /// Both arguments are required; a null product or icon throws ArgumentNullException before any
    /// state changes.
    /// </summary>
    public void SetProduct(Product product, Sprite icon)
    {
        if (product == null)
        {
            throw new ArgumentNullException("product");
        }
        
        if (icon == null)
        {
            throw new ArgumentNullException("icon");
        }

        Product = product;

        _productIcon.sprite = icon;
    }

    public override void OnPush()
    {
        _productIcon.sprite = null;
        OnLongPress.RemoveAllListeners();
        SignalOnPointerDown.RemoveAllListeners();
        SignalOnPointerUp.RemoveAllListeners();
        base.OnPush();
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        SignalOnPointerDown.Dispatch();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        SignalOnPointerUp.Dispatch();

        _backgroundImage.sprite = _normalBgSprite;
        _backgroundInnerImage.sprite = _normalInnerBgSprite;
    }

    public void OnLongPressCallback()
    {
        OnLongPress.Dispatch(this);

        _backgroundImage.sprite = _activeBgSprite;
        _backgroundInnerImage.sprite = _activeInnerBgSprite;
    }


    /// <summary>
    /// A missing animation makes this a no-op; stopping disables it and samples it once so the
    /// object takes the animation's current state.
    /// </summary>
    public void SetBounceAnimation(bool status)
    {
        if (_requiermentsBounceAnimation == null)
        {
            return;
        }

        if (status)
        {
            _requiermentsBounceAnimation.enabled = true;
            _requiermentsBounceAnimation.Play();
        }
        else
        {
            _requiermentsBounceAnimation.enabled = false;
            _requiermentsBounceAnimation.Sample();
        }
    }
}
