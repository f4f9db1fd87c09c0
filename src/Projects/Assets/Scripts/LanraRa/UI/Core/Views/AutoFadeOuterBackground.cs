using UnityEngine;

namespace Assets.LanraRa.UI.Core.Views
{
    /// <summary>
    /// Put on a panel that fades the screen behind it (<see cref="UIPanelView.IsAutoFading"/>): says how the UI
    /// manager's fade looks under that panel, a gradient or plain.
    /// </summary>
    public class AutoFadeOuterBackground : MonoBehaviour
    {
        [SerializeField] private bool _isFadesGradiented;

        public bool IsFadesGradiented
        {
            get { return _isFadesGradiented; }
            set { _isFadesGradiented = value; }
        }
    }
}
