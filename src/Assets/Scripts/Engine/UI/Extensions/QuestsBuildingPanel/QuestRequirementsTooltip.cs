using TMPro;
using UnityEngine;

namespace AllaVex.Engine.UI.Extensions.QuestsBuildingPanel
{
	/// <summary>
	/// The tooltip of the quests panel that tells what a quest's requirement asks for (the condition's text),
	/// shown over the tapped requirement icon; a second tap on the same icon hides it.
	/// </summary>
	public class QuestRequirementsTooltip : MonoBehaviour
	{
#pragma warning disable 649
		[SerializeField]
		private TextMeshProUGUI _descriptionText;
		[SerializeField]
		private Vector3 _offset;
#pragma warning restore 649

		private Transform _target;

		public bool IsShown
		{
			get { return gameObject.activeSelf; }
		}

		public void Show(string description, Transform target)
		{
			if(IsShown && _target == target)
			{
				Hide();
				return;
			}

			_target = target;
			_descriptionText.text = description;
			if(target != null)
			{
				transform.position = target.position + _offset;
			}
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			_target = null;
			gameObject.SetActive(false);
		}

		private void OnDisable()
		{
			_target = null;
		}
	}
}
