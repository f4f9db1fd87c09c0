using UnityEngine;

namespace AllaVex.Engine.UI.Views.BuildingsShopPanel
{
    /// <summary>
    /// Класс предназначенный для цвневой подложки в магазине строений.
    /// </summary>
    public class BuildingBackground : MonoBehaviour
    {
        /// <summary>
        /// Компонент с изображением строения.
        /// </summary>
        public AllaVex.Engine.Utilities.TightPackedImage TightPackedImage;

        /// <summary>
        /// Текущий прямоугольный трансформ.
        /// </summary>
        private RectTransform _rectTransform;
        /// <summary>
        /// Ширина до обновления. Изначально равна - 1.
        /// </summary>
        private float _lastWidth = -1;
        /// <summary>
        /// Смещение по горизонтали.
        /// </summary>
        public float WidthOffset = 10;
        /// <summary>
        /// Смещение по вертикали.
        /// </summary>
        public float verticalOfset = 3;
        /// <summary>
        /// Обновить цвневую подложку.
        /// </summary>
        public void Refresh()
        {
            // Получить ссылку на прямоугольный транформ.
            if (_rectTransform == null) _rectTransform = GetComponent<RectTransform>();

            // Called every frame from Update, but the size and position are only touched when the
            // image width changes.
            CheckTightPackedImage();
        }
        public void Update()
        {
            Refresh();
        }
        /// <summary>
        /// Проверка компонента с изображением строения перед обновлением.
        /// </summary>
           
        private void CheckTightPackedImage()
        {
            if (TightPackedImage)
            {
                // A width under 1 is treated as not yet laid out, so the background keeps its size
                // and position until the image has a real width.
                if ((int)TightPackedImage.RealWidth == 0) return;

                // pos.y is shifted by a relative amount, so this guard keeps the shift from piling
                // up on every frame. Since _lastWidth starts at -1, the first real width always
                // passes.
                if (_lastWidth != TightPackedImage.RealWidth)
                {
                    _lastWidth = TightPackedImage.RealWidth;
                    // For example, a width of 90, an offset of 10 and an old size of 80 give (100
                    // - 80) / 3 ≈ 6.67. The width becomes 100 and y rises by 6.67. verticalOfset
                    // must not be zero.
                    Vector2 sizeDelta = _rectTransform.sizeDelta;
                    
                    // Расчет позиции.
                     float moveSize = (_lastWidth + WidthOffset - sizeDelta.x) / verticalOfset;

                     // Обновить размер.
                     sizeDelta.x = _lastWidth + WidthOffset;
                     _rectTransform.sizeDelta = sizeDelta;

                     // Переопределить позицию.
                     Vector2 pos = _rectTransform.anchoredPosition;
                     pos.y += moveSize;
                     _rectTransform.anchoredPosition = pos;
                }
            }
        }

    }
}
