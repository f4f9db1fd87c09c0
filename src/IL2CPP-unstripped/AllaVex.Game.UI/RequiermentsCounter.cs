/*
 * Shows progress toward a requirement as "current/need" text plus a check mark that appears once
 * current reaches need.
 */
namespace AllaVex.Engine.UI.Components
{
    using TMPro;
    using UnityEngine;

    public class RequiermentsCounter : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _counter;
        [SerializeField]
        private GameObject _enoughtCheckmark;
        private int _current;
        private int _need;

        private void UpdateCounter()
        {
            // Example: 3 of 5 hides the mark, while 5 of 5 or 6 of 5 shows it.
            this._enoughtCheckmark.SetActive(this._current >= this._need);
            this._counter.text = $"{this._current}/{this._need}";
        }

        public int Need
        {
            get
            {
                return this._need;
            }
            set
            {
                // Assigning an unchanged value skips the redraw, so while both stay at their
                // default of 0 nothing is drawn.
                if (this._need != value)
                {
                    this._need = value;
                    this.UpdateCounter();
                }
            }
        }

        public int Current
        {
            get
            {
                return this._current;
            }
            set
            {
                if (this._current != value)
                {
                    this._current = value;
                    this.UpdateCounter();
                }
            }
        }
    }
}
