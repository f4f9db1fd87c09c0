/*
 * Holds the Image whose sprite PagesContainerView swaps to mark the selected page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Views.BuildingsShopPanel
{
	public class PageIconView : MonoBehaviour
	{
		public Image icon;
	}
}
