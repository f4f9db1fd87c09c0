/*
 * Shows one reward row as a pooled object. SetPremium and SetProduct each choose which of two icon
 * images is visible, write the amount, toggle the delimiter, and then call SetCountPosition.
 * SetCountPosition moves the count label sideways depending on which icon is active.
 */
using Assets.LanraRa.Utilities.Pulls;
using UnityEngine.UI;
using TMPro;
using UnityEngine;

public class VideoRewardItem : GameObjectPullable
{
    #region Serialize Fields

    [SerializeField]
    private Image _premiumIcon;
    [SerializeField]
    private Image _productIcon;
    [SerializeField]
    private GameObject _delimiter;
    [SerializeField]
    private TextMeshProUGUI _amountText;
    [SerializeField]
    private RectTransform _countRect;
    /// <summary>
    /// Both offsets are used negated as the count label's anchored x. With the defaults, a product
    /// row puts the label at x = -40 and a premium row at x = -70.
    /// </summary>
    [SerializeField]
    private int _productCountPosition = 40;
    [SerializeField]
    private int _premiumCountPosition = 70;

    #endregion

    #region Methods

    public Image ProductIcon { get { return _productIcon; } }

    public void SetPremium(Sprite sprite, int amount, bool isDelimited)
    {
        _premiumIcon.sprite = sprite;
        _premiumIcon.gameObject.SetActive(true);
        _productIcon.gameObject.SetActive(false);
        _amountText.text = amount.ToString();
        _delimiter.SetActive(isDelimited);
        SetCountPosition();

    }

    public void SetProduct(Sprite sprite, int amount, bool isDelimited)
    {
        _productIcon.sprite = sprite;
        _productIcon.gameObject.SetActive(true);
        _premiumIcon.gameObject.SetActive(false);
        _amountText.text = amount.ToString();
        _delimiter.SetActive(isDelimited);
        SetCountPosition();
    }

    /// <summary>
    /// Chooses by the product image's IsActive, which is false after SetPremium deactivates that
    /// image. For example, after SetProduct the label moves to -_productCountPosition while its
    /// current y is kept.
    /// </summary>
    private void SetCountPosition()
    {
        if (_productIcon.IsActive())
        {
            _countRect.anchoredPosition = new Vector3(-_productCountPosition, _countRect.anchoredPosition.y);
        }
        else
        {
            _countRect.anchoredPosition = new Vector3(-_premiumCountPosition, _countRect.anchoredPosition.y);
        }
    }

    #endregion

}
