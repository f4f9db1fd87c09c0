/*
 * A product drag item that also reports a press-and-hold. OnPointerDown records the start time,
 * and Update dispatches OnHoldedSignal once the hold passes _tooltipHoldTimeout seconds. Pointer
 * up or any drag movement clears the hold and dispatches OnHoldedCancelSignal. Its drag handlers
 * block unavailable items only when product data is set, and the drop looks up a receiver under
 * the pointer.
 */
using System;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Extensions.ProductionPanel;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.LanraRa.Utilities.Pulls;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;

// ReSharper disable once CheckNamespace
public class DraggableCropItem : DraggableProductItem
{
    private bool _isHolded;
    private DateTime _startHoldTime = DateTime.MinValue;

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        
        // A second press while a hold is already running keeps the first start time.
        if(_isHolded) return;

        _startHoldTime = DateTime.Now;
        _isHolded = true;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        _startHoldTime = DateTime.MinValue;
        _isHolded = false;
        OnHoldedCancelSignal.Dispatch(this);
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (ProducingItemData != null && !IsAvailable)
        {
            return;
        }

        ParentTransform = transform.parent;

        transform.SetParent(UIManager.GetOverlayCanvas().transform);
        transform.SetAsLastSibling();

        OnDragStartedSignal.Dispatch();
    }

    public override void OnDrag(PointerEventData eventData)
	{
        // Drag movement ends the hold, so the hold signal fires only if the press does not turn
        // into a drag first.
        _startHoldTime = DateTime.MinValue;
        _isHolded = false;
        OnHoldedCancelSignal.Dispatch(this);

		if(ProducingItemData != null && !IsAvailable)
		{
			return;
		}

		transform.position = eventData.position;
		OnDragSignal.Dispatch(transform.position, ProducingItemData); 
	}

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (ProducingItemData != null && !IsAvailable)
        {
            return;
        }

        if (ParentTransform != null)
        {
            transform.SetParent(ParentTransform);
            transform.position = ParentTransform.position;
        }
        else
        {
            transform.position = transform.parent.position;
        }

        // CancelDrag passes null, so a cancelled drag snaps back home without putting the item
        // into a receiver.
        if (eventData != null)
        {
            DragReceiver reciever = GetReciever();
            if (reciever != null)
            {
                reciever.PutObject(this);
            }
        }

        OnDragEndedSignal.Dispatch();
    }

    public override void Update()
    {
        if (_isHolded)
        {
            // With the default 1.0 timeout, a press at t=0 fires on the first frame after t=1.0.
            // Clearing _isHolded afterwards makes it fire only once per press.
            if ((DateTime.Now - _startHoldTime).TotalSeconds > _tooltipHoldTimeout)
            {
                OnHoldedSignal.Dispatch(this);
                _isHolded = false;
            }
        }
    }
}
