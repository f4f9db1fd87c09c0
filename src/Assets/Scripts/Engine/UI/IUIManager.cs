using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Views;
using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI
{
    /// <summary>
    /// Keeps the UI panels (implemented by <see cref="UIManager"/>): shows and hides them, queues the panels that wait
    /// for the screen to be free, and tells whether the player sees only the map.
    /// </summary>
    public interface IUIManager
    {
        /// <summary>The panels shown now, the top one last.</summary>
        List<UIPanelView> VisiblePanels { get; }

        /// <summary>No panel is shown but the HUD (and the tutorial blocker), and none waits in the queue.</summary>
        bool IsAllPanelsClosed { get; }

        /// <summary>The camera may zoom: no panel is shown but those that leave the map usable.</summary>
        bool IsCameraZoomApprovedByUIManager { get; }

        /// <summary>The preloader clouds cover the screen.</summary>
        bool IsPreloaderCloudsActive { get; }

        /// <summary>Dispatched when the last panel has hidden.</summary>
        Signal SignalOnAllPanelsHide { get; }

        void ShowPanel<T>(object param = null) where T : UIPanelView;

        void HidePanel<T>() where T : UIPanelView;

        /// <summary>Hides the top panel if it closes by itself; returns it (null if none was hidden).</summary>
        UIPanelView HideTopAutoHidePanel();

        void HideAllPanelsWithoutAnimation();

        UIPanelView GetVisiblePanel<T>() where T : UIPanelView;
    }
}
