/*
 * Command that copies build-settings values into the injected debug service and, when the
 * secondary social communicator is the Facebook implementation, into its link, then dispatches a
 * preloader step.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.SocialCommunicator.api;
using AllaVex.GameLogic.SocialCommunicator.impl;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using strange.extensions.command.impl;

public class InitDebugCommand : Command
{
    [Inject]
    public IDebug Debug { get; set; }
    
    [Inject]
    public IBuildSettings BuildSettings { get; set; }
    
    /// <summary>
    /// Resolved through the named Secondary binding rather than the default one.
    /// </summary>
    [Inject(SocialNetworkCommunicatorTypes.Secondary)]
    public ISocialNetworkCommunicator FacebookSocialNetworkCommunicator { get; set; }

    [Inject]
    public ShowPreloaderSignal ShowPreloaderSignal { get; set; }

    [Inject]
    public StepPreloaderSignal jStepPreloaderSignal { get; set; }

    public override void Execute()
    {
        Debug.ShowTestMessages = BuildSettings.Debug;

        // The as cast yields null for any other implementation, so the link is skipped instead of
        // throwing.
        var facebook = FacebookSocialNetworkCommunicator as FacebookSocialNetworkCommunicator;
        if (facebook != null)
        {
            facebook.FacebookLink = BuildSettings.FacebookApplicationLink;
        }
        
        // Dispatched last, after both settings are applied.
        jStepPreloaderSignal.Dispatch("Set debug settings");
    }
}
