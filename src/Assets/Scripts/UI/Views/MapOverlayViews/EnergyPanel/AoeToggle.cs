using System;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Views.Energy
{
    /// <summary>
    /// A toggle of an area-of-effect layout panel (power plant, entertainment, food supply) and the layout of the
    /// building's area of effect that it chooses.
    /// </summary>
    [Serializable]
    public class AoeToggle
    {
        public AoeLayout Layout;
        public Toggle Toggle;
    }
}
