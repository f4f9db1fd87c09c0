/*
 * Base class for tooltip panels that can close on the next touch anywhere on screen.
 */
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UI.Core.Views;

public class UiTooltipPanelView : UIPanelView
{
    /// <summary>
    /// When true, Show subscribes Hide to the begin-touch signal, so any touch closes the panel.
    /// </summary>
    public bool IsClosing = true;

    [Inject]
    public SignalOnBeginTouch jSignalOnBeginTouch {get;set;}
    public override void Show()
	{
		if (!Visible)
		{
            Visible = true;
            CachedGameObject.SetActive(true);
            if ( IsClosing )
            {
			    // Hide is virtual, so the subscribed delegate runs the subclass's override.
			    jSignalOnBeginTouch.AddListener(Hide);
            }
			jSignalOnEnabledPanel.Dispatch(this);

			OnShown.Dispatch (this);
		}
	}

    public override void Hide()
    {
        base.Hide();
        // This block runs only if the panel is still marked visible after the base Hide.
        if (Visible)
        {
            Visible = false;
            CachedGameObject.SetActive(false);
            jSignalOnBeginTouch.RemoveListener(Hide);
        
            OnHide.Dispatch(this);
        }
    }
}
