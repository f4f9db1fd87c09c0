/*
 * Hides the inspector-assigned panel whenever the assigned button is clicked.
 */
using Assets.LanraRa.UI.Core.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI
{
    class ClickableRadialBackground : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private UIPanelView _panel;

        private void Awake()
        {
            _button.onClick.AddListener(() => { _panel.Hide(); });
        }
    }
}
