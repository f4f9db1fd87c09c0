/*
 * Plays short Unity Animation clips on HUD counters when game events arrive, so the matching
 * counter visibly reacts. Listeners are attached in PostConstruct. Each handler picks one
 * inspector-assigned Animation and plays it with PlayMode.StopAll, skipping any slot left
 * unassigned. Fly-to-HUD signals choose the clip by FlyDestinationType, while energy, satisfaction
 * and finished-building events each drive a fixed clip. AnimationHudDepend, declared alongside,
 * pairs a destination type with a delay that HudCountersAnimationView reads.
 */
using System;
using AllaVex.GameLogic.BuildingSystem.Happiness;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.ServerCommunication.Controllers;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace Assets.Scripts.Engine.UI.Views.Hud
{
    /// <summary>
    /// Controls HUD counters animations
    /// </summary>
    public class HudAnimationsView : View
    {
        /// <summary>
        /// Inspector-assigned clips, one per HUD counter; any of them may be left null, and a null
        /// clip is then never played.
        /// </summary>
        public Animation _lvlAnimation;
        public Animation _populationAnimation;
        public Animation _warehouseAnimation;
        public Animation _satisfactionAnimation;

        public Animation _electricityAnimation;
        public Animation _coinsAnimation;
        public Animation _premiumCoinsAnimation;
        public Animation _crystalAnimation;

        private Transform _objectToAnimate;
        private Vector3 _initialObjectScale;

        #region Inject

        [Inject]
        public StartUIObjectOverlayAnimationSignal jStartUIObjectOverlayAnimationSignal { get; set; }

        [Inject]
        public StartUIObjectAnimationSignal jStartUIObjectAnimationSignal { get; set; }

        [Inject]
        public UpdatePopulationSatisfactionSignal jUpdatePopulationSatisfactionSignal { get; set; }

        [Inject]
        public SignalOnEnergyDataChanged jOnEnergyDataChanged { get; set; }

        [Inject]
        public SignalOnMapObjectBuildFinished jSignalOnMapObjectBuildingFinished { get; set; }

        #endregion

        [PostConstruct]
        public void PostConstruct()
        {
            // The overlay signal and the plain fly signal share one handler, so either kind of
            // flight pulses the same counter.
            jStartUIObjectOverlayAnimationSignal.AddListener(OnAnimationStart);
            jStartUIObjectAnimationSignal.AddListener(OnAnimationStart);
            jUpdatePopulationSatisfactionSignal.AddListener(OnPopulationSatisfactionUpdate);
            jOnEnergyDataChanged.AddListener(OnEnergyChange);
            jSignalOnMapObjectBuildingFinished.AddListener(CheckFinishedBuilding);
        }

        /// <summary>
        /// Only dwelling houses pulse the population counter; other map objects that finish
        /// construction are ignored.
        /// </summary>
        private void CheckFinishedBuilding(IMapObject someObject)
        {
            var dwellingHouse = someObject as IDwellingHouseMapObject;
            if (dwellingHouse != null)
            {
                if (_populationAnimation != null)
                {
                    _populationAnimation.Play(PlayMode.StopAll);
                }
            }
        }

        private void OnEnergyChange(IEnergyData energyData)
        {
            // Plays on every energy change; the contents of the new energy data are not read.
            if (_electricityAnimation != null)
                _electricityAnimation.Play(PlayMode.StopAll);
        }

        private void OnPopulationSatisfactionUpdate(IHappinessData happiness)
        {
            // Plays only when the percentage actually moved. For example, previous 80 and total 80
            // plays nothing, while 80 to 75 plays.
            if (happiness.PreviousHappinessPercent != happiness.TotalHappinessPercent && _satisfactionAnimation != null)
            {
                _satisfactionAnimation.Play(PlayMode.StopAll);
            }
        }

        /// <summary>
        /// Maps the destination to a clip; the position, sprite and amount arguments are not used.
        /// Citizens and Workers both pulse the population counter. Spend, or any unlisted type,
        /// leaves animation null, so nothing plays.
        /// </summary>
        private void OnAnimationStart(Vector3 vector3, FlyDestinationType flyDestinationType, Sprite arg3, string amount)
        {
            Animation animation = null;
            switch (flyDestinationType)
            {
                case FlyDestinationType.Experience:
                    animation = _lvlAnimation;
                    break;
                case FlyDestinationType.SoftCoins:
                    animation = _coinsAnimation;
                    break;
                case FlyDestinationType.Citizens:
                    animation = _populationAnimation;
                    break;
                case FlyDestinationType.NanoGems:
                    animation = _crystalAnimation;
                    break;
                case FlyDestinationType.PremiumCoins:
                    animation = _premiumCoinsAnimation;
                    break;
                case FlyDestinationType.Warehouse:
                    animation = _warehouseAnimation;
                    break;
                case FlyDestinationType.Spend:
                    break;
                case FlyDestinationType.Workers:
                    animation = _populationAnimation;
                    break;
                default:
                    break;
            }

            if (animation != null)
            {
                animation.Play(PlayMode.StopAll);
            }
        }
    }

    /// <summary>
    /// Inspector entry giving a delay in seconds for one destination type; HudCountersAnimationView
    /// uses the first entry that matches a type.
    /// </summary>
    [Serializable]
    public class AnimationHudDepend
    {
        public FlyDestinationType FlyDestinationType;

        public float DelayTime;
    }
}
