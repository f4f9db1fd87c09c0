/*
 * On Escape or Return, offers the exit popup straight away while the tutorial is unfinished.
 * Otherwise it first asks the UI manager to hide the top auto-hide panel and offers the popup only
 * when that call returns null. Choosing Ok quits the application.
 */
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace AllaVex.Engine.UI
{
	public class BackButtonView : View
	{
		[Inject]
		public IUIManager jUIManager { get; set; }
		[Inject]
		public IPopupManager jPopupManager { get; set; }
		[Inject]
		public IHardTutorial jHardTutorial { get; set; }
		
		/// <summary>
		/// Prevents stacking a second exit popup. It is cleared when the popup closes with any
		/// result.
		/// </summary>
		private bool _isPopupAlreadyShowing;
		
		protected void Update()
		{
			if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Return))
			{
				// The null check lets this view run without a tutorial bound; it then goes
				// straight to panel handling.
				if (null != jHardTutorial && jHardTutorial.IsTutorialCompleted == false)
				{
					ShowExitGamePopup();
					return;
				}
				
				if (null != jUIManager.HideTopAutoHidePanel())
					return;
				
				ShowExitGamePopup();
			}
		}

		private void ShowExitGamePopup()
		{
			if (_isPopupAlreadyShowing == true)
				return;
			
			_isPopupAlreadyShowing = true;
			jPopupManager.Show(new ExitGamePopupSettings(), res =>
			{
				_isPopupAlreadyShowing = false;
				switch (res)
				{
					case PopupResult.Ok:
						Debug.Log(@"EXIT");
						Application.Quit();
						break;
				}
			});
		}
	}
}
