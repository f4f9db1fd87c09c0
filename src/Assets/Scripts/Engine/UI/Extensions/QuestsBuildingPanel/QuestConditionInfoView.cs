using Assets.LanraRa.Utilities.Pulls;
using TMPro;
using UnityEngine;

namespace AllaVex.Engine.UI.Extensions.QuestsBuildingPanel
{
	/// <summary>
	/// One line of a quest card: the text of a condition (with its progress) and the mark that it is achieved.
	/// </summary>
	public class QuestConditionInfoView : GameObjectPullable
	{
		private const string BounceAnimationName = "BounceDownUpOnce";

#pragma warning disable 649
		[SerializeField]
		private TextMeshProUGUI _descriptionText;
		[SerializeField]
		private GameObject _achievedMark;
		[SerializeField]
		private GameObject _notAchievedMark;
		[SerializeField]
		private Animation _bounceAnimation;
#pragma warning restore 649

		public bool IsAchived { get; private set; }

		public void SetInfo(bool isAchived, string description)
		{
			IsAchived = isAchived;
			_descriptionText.text = description;
			_achievedMark.SetActive(isAchived);
			if(_notAchievedMark != null)
			{
				_notAchievedMark.SetActive(!isAchived);
			}
		}

		/// <summary>
		/// Bounces the line once, after <paramref name="delay"/> seconds (the lines of a card bounce one after another).
		/// </summary>
		public void PlayBounce(float delay)
		{
			CancelInvoke("Bounce");
			if(delay > 0)
			{
				Invoke("Bounce", delay);
			}
			else
			{
				Bounce();
			}
		}

		private void Bounce()
		{
			if(_bounceAnimation != null)
			{
				_bounceAnimation.Play(BounceAnimationName);
			}
		}

		public override void OnPush()
		{
			CancelInvoke("Bounce");
			base.OnPush();
		}
	}
}
