/*
 * Exposes a serialized TextMeshPro label read-only so other code can reach it through this
 * component.
 */
namespace AllaVex.Engine.UI.Components
{
    using TMPro;
    using UnityEngine;

    public class TextGameObject : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _text;

        public TextMeshProUGUI Text
        {
            get
            {
                return this._text;
            }
        }
    }
}
