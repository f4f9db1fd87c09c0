/*
 * Waits for the city-rename signal and completes on its first dispatch, whatever name it carries.
 * The step is skipped up front only when the parent condition returns true.
 */
using Assets.LanraRa.UI.Core;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.Resources.Scripts.Engine.UI.Core.Mediators.GUI.Bazaar;
using AllaVex.Engine.UI.Extensions.UISignals;
using UnityEngine;

public class TutorialActionRenameCity : TutorialAction
{
    [Inject]
    public SignalOnNeedToRenameCity SignalOnNeedToRenameCity { get; set; }

	public override bool PreActivateIsCompletedCheck()
	{
        if (ParentFunc != null)
        if (ParentFunc())
            return true;

		return false;
	}

	public override void Activate(GameObject fullGUIBlocker)
	{
		base.Activate(fullGUIBlocker);
        // Removing before adding keeps a single subscription if Activate runs again.
        SignalOnNeedToRenameCity.RemoveListener(OnCityNameChanged);
        SignalOnNeedToRenameCity.AddListener(OnCityNameChanged);
	}

    private void OnCityNameChanged(string newName)
    {
        SignalOnNeedToRenameCity.RemoveListener(OnCityNameChanged);
        DoCompleteAction();
    }
}
