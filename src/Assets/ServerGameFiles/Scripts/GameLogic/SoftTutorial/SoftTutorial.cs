/*
 * Watches city state and dispatches SignalLaunchSoftTutorial when a hint is due, leaving the views
 * to decide whether to show it. Listeners are attached only on the first SignalOnCityMapLoaded.
 * After that, a building losing power in the displayed sector, or a happiness drop in the city
 * sector, triggers a hint. Each time the preloader cloud finishes hiding, the whole map is also
 * checked for unpowered buildings and for happiness below full. Every dispatch passes true, so the
 * views wait for open panels to close. The class also holds IsSomeTutorialNowWorking, the busy
 * flag the views share, and forwards completions to the server.
 */
using AllaVex.GameLogic.BuildingSystem.Happiness;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Tutorial;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.GameManager.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.ServerCommunication.Controllers;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;

namespace Assets.Scripts.GameLogic.SoftTutorial
{
    /// <summary>
    /// Контроллер-обработчик для подсказок, как играть.
    /// </summary>
    public class SoftTutorial : ISoftTutorial
    {
        #region Properties

        [Inject] public IServerCommunicator jServerCommunicator { get; set; }
        [Inject] public IGameManager jGameManager { get; set; }
        [Inject] public IHappinessData jHappinessData { get; set; }
        [Inject] public SignalLaunchSoftTutorial jSignalLaunchSoftTutorial { get; set; }
        [Inject] public SignalSoftTutorialCompleted jSignalSoftTutorialCompleted { get; set; }
        [Inject] public SignalOnEnergyDataChanged jSignalOnEnergyDataChanged { get; set; }
        [Inject] public SignalOnBuildingElectricityChanged jSignalOnBuildingElectricityChanged { get; set; }
        [Inject] public UpdatePopulationSatisfactionSignal jUpdatePopulationSatisfactionSignal { get; set; }
        [Inject] public SignalOnCityMapLoaded jSignalOnCityMapLoaded { get; set; }
        [Inject] public SignalPreloaderCloudHideEnded jSignalPreloaderCloudHideEnded { get; set; }

        /// <summary>
        /// Флаг, отображающий запущено или нет какое-то обучение.
        /// Запускаем обучение только в случае если оно false.
        /// </summary>
        public bool IsSomeTutorialNowWorking { get; set; }

        #endregion

        #region Public methods

        [PostConstruct]
        public void PostConstruct()
        {
            // AddOnce means these listeners are attached on the first city map load only, and
            // later loads add no duplicates.
            jSignalOnCityMapLoaded.AddOnce((a, b) =>
            {
                jSignalOnBuildingElectricityChanged.AddListener(BuildingElectricityChanged);
                jUpdatePopulationSatisfactionSignal.AddListener(OnPopulationSatisfactionUpdate);
                jSignalPreloaderCloudHideEnded.AddListener(CheckElectricity);
                jSignalPreloaderCloudHideEnded.AddListener(CheckHappines);
            });
        }

        public void SoftTutorialCompleted(SoftTutorialType softTutorialType)
        {
            // Reports the finished type to the server, and the empty delegate ignores the reply;
            // SoftTutorialView.AllActionsCompletedCheck calls this.
            jServerCommunicator.SoftTutorialCompleted(softTutorialType, delegate { });
        }
        #endregion

        #region Private methods
        
        public void BuildingElectricityChanged(IMapObject mapObject, bool isEnabled)
        {
            // Only a loss of power counts, and only for buildings in the sector currently on
            // screen; a building regaining power triggers nothing.
            if (!isEnabled && jGameManager.CurrentCityMap.BusinessSectorId == mapObject.BusinessSectorID)
            {
                jSignalLaunchSoftTutorial.Dispatch(SoftTutorialType.Electricity, true);
            }
        }

        private void OnPopulationSatisfactionUpdate(IHappinessData happiness)
        {
            // Unchanged values and sectors other than City are ignored.
            if (happiness.PreviousHappinessPercent == happiness.TotalHappinessPercent ||
                jGameManager.CurrentCityMap.BusinessSectorId.Value != (int)BusinessSectorsTypes.City)
            {
                return;
            }

            // Only a drop launches the hint: a change from 80 to 70 does, a change from 70 to 80
            // does not.
            if (happiness.PreviousHappinessPercent > happiness.TotalHappinessPercent)
            {
                jSignalLaunchSoftTutorial.Dispatch(SoftTutorialType.Happiness, true);
            }
        }

        private void CheckHappines()
        {
            // Any total under 100, for example 99, launches the hint, unlike the update handler,
            // which needs a drop.
            if (jHappinessData.TotalHappinessPercent < 100 &&
                jGameManager.CurrentCityMap.BusinessSectorId.Value == (int) BusinessSectorsTypes.City)
            {
                jSignalLaunchSoftTutorial.Dispatch(SoftTutorialType.Happiness, true);
            }
        }

        private void CheckElectricity()
        {
            // Dispatches once for each unpowered building rather than once in total; after the
            // first dispatch is accepted, the IsSomeTutorialNowWorking check in SoftTutorialView
            // turns the repeats away.
            foreach (var business in jGameManager.CurrentCityMap.MapObjects)
            {
                var mapObjectModel = business as IBuildingWithElectricity;
                if (mapObjectModel != null && mapObjectModel.IsEnabledEnergy == false)
                {
                    jSignalLaunchSoftTutorial.Dispatch(SoftTutorialType.Electricity, true);
                }
            }
        }
        #endregion
    }
}
