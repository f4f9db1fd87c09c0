using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.LanraRa.UI.Core.Components
{
    /// <summary>
    /// A bar whose picture changes by stage (e.g. the HUD's satisfaction: a sad, a calm, a happy face): setting
    /// <see cref="Value"/> (0..1) fills the bar and shows the sprite of the stage the value falls in; the stages share
    /// the range evenly, the first one from 0.
    /// </summary>
    public class ValueStageImage : MonoBehaviour
    {
        [SerializeField] private Image _fillImage;
        [SerializeField] private Image _stageImage;
        [SerializeField] private List<Sprite> _stageSprites = new List<Sprite>();

        private float _value;

        public float Value
        {
            get { return _value; }
            set
            {
                _value = Mathf.Clamp01(value);
                if (_fillImage != null)
                {
                    _fillImage.fillAmount = _value;
                }
                if (_stageImage != null && _stageSprites != null && _stageSprites.Count > 0)
                {
                    _stageImage.sprite = _stageSprites[Stage];
                }
            }
        }

        /// <summary>The index of the stage the value falls in.</summary>
        public int Stage
        {
            get
            {
                var count = _stageSprites != null ? _stageSprites.Count : 0;
                if (count == 0)
                {
                    return 0;
                }
                return Mathf.Min(count - 1, Mathf.FloorToInt(_value * count));
            }
        }
    }
}
