/*
 * Exposes two serialized TextMeshPro labels as plain string properties: a caption (Text) and a
 * value (Value). An unassigned label reads as an empty string and ignores writes. Both properties
 * are virtual, so subclasses can override how they read or write.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

namespace Assets.LanraRa.UI.Core.Components
{
    public class TextValueObject : MonoBehaviour
    {
        [SerializeField]
        protected TextMeshProUGUI TextLabel;
        [SerializeField]
        protected TextMeshProUGUI ValueLabel;

        public virtual string Text
        {
            get
            {
                return TextLabel != null ? TextLabel.text : string.Empty;
            }
            set
            {
                if (TextLabel != null)
                    TextLabel.text = value;
            }
        }

        public virtual string Value
        {
            get
            {
                return ValueLabel != null ? ValueLabel.text : string.Empty;
            }
            set
            {
                if (ValueLabel != null)
                    ValueLabel.text = value;
            }
        }
    }
}
