using AllaVex.Engine.UI.Extensions.LoaderPanel;
using AllaVex.Engine.UI.UIAnimations;
using Assets.Scripts.Engine.UI.Views.Popups;
using UnityEngine.UI;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    /// <summary>
    /// The controls of the scene that every tutorial view and action shares (TutorialViewSharedControls):
    /// the lookers that highlight an object, the full blocker, the replics, the tutorial road and build place,
    /// and the buttons the tutorial waits on.
    /// </summary>
    public interface ITutorialViewSharedControls
    {
        TutorialLookAtControllerOverlay TutorialLookAtControllerOverlay { get; }

        TutorialLookAtControllerWorldSpace TutorialLookAtControllerWorldSpace { get; }

        TutorialLookAtMapObject TutorialLookAtMapObject { get; }

        TutorialFullUIBlocker FullBlockerGUI { get; }

        ReplicsController ReplicsController { get; }

        BuyPopupView BuyPopupView { get; }

        TutorialMapObjects TutorialMapObjects { get; }

        LoaderPanelView LoaderPanel { get; }

        CanvasObjectFlyEffect CloudAnimation { get; }

        Button ConfirmBuildButton { get; }

        Button PopupConfirmButton { get; }

        Button CityBuildingsButton { get; }

        Button FarmBuildingsButton { get; }

        Button IndustrialBuildingsButton { get; }
    }
}
