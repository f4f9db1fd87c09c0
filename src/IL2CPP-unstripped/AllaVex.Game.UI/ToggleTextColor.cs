/*
 * Colours a TextMeshPro label by the state of the Toggle on the same object, using the active
 * colour when it is on and the inactive colour when it is off.
 */
namespace AllaVex.Engine.UI.Components
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    [RequireComponent(typeof(Toggle))]
    public class ToggleTextColor : MonoBehaviour
    {
        private Toggle _toggle;
        public TextMeshProUGUI Text;
        public Color ActiveColor;
        public Color InactiveColor;

        protected virtual void Awake()
        {
            this._toggle = base.GetComponent<UnityEngine.UI.Toggle>();
            this._toggle.onValueChanged.AddListener(new UnityAction<bool>(this.OnToggleValueChanged));
            // Applies the starting state at once, because onValueChanged fires only on later
            // changes.
            this.OnToggleValueChanged(this._toggle.isOn);
        }

        private void OnToggleValueChanged(bool isOn)
        {
            // A missing label is ignored.
            if (this.Text != null)
            {
                this.Text.color = !isOn ? this.InactiveColor : this.ActiveColor;
            }
        }
    }
}
