using AllaVex.GameLogic.Crystals.Impl;
using Assets.Scripts.Engine.UI.Extensions.ProductionPanel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A crystal booster of the boost panel of a production building: the player drags it onto a producing slot
/// to boost the production with a crystal of its color. A blocked booster (the slots can't take that color now,
/// or the player has no such crystal) stays grey and can't be dragged.
/// </summary>
public class DraggableBooster : HoverDraggableItem
{
    [SerializeField]
    private ECrystallColor _crystallColor;

    [SerializeField]
    private Text _countText;

    private bool _isBlocked;

    public ECrystallColor CrystallColor
    {
        get { return _crystallColor; }
    }

    public bool IsBlocked
    {
        get { return _isBlocked; }
    }

    public void SetState(int crystalsCount, bool isBlocked)
    {
        _isBlocked = isBlocked || crystalsCount <= 0;

        if (_countText != null)
        {
            _countText.text = crystalsCount.ToString();
        }

        ItemImage.color = new Color(1.0f, 1.0f, 1.0f, _isBlocked ? 0.5f : 1.0f);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (_isBlocked)
        {
            return;
        }

        base.OnPointerDown(eventData);
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (_isBlocked || !IsDragNow)
        {
            return;
        }

        base.OnBeginDrag(eventData);
    }
}
