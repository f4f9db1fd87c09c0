using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Models.api;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Views.BuildingsShopPanel
{
    /// <summary>
    /// Медиатор для магазина строений.
    /// </summary>
    public class BuildingsShopPanelMediator : UIPanelMediator
    {
        /// <summary>
        /// Сигнал на показ магазина строений.
        /// </summary>
        [Inject] public SignalShowBuildingsShopPanel jSignalShowBuildingsShopPanel { get; set; }
        /// <summary>
        /// Сигнал на скрытие магазина строений.
        /// </summary>
        [Inject] public SignalHideBuildingsShopPanel jSignalHideBuildingsShopPanel { get; set; }
        /// <summary>
        /// Сигнал на первую трансляцию игровой карты.
        /// </summary>
        [Inject] public SignalOnInitMap jSignalOnInitMap { get; set; }
        /// <summary>
        /// Визуализация.
        /// </summary>
        [Inject] public BuildingsShopPanelView View { get; set; }
        /// <summary>
        /// Сигнал, указывающий, что здание разблокировано.
        /// </summary>
        [Inject] public SignalOnBuildingUnlocked jOnBuildingUnlockedSignal { get; set; }
        /// <summary>
        /// Сигнал, указывающий, что строительство на игровом карте закончено
        /// </summary>
        [Inject]
        public SignalOnMapObjectBuildFinished jOnMapBuildFinishedSignal { get; set; }
        /// <summary>
        /// Сигнал, указывающий, что строительство на игровом карте начато
        /// </summary>
        [Inject]
        public SignalOnMapObjectBuildStarted jOnMapBuildStartedSignal { get; set; }
        /// <summary>
        /// Менеджер игры.
        /// </summary>
        [Inject] public IGameManager jGameManager { get; set; }
        /// <summary>
        /// На регистрацию медиатора.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();

            // A newly initialised map always closes the shop.
            jSignalOnInitMap.AddListener(OnInitMap);

            // Show receives the business sector id carried by the signal.
            jSignalShowBuildingsShopPanel.AddListener(View.Show);
            jSignalHideBuildingsShopPanel.AddListener(View.Hide);
            // Событие разлочки здания
            jOnBuildingUnlockedSignal.AddListener((Id<IMapObjectType> type) =>
            {
                // The unlocked type is not used; any unlock refreshes the whole panel.
                View.UpdatePanel();
            });

            // События окончания и начала постройки обЪекта.
            jOnMapBuildFinishedSignal.AddListener(OnBuildingMapObject);
            // Start and finish go through the same handler, so the panel is refreshed at both
            // points of construction.
            jOnMapBuildStartedSignal.AddListener(OnBuildingMapObject);
        }
        /// <summary>
        /// Событие окончания и начала постройку объекта.
        /// </summary>
        /// <param name="mapObject">Игровой объект.</param>
        private void OnBuildingMapObject(IMapObject mapObject)
        {
            // Проверка находится ли нужная панель магазина в активном состоянии.
            if (!View.isActiveAndEnabled) return;

            // The map is looked up by the object's sector. The panel is refreshed only when that
            // map belongs to a business sector.
            var map = jGameManager.GetMap(mapObject.SectorId);

            // Обновление панели.
            if (map != null && map.BusinessSectorId != null)
            {
                View.UpdatePanel();
            }
        }
       
        /// <summary>
        /// Закрыть окно с магазином(перекрывает очереди).
        /// </summary>
        /// <param name="map">Данные по PCG.</param>
        private void OnInitMap(ICityMap map)
        {
            // The map argument is not used; the panel is hidden on any map initialisation.
            View.Hide();
        }
    }
}
