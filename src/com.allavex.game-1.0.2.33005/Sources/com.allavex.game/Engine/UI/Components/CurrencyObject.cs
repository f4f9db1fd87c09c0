/*
 * Shows soft and hard currency amounts on two separate objects: the Show methods activate an
 * object and set its counter value, the Update methods only set the value, and Hide deactivates
 * both.
 */
using AllaVex.Engine.UI.UIAnimations;
using UnityEngine;

namespace AllaVex.Engine.UI.Components
{
    public class CurrencyObject : MonoBehaviour
    {
		#pragma warning disable 0649
        [SerializeField]
        private GameObject _softCurrencyObject;
        [SerializeField]
        private GameObject _hardCurrencyObject;
        [SerializeField]
        private TextCounterEffect _softCurrencyText;
        [SerializeField]
        private TextCounterEffect _hardCurrencyText;
		#pragma warning restore 0649
		
		public void ShowSoftCurrency(int amount)
	    {
		    _softCurrencyObject.SetActive(true);
		    _softCurrencyText.text = amount;
	    }
		
		public void ShowHardCurrency(int amount)
	    {
		    _hardCurrencyObject.SetActive(true);
		    _hardCurrencyText.text = amount;
	    }
		
		/// <summary>
		/// Sets the amount without touching activation, so the object keeps whatever active state
		/// it already had.
		/// </summary>
		public void UpdateSoftCurrency(int amount)
	    {
		    _softCurrencyText.text = amount;
	    }
		
		public void UpdateHardCurrency(int amount)
	    {
		    _hardCurrencyText.text = amount;
	    }
		
		public void Hide()
		{
			_softCurrencyObject.SetActive(false);
	    	_hardCurrencyObject.SetActive(false);
		}
    }
}
