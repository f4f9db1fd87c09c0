/*
 * Extends the text/value label pair with a second value label, which is a legacy UI Text rather
 * than TextMeshPro. SecondValue reads empty and ignores writes when no label is assigned. The
 * color setters write straight to their labels, and SetColor tints all three.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.LanraRa.UI.Core.Components
{
    public class TextTwoValueObject : TextValueObject
    {
        [SerializeField]
        protected Text SecondValueLabel;

        public void SetFirstValueColor(Color color)
        {
            ValueLabel.color = color;
        }

        public void SetSecondValueColor(Color color)
        {
            SecondValueLabel.color = color;
        }

        public void SetColor(Color color)
        {
            SecondValueLabel.color = color;
            ValueLabel.color = color;
            TextLabel.color = color;
        }

        public virtual string SecondValue
        {
            get
            {
                return SecondValueLabel != null ? SecondValueLabel.text : string.Empty;
            }
            set
            {
                if (SecondValueLabel != null)
                    SecondValueLabel.text = value;
            }
        }
    }
}
