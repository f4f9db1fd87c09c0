/*
 * Holds the scene objects and fixed camera positions that the tutorial step views read through
 * TutorialViewSharedControls, and turns the tutorial's overlay layer on or off. Once injection is
 * done, PostConstruct subscribes SwitchTutorial to the injected signal. Each dispatch shows or
 * hides the three look-at controllers and the full-screen blocker together, and hides any replic.
 */
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.Engine.UI.Extensions.LoaderPanel;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.Engine.UI.UIAnimations;
using AllaVex.Engine.UI.Views.BuildingsShopPanel;
using AllaVex.Engine.UI.Views.ConstractConfirmPanel;
using AllaVex.GameLogic.StartApplicationSequence.Tutorial;
using Assets.LanraRa.Utilities;

public class TutorialViewSharedControls : View
{
    /// <summary>
    /// Look-at helpers for overlay UI, world-space UI and map objects; the step views pass one of
    /// them to an action's Init.
    /// </summary>
    public TutorialLookAtControllerOverlay TutorialLookAtControllerOverlay;
    public TutorialLookAtControllerWorldSpace TutorialLookAtControllerWorldSpace;
    public TutorialLookAtMapObject TutorialLookAtMapObject;

    public BuyPopupView BuyPopupView;
    public ReplicsController ReplicsController;

    public Button FullBlockerGUI;
    public Button PopupConfirmButton, ConfirmBuildButton, BuildBuildingsButton;

    public BuildingsShopPanelView BuildingsShopPanelView;
    public HowToController HowToController;
    public ConstractConfirmPanelView ConstractConfirmPanelView;

    public LoaderPanelView LoaderPanel;
    public HudSectorsPanel HudSectorPanel;
    public CanvasObjectFlyEffect CloudAnimation;

    /// <summary>
    /// Camera targets that the step views pass to SetCamera; they are readonly, so all steps share
    /// one fixed set.
    /// </summary>
    public readonly Vector2F StartCityCameraPos = new Vector2F(10F, 16F);
    public readonly Vector2F ResidentialBuildingCameraPos = new Vector2F(12F, 4F);
    public readonly Vector2F HQCameraPos = new Vector2F(5F, 16F);
    public readonly Vector2F CropsCameraPos = new Vector2F(3F, 14F);
    public readonly Vector2F MineCameraPos = new Vector2F(3F, 13F);
    public readonly Vector2F BakeryCameraPos = new Vector2F(10F, 9F);
    public readonly Vector2F FactoryCameraPos = new Vector2F(10F, 8F);

    [Inject]
    public SwitchOffTutorialSignal jSwitchOffTutorialSignal { get; set; }

    [PostConstruct]
    public void PostConstruct()
    {
        // Runs after injection, so the signal property is already set when the listener is added.
        jSwitchOffTutorialSignal.AddListener(SwitchTutorial);
    }

    void SwitchTutorial(bool isEnabled)
    {
        // true shows the look-at layers and the blocker, false hides them; the replic is hidden
        // either way.
        if (isEnabled)
        {
            TutorialLookAtControllerOverlay.Show();
            TutorialLookAtControllerWorldSpace.Show();
            TutorialLookAtMapObject.Show();
            // The blocker is toggled through its UIPanelView component rather than through the
            // Button itself.
            FullBlockerGUI.GetComponent<UIPanelView>().Show();
        }
        else
        {
            TutorialLookAtControllerOverlay.Hide();
            TutorialLookAtControllerWorldSpace.Hide();
            TutorialLookAtMapObject.Hide();
            FullBlockerGUI.GetComponent<UIPanelView>().Hide();
        }
        ReplicsController.HideReplic();
    }
}
