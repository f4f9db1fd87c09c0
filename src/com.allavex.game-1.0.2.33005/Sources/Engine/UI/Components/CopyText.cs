/*
 * Keeps the text of the TextMeshProUGUI on this object equal to a serialized source text, copying
 * at Start and again in any frame that finds them different.
 */
using TMPro;
using UnityEngine;

namespace Engine.UI.Components
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class CopyText : MonoBehaviour
    {
		#pragma warning disable 0649
        [SerializeField] 
        private TextMeshProUGUI _originalText;
		#pragma warning restore 0649
		
        private TextMeshProUGUI _text;

	    void Start ()
	    {
		    _text = GetComponent<TextMeshProUGUI>();
		    _text.text = _originalText.text;
	    }
		
		void Update () 
		{
			if (_text.text != _originalText.text)
			{
				_text.text = _originalText.text;
			}
		}
    }
}
