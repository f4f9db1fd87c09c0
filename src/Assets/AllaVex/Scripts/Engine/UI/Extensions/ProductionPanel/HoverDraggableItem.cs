/*
 * Adds hover tracking to a draggable item. On each drag move it finds the receiver under the
 * pointer. When that receiver changes, it sends exit to the previous one and enter to the new one,
 * and remembers the new one in _lastHoverTarget.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Engine.UI.Extensions.ProductionPanel
{
    public class HoverDraggableItem : DraggableItem
    {
        private DragReceiver _lastHoverTarget;

        public override void OnDrag(PointerEventData eventData)
	    {
	        if (!IsDragNow)
	            return;
			
            base.OnDrag(eventData);

            DragReceiver reciever = GetReciever();

            if (reciever != _lastHoverTarget)
	        {
	            if (_lastHoverTarget != null)
	            {
	                _lastHoverTarget.OnDragObjectExit(this);
	            }

	            if (reciever != null)
	            {
	                reciever.OnDragObjectEnter(this);
	            }

	            _lastHoverTarget = reciever;

	        }
        }

        public override void OnEndDrag(PointerEventData eventData)
	    {
	        // Exit goes to the hovered receiver before the base drop runs, and the field is
	        // cleared so the next drag starts with no hover target.
	        if (_lastHoverTarget != null)
	        {
	            _lastHoverTarget.OnDragObjectExit(this);
	            _lastHoverTarget = null;
	        }
            base.OnEndDrag(eventData);
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
                return;

            // Losing focus forgets the hover target without sending it an exit, then cancels the
            // drag through CancelDrag.
            _lastHoverTarget = null;
            CancelDrag();
        }
    }
}
