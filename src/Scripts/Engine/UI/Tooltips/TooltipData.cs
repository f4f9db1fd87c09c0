using System;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using UnityEngine;

namespace Assets.Scripts.Engine.UI.Views.Tooltips
{
    /// <summary>
    /// What a tooltip shows and where (dispatched with <see cref="SignalOnNeedToShowTooltip"/>, the tooltips manager
    /// picks the tooltip by <see cref="Type"/>).
    /// </summary>
    public class TooltipData
    {
        public TooltipType Type { get; set; }

        /// <summary>The element the tooltip points at.</summary>
        public RectTransform ItemTransform { get; set; }

        /// <summary>The text of a <see cref="TooltipType.Simple"/> tooltip.</summary>
        public string Message { get; set; }

        /// <summary>The product of a <see cref="TooltipType.ProductItems"/> tooltip.</summary>
        public Product ProductItem { get; set; }

        /// <summary>How many of the product are needed (the buyout covers what the player lacks of it).</summary>
        public int ProductAmount { get; set; }

        /// <summary>Called when the player follows the tooltip's "go to" (the panel that opened it closes).</summary>
        public Action OnGoToClickAction { get; set; }
    }
}
