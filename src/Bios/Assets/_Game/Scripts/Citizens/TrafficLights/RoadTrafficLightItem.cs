/*
 * Switches the color of a road light prop by giving every renderer in its list the serialized
 * green or red material. TrafficLights calls the two public methods as its cycle changes.
 */
using System.Collections.Generic;
using AllaVex.GameLogic.TrafficSystem.Road;
using UnityEngine;

namespace AllaVex.GameLogic.TrafficSystem.Lights
{
    public class RoadTrafficLightItem : RoadPropsItem
    {
        [SerializeField]
        private List<Renderer> _lights;
        [SerializeField]
        private Material _greenLightMaterial;
        [SerializeField]
        private Material _redLightMaterial;

        public void ShowGreenLight()
        {
            ShowLight(_greenLightMaterial);
        }

        public void ShowRedLight()
        {
            ShowLight(_redLightMaterial);
        }

        private void ShowLight(Material material)
        {
            foreach (var lightRenderer in _lights)
            {
                lightRenderer.material = material;
            }
        }
    }
}
