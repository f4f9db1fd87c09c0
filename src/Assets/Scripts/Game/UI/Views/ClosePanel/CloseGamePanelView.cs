/*
 * Confirm dialog for quitting the game: OK logs the close and calls Application.Quit, while Cancel
 * calls Hide, which is overridden with an empty body, as is Show.
 */
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using UnityEngine;

public class CloseGamePanelView : UIPanelView
{
	#region Injections
	[Inject] public IDebug jDebug {get;set;}
	#endregion

	public void OnOkButtonClick()
	{
        jDebug.Log("Game Close");
		Application.Quit();
	}

	public void OnCancelButtonClick()
	{
		Hide();
	}

    public override void Show()
    {
    }

    public override void Hide()
    {
    }
}
