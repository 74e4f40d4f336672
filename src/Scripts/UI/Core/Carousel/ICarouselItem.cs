using System;
using UnityEngine;

namespace Assets.Scripts.UI.Core.Carousel
{
    /// <summary>
    /// An item of CarouselControl: the carousel places it, tells it whether it is selected and how
    /// visible it is, and selects it when it is pressed.
    /// </summary>
    public interface ICarouselItem
    {
        RectTransform RectTransform { get; }

        event Action<ICarouselItem> Pressed;

        void SetSelected(bool selected);

        /// <summary>
        /// 1 for the item in the middle, lower for the items beside it.
        /// </summary>
        void SetVisibility(float visibility);
    }
}
