/*
 * Shows and clears particle cloud effects over individual business-sector maps in response to the
 * two sector signals. Listening starts on register and ends on remove. All particle systems are
 * cleared before registration, so no clouds are visible at first. Showing a sector prewarms and
 * plays its systems and blocks input on that sector's map view. Removing it speeds up the
 * simulation and stops emission so the existing clouds disperse quickly, then unblocks the map.
 * Only Farm and HeavyIndustry have systems; other sectors are ignored.
 */
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;
using AllaVex.StrangeIoC;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;

namespace AllaVex.GameLogic.FX
{
    public class MapCloudsControlller : AViewMediator
    {
        [SerializeField]
        private List<ParticleSystem> _farmParticleSystems;

        [SerializeField]
        private List<ParticleSystem> _heavyIndustryParticleSystems;

        [Inject]
        public SignalShowMapClouds SignalShowMapClouds { get; set; }

        [Inject]
        public SignalRemoveMapClouds SignalRemoveMapClouds { get; set; }

        /// <summary>
        /// Simulation speed multiplier applied while clouds clear; higher values make existing
        /// particles finish sooner.
        /// </summary>
        [SerializeField]
        [Range(0.1f, 100)]
        private float _removingSpeed = 25;

        [Inject]
        public IGameManager jGameManager { get; set; }

        protected override void PreRegister()
        {
            Clean(_farmParticleSystems);
            Clean(_heavyIndustryParticleSystems);
        }

        protected override void OnRegister()
        {
            SignalShowMapClouds.AddListener(OnShowMapClouds);
            SignalRemoveMapClouds.AddListener(OnRemoveMapClouds);
        }

        protected override void OnRemove()
        {
            SignalShowMapClouds.RemoveListener(OnShowMapClouds);
            SignalRemoveMapClouds.RemoveListener(OnRemoveMapClouds);
        }

        private void Clean(List<ParticleSystem> particleSystems)
        {
            for (int i = 0; i < particleSystems.Count; i++)
            {
                ParticleSystem particleSystem = particleSystems[i];
                // StopEmittingAndClear removes live particles at once, including those in child
                // systems.
                particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            }
        }

        private List<ParticleSystem> GetParticleSystems(BusinessSectorsTypes sectorType)
        {
            switch (sectorType)
            {
                case BusinessSectorsTypes.Farm:
                    return _farmParticleSystems;

                case BusinessSectorsTypes.HeavyIndustry:
                    return _heavyIndustryParticleSystems;
            }

            // Other sectors have no clouds; the handlers return on null, which also leaves that
            // sector's map interactions untouched.
            return null;
        }

        private void OnShowMapClouds(BusinessSectorsTypes sectorType)
        {
            List<ParticleSystem> particleSystems = GetParticleSystems(sectorType);
            if (particleSystems == null)
            {
                return;
            }

            for (int i = 0; i < particleSystems.Count; i++)
            {
                ParticleSystem particleSystem = particleSystems[i];

                var mainModule = particleSystem.main;
                // Resets the speed in case an earlier removal left it at _removingSpeed.
                mainModule.simulationSpeed = 1.0f;

                // Fast-forwards one full duration so the clouds appear already formed rather than
                // growing in.
                particleSystem.Simulate(mainModule.duration, true);
                particleSystem.Play(true);
            }

            //BlockMapInteractions
            var mapView = jGameManager.GetMapView(sectorType.GetBusinessSectorId());
            // Map input stays blocked while the clouds cover it.
            mapView.BlockAllInteractions(true);

        }

        private void OnRemoveMapClouds(BusinessSectorsTypes sectorType)
        {
            List<ParticleSystem> particleSystems = GetParticleSystems(sectorType);
            if (particleSystems == null)
            {
                return;
            }

            for (int i = 0; i < particleSystems.Count; i++)
            {
                ParticleSystem particleSystem = particleSystems[i];

                var mainModule = particleSystem.main;
                mainModule.simulationSpeed = _removingSpeed;

                // Stop halts emission but lets live particles run out at the raised speed.
                particleSystem.Stop(true);
            }

            //BlockMapInteractions
            var mapView = jGameManager.GetMapView(sectorType.GetBusinessSectorId());
            mapView.BlockAllInteractions(false);
        }
    }
}
