/*
 * Player display data for the restaurant view, plus a fixed palette from which a random player
 * colour is drawn.
 */
using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data
{
    public static class PlayerColors
    {
        private static readonly Color[] Colors = {
            new Color(1.00f, 0.25f, 0.00f), 
            new Color(1.00f, 0.70f, 0.00f), 
            new Color(1.00f, 1.00f, 0.00f),
            new Color(0.00f, 0.80f, 0.00f),
            new Color(0.00f, 0.80f, 1.00f),
            new Color(0.00f, 0.50f, 1.00f),
            new Color(0.78f, 0.20f, 1.00f)
        };

        public static Color GetRandomPlayerColor()
        {
            // Unity's integer Random.Range excludes its upper bound, so any of the seven colours
            // can be returned.
            return Colors[Random.Range(0, Colors.Length)];
        }
    }

    public class PlayerViewData
    {
        /// <summary>
        /// Values are stored as given and cannot change after construction.
        /// </summary>
        public PlayerViewData(string name, string viewedLevel, Texture2D playerAvatar, Color playerColor)
        {
            Name = name;
            ViewedLevel = viewedLevel;
            PlayerAvatar = playerAvatar;
            PlayerColor = playerColor;
        }

        public string Name { get; private set; }
        public string ViewedLevel { get; private set; }
        public Texture2D PlayerAvatar { get; private set; }
        public Color PlayerColor { get; private set; }
    }
}
