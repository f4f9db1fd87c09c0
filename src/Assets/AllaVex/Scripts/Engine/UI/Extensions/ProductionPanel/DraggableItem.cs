/*
 * Base draggable UI item. A pointer down dispatches OnItemClickSignal and sets IsDragNow.
 * Beginning a drag moves the item under the overlay canvas and in front of everything else, and
 * each drag move puts it at the pointer while IsDragNow holds. Ending the drag returns it to
 * ParentTransform and hands it to the first DragReceiver found by a raycast at the mouse position.
 * Subclasses override these virtual handlers and call back into them.
 */
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Extensions.ProductionPanel;
using strange.extensions.signal.impl;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.LanraRa.Utilities.Pulls;

public class DraggableItem : strange.extensions.mediation.impl.View, IDraggableItem, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public Signal OnItemClickSignal = new Signal();
    public Signal OnDragStartedSignal = new Signal();
    public Signal OnDragEndedSignal = new Signal();

    private Image _itemImage;
    /// <summary>
    /// Set on pointer down and cleared on pointer up or drag end. OnDrag ignores movement while it
    /// is false.
    /// </summary>
    protected bool IsDragNow;
    protected Transform ParentTransform;

    public Signal<DraggableItem> OnHoldedSignal = new Signal<DraggableItem>();
    public Signal<DraggableItem> OnHoldedCancelSignal = new Signal<DraggableItem>(); 

    [SerializeField]
    protected float _tooltipHoldTimeout = 1.0f;

    public Image ItemImage
    {
        get
        {
            if (_itemImage == null)
            {
                _itemImage = GetComponent<Image>();
            }
            return _itemImage;
        }
    }

    protected override void Start()
    {
        base.Start();
        // Records the home parent that OnEndDrag returns the item to after it has been moved under
        // the overlay canvas.
        ParentTransform = transform.parent;
    }

    public virtual void SetEmpty()
    {
        ItemImage.sprite = null;
        ItemImage.gameObject.SetActive(false);
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
	{
        // Moving the item under the overlay canvas as its last child draws it above the other UI
        // while it is dragged.
        transform.SetParent(UIManager.GetOverlayCanvas().transform);
        transform.SetAsLastSibling();

	    OnDragStartedSignal.Dispatch();
	}

    public virtual void OnDrag(PointerEventData eventData)
	{
        if (!IsDragNow)
            return;

		transform.position = eventData.position;
	}

	public virtual void OnEndDrag(PointerEventData eventData)
	{
	    IsDragNow = false;

	    if (ParentTransform != null)
	    {
	        transform.SetParent(ParentTransform);
	        transform.position = ParentTransform.position;
	    }
	    else
	    {
	        transform.position = transform.parent.position;
	    }

	    // A real end event drops the item into the receiver. A null event, as CancelDrag sends,
	    // only tells the receiver that the item left.
	    DragReceiver reciever = GetReciever();

        if (reciever != null && eventData != null)
        {
            reciever.PutObject(this);
        }
        else if (reciever != null)
        {
            reciever.OnDragObjectExit(this);
        }

        OnDragEndedSignal.Dispatch();
	}

    public virtual void CancelDrag()
    {
        OnEndDrag(null);
    }

    public virtual DragReceiver GetReciever()
    {
        PointerEventData ped = new PointerEventData(EventSystem.current);
        ped.position = Input.mousePosition;
        
        var results = new System.Collections.Generic.List<RaycastResult>();
        EventSystem.current.RaycastAll(ped, results);

        // Keeps the raycast order, so the first hit object that has a DragReceiver wins. The
        // result is null when none is hit.
        return results.Select(t => t.gameObject.GetComponent<DragReceiver>()).FirstOrDefault(receiver => receiver != null);
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        // Only the first pointer down of a press dispatches the click signal, because IsDragNow is
        // already set for any later ones.
        if(!IsDragNow)
            OnItemClickSignal.Dispatch();

        IsDragNow = true;
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        IsDragNow = false;
    }

    public virtual void Update()
    {
    }

    public void SetItem(Sprite texture, bool halfTransparent)
    {
        ItemImage.gameObject.SetActive(true);
        ItemImage.sprite = texture;

        // Alpha is 0.5 when halfTransparent and 1.0 otherwise. RGB stays white, so the sprite's
        // colours are not tinted.
        ItemImage.color = new Color(1.0f, 1.0f, 1.0f, halfTransparent ? 0.5f : 1.0f);
    }
}
