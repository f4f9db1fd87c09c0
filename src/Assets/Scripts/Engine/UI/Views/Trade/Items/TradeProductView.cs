/*
 * Displays a product's sprite, its amount as text and a caption. SetItem overwrites all three on
 * each call, and ItemImage exposes the icon to the lot views.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
    public class TradeProductView : MonoBehaviour
    {
        [SerializeField]
        private Image _itemIcon;
        
        [SerializeField]
        private TextMeshProUGUI _itemCountText;

        [SerializeField]
        private Text _itemText;

        public Image ItemImage
        {
            get { return _itemIcon; }
        }

        public void SetItem(Sprite sprite, int amount, string text)
        {
            _itemIcon.sprite = sprite;
            // The amount is shown as a plain integer string, so 12 shows as "12".
            _itemCountText.text = amount.ToString();

            _itemText.text = text;
        }
    }
}
