using System;
using UnityEngine;

namespace AllaVex.Engine.BuildingSystem.MapObjects
{
    /// <summary>
    /// The two colours of a highlighting of the map: the fill ("_Color" of the highlighting material) and the outline
    /// ("_OutlineColor").
    /// </summary>
    [Serializable]
    public class HighlightColor
    {
        public Color MainColor;

        public Color OutlineColor;
    }
}
