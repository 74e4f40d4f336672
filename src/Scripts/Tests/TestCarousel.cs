/*
 * Builds a test carousel of nine cloned items labelled 0 to 8. It logs every change of the
 * selected index.
 */
using System.Collections.Generic;
using Assets.Dependencies;
using Assets.Scripts.Engine;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.Carousel;
using Assets.Scripts.UI.Core.Stacking;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Tests
{
	public class TestCarousel : MonoBehaviour
	{
		public ContainerCarouselItem ContainerCarouselItemPrototype;
		public CarouselControl CarouselScroll;

		void Awake()
		{
			// The binder needs a parent element, so one is created and pushed onto the UI stack
			// first.
			StackableUiElement parent = new StackableUiElement();
			SimpleSingleton<UiElementsStack>.Instance.PushUiElement(parent);
			var binder = new UserActionsBinder(parent, GlobalRoot.Instance.ButtonCommandsStorage);

			List<ICarouselItem> items = new List<ICarouselItem>();
			for (int i = 0; i < 9; i++)
			{
				ContainerCarouselItem containerCarouselItem = Instantiate<ContainerCarouselItem>(ContainerCarouselItemPrototype);
				// Each item gets a fresh empty "Child" RectTransform and a callback that does
				// nothing.
				containerCarouselItem.Init(binder, (RectTransform)new GameObject("Child", typeof(RectTransform)).transform, b =>{});
				items.Add(containerCarouselItem);

				containerCarouselItem.GetComponentInChildren<Text>().text = i + string.Empty;
			}

			CarouselScroll.Init(binder);
			CarouselScroll.SelectedIndexChanged += OnIndexChanged;
			// Fills the carousel with the nine items and selects index 0.
			CarouselScroll.ChangeContent(items, 0);

			// The prototype is hidden only after all clones exist, so the clones are made from the
			// active prototype.
			ContainerCarouselItemPrototype.gameObject.SetActive(false);
		}

		void OnDestroy()
		{
			// Unsubscribes so the carousel no longer holds a handler on this destroyed object.
			CarouselScroll.SelectedIndexChanged -= OnIndexChanged;
		}

		private void OnIndexChanged(ICarouselItem item, int index)
		{
			Debug.LogError("item index changed: " + index);
		}
	}
}
