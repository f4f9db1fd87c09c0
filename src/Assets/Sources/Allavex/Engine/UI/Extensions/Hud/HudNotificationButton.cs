/*
 * Numeric badge for a HUD button. A positive Value shows the object and writes the number, while
 * zero or less deactivates it. Awake hides the badge unless Value was already assigned.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.Hud;
using strange.extensions.signal.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Hud
{
    public class HudNotificationButton : MonoBehaviour
    {
        [SerializeField]
        public TextMeshProUGUI _value;

        [SerializeField]
        private Material _grayScaleMat;

        [SerializeField]
        private Material _defaultMat;

        [SerializeField]
        private Image _counterBg;

        private bool _isInit;

        public int Value
        {
            get
            {
                // Parses the current text. After a zero assignment the text keeps its last
                // positive number, so setting 5 then 0 still reads 5.
                return int.Parse(this._value.text);
            }
            set
            {
                // Set before the null check, so even an assignment that fails still prevents Awake
                // from resetting the badge.
                this._isInit = true;

                if (this._value == null)
                {
                    Debug.LogError("Text object is not setted in: " + this.name);
                    return;
                } 
                if (value > 0)
                {
                    gameObject.SetActive(true);
                    this._value.text = value.ToString();
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }

        public void EnableDefaultMaterial(bool isEnabled)
        {
            // Passing false selects the grayscale material; passing true selects the default one.
            _counterBg.material = !isEnabled ? _grayScaleMat : _defaultMat;
        }

        private void Awake()
        {
            if (!_isInit)
                Value = 0;
        }
    }
}
