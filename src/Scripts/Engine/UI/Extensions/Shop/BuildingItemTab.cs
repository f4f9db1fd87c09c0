using AllaVex.Engine.Utilities;
using TMPro;
using UnityEngine;

namespace AllaVex.Engine.UI.Extensions.BuildingsShopPanel
{
    /// <summary>
    /// Вкладка с моделькой строения.
    /// </summary>
    public class BuildingItemTab : MonoBehaviour
    {
        /// <summary>
        /// Изображение строения.
        /// </summary>
        public TightPackedImage BuildingImage;
        /// <summary>
        /// Текст с названием строения.
        /// </summary>
        public TextMeshProUGUI BuildingTitle;
    }
}
