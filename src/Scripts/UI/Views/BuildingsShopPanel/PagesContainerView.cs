/*
 * Page-indicator dots for a scrolling list. UpdatePages sizes the dot set from the item count and
 * marks the first dot selected. It reuses earlier dots, creates missing ones from the prefab and
 * hides extras. SetCurrentPage maps a scroll offset to a page and moves the selected sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace AllaVex.Engine.UI.Views.BuildingsShopPanel
{
	public class PagesContainerView : MonoBehaviour
	{
		public Sprite selectedPage;
		public Sprite deselectedPage;

		public PageIconView pageIconPrefab;

		private List<PageIconView> pageIcons = new List<PageIconView> ();
		/// <summary>
		/// Page count from the last UpdatePages; while zero, SetCurrentPage does nothing.
		/// </summary>
		private int _currecntItemsCount = 0;
		private int _currenSelectedIndex = 0;

		public void UpdatePages(int itemsCount, int visibleItems)
		{
			// 10 items with 4 visible gives 10 / 4 + 1 = 3 pages; visibleItems must not be zero.
			int need = itemsCount / visibleItems + 1;
			_currecntItemsCount = need;
			for (int i = 0; i < pageIcons.Count; ++i)
			{
				pageIcons [i].icon.sprite = deselectedPage;
				pageIcons [i].gameObject.SetActive (need > i);
			}

			if ( pageIcons.Count < need )
			{
				int delta = need - pageIcons.Count;
				for (int i = 0; i < delta; ++i)
				{
					var newPage = Instantiate (pageIconPrefab);
					newPage.gameObject.transform.SetParent (gameObject.transform);
					newPage.transform.localScale = Vector3.one;
					pageIcons.Add (newPage);
				}
			}
			pageIcons [0].icon.sprite = selectedPage;
			_currenSelectedIndex = 0;
		}

		public void SetCurrentPage(float offset)
		{
			if (_currecntItemsCount == 0)
				return;
			// With 3 pages, 0.5 gives 1. 0.02 gives 0 but becomes 1 because it is past 0.01. 0.9
			// gives 2 but becomes 1 because it is below 1. So the last page is selected only at
			// offset 1 or more.
			int index = (int)(_currecntItemsCount * offset);
			if (index < 0)
				index = 0;
			if (index >= _currecntItemsCount)
				index = _currecntItemsCount - 1;
			if (index == 0 && offset > 0.01f && _currecntItemsCount > 1)
				index = 1;
			if (index == _currecntItemsCount - 1 && offset < 1 && _currecntItemsCount > 1)
				index = _currecntItemsCount - 2;

			if (index == _currenSelectedIndex)
				return;
			pageIcons [_currenSelectedIndex].icon.sprite = deselectedPage;
			pageIcons [index].icon.sprite = selectedPage;
			_currenSelectedIndex = index;
		}
	}
}
