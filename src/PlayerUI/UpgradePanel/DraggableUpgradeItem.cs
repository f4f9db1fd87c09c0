/*
 * A slot showing one product that an upgrade needs, and allowing it to be dragged only while it
 * still has to be supplied. SetProduct activates the slot and its container and reads how many of
 * that product the player owns. It then picks a status: Loaded shows the ready mark, and otherwise
 * an "owned/required" counter is shown with a sprite for enough or not enough. SetEmpty clears the
 * product and hides the container. The three drag handlers check CurrentStatus first and pass
 * through to the base drag behaviour, with a scale tween, only for ProductEnough and
 * ProductNotEnough.
 */
using Assets.Scripts.Engine.UI.Extensions.ProductionPanel;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Product item required for an upgrade, can be dragged while it is not loaded yet
/// </summary>
public class DraggableUpgradeItem : HoverDraggableItem
{
    #region Dependency Injection
    [Inject]
    public IPlayerProfile jPlayerProfile { get; set; }

    [Inject]
    public IProductTextureContainer jProductTextureContainer { get; set; }
    #endregion

    /// <summary>
    /// Only SetProduct and SetEmpty change it; the drag handlers read it to decide whether dragging
    /// is allowed.
    /// </summary>
    public DraggableUpgradeItemStatus CurrentStatus { get; private set; }

    public IProductForUpgrade CurrentProductForUpgrade { get { return _currentProductForUpgrade; } }
    
    #region Sprites

    [SerializeField]
    private GameObject _backgroundHighlight;

    [SerializeField]
    private TextMeshProUGUI _productCounterText;

    [SerializeField]
    private Image _productCounterBack;

    [SerializeField]
    private Sprite _productsEnoughCounterSprite;

    [SerializeField]
    private Sprite _productsNotEnoughCounterSprite;

    [SerializeField] 
    private GameObject ReadyMark;
    #endregion

    protected override void Start()
    {
        base.Start();
        // The highlight starts hidden.
        _backgroundHighlight.SetActive(false);

    }

    public override void SetEmpty()
    {
        base.SetEmpty();
        _currentProductForUpgrade = null;
        CurrentStatus = DraggableUpgradeItemStatus.Empty;

        // ParentTransform, when set, is the container that is hidden with the slot; otherwise the
        // slot's direct parent is used.
        if (ParentTransform == null)
        {
            transform.parent.gameObject.SetActive(false);
        }
        else
        {
            ParentTransform.gameObject.SetActive(false);
        }
    }

    private IProductForUpgrade _currentProductForUpgrade;

    public void SetProduct(IProductForUpgrade currentProductForUpgrade)
    {
        _currentProductForUpgrade = currentProductForUpgrade;
        // Activates both the item and its container, undoing an earlier SetEmpty.
        gameObject.SetActive(true); 
        if (ParentTransform == null)
        {
            transform.parent.gameObject.SetActive(true);
        }
        else
        {
            ParentTransform.gameObject.SetActive(true);
        }
        // The count is read once here, so the counter does not follow later changes until
        // SetProduct runs again.
        int currentProductsCountOnPlayer = jPlayerProfile.PlayerResources.GetProductCount(_currentProductForUpgrade.ProductID);
        
        if (_currentProductForUpgrade.IsLoaded)
        {
            CurrentStatus = DraggableUpgradeItemStatus.Loaded;
            // A loaded product shows only the ready mark, with no counter.
            ReadyMark.SetActive(true);
            _productCounterBack.gameObject.SetActive(false);
        }
        else
        {
            ReadyMark.SetActive(false);
            _productCounterBack.gameObject.SetActive(true);
            // For example, owning 3 of 5 required shows "3/5" with the not-enough sprite and
            // status ProductNotEnough; owning 5 of 5 counts as enough.
            _productCounterText.text = string.Format("{0}/{1}", currentProductsCountOnPlayer, _currentProductForUpgrade.ProductsCount);
            var isEnough = (currentProductsCountOnPlayer >= _currentProductForUpgrade.ProductsCount);
            _productCounterBack.sprite = (!isEnough) ? _productsNotEnoughCounterSprite : _productsEnoughCounterSprite;
            CurrentStatus = isEnough ? DraggableUpgradeItemStatus.ProductEnough : DraggableUpgradeItemStatus.ProductNotEnough;
        }
        
        // The icon is looked up by product ID and set for every status, after the status is
        // decided.
        SetItem(jProductTextureContainer.GetProductSprite(_currentProductForUpgrade.ProductID), false);
    }

    [SerializeField]
    private float _scaleTweenDuration = 0.5f;

    /// <summary>
    /// Grows x and y to 1.25 and keeps z at 1 while dragging; OnEndDrag tweens back to Vector3.one.
    /// </summary>
    [SerializeField]
    private Vector3 _scaleWhenDrag = new Vector3(1.25f, 1.25f, 1f);

    public override void OnBeginDrag(PointerEventData eventData)
    {
        // Empty and Loaded slots cannot be dragged: begin, drag and end all return early, so only
        // the ProductEnough and ProductNotEnough statuses reach the base drag logic.
        if (CurrentStatus == DraggableUpgradeItemStatus.Empty || CurrentStatus == DraggableUpgradeItemStatus.Loaded)
        {
            return;
        }
        base.OnBeginDrag(eventData);
        iTween.ScaleTo(gameObject, _scaleWhenDrag, _scaleTweenDuration);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (CurrentStatus == DraggableUpgradeItemStatus.Empty || CurrentStatus == DraggableUpgradeItemStatus.Loaded)
        {
            return;
        }
        base.OnEndDrag(eventData);
        iTween.ScaleTo(gameObject, Vector3.one, _scaleTweenDuration);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (CurrentStatus == DraggableUpgradeItemStatus.Empty || CurrentStatus == DraggableUpgradeItemStatus.Loaded)
        {
            return;
        }
        base.OnDrag(eventData);
    }
}
