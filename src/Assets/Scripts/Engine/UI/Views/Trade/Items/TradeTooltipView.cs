/*
 * Holds a tooltip's title and body text and shows or hides it by activating its own GameObject.
 * SetTooltip changes only the text, never the visibility.
 */
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
    public class TradeTooltipView : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _title;
        
        [SerializeField]
        private TextMeshProUGUI _text;

        
        public void SetTooltip(string title, string text) {
            _title.text = title;
            _text.text = text;
        }

        public void ShowTooltip()
        {
            gameObject.SetActive(true);
        }

        public void HideTooltip()
        {
            gameObject.SetActive(false);
        }
    }
}
