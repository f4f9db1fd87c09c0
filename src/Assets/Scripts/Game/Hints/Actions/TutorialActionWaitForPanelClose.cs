/*
 * Completes a tutorial step when a panel of a given type is hidden. A panel that is already
 * invisible counts as done before activation.
 */
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using System;
using strange.extensions.injector.api;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
	public class TutorialActionWaitForPanelClose : TutorialAction
	{
	    public UIPanelView TargetPanel;
		/// <summary>
		/// Used only for matching hide signals, while TargetPanel is used only in the pre-check, so
		/// both must describe the same panel.
		/// </summary>
		public Type        TargetPanelType;
		
		[Inject] public SignalOnHidePanel SignalOnHidePanel { get; set; }

	    public override bool PreActivateIsCompletedCheck()
	    {
	        if ( ParentFunc != null && ParentFunc() ) { return true; }
            if ( TargetPanel.Visible == false ) { return true; }

	        return false;
	    }

		public override void Activate ()
		{
			base.Activate();
		    SignalOnHidePanel.AddListener(OnHideTargetPanel);
		}

		private void OnHideTargetPanel(UIPanelView view)
		{
		    // This is exact runtime-type equality, so a panel of a derived type does not match.
		    if ( ((Object) view ).GetType() == TargetPanelType)
		    {
                SignalOnHidePanel.RemoveListener(OnHideTargetPanel);
		        DoCompleteAction(false);    
		    }
		}
	}
}
