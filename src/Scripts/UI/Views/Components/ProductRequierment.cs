/*
 * Row for one required product: it stores the id, sets the counter and icon, and shows either the
 * enough or the not-enough checkmarks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using Assets.LanraRa.Utilities;
using TMPro;

namespace AllaVex.Engine.UI.Components
{
	public class ProductRequierment : MonoBehaviour
	{
		[SerializeField] private RequiermentsCounter _counter;
		[SerializeField] private Image _productIcon;
		[SerializeField] private List<GameObject> _enoughtCheckmarks = new List<GameObject>();
		[SerializeField] private List<GameObject> _notEnoughtCheckmarks = new List<GameObject>();

		public Id<Product> ProductId { get; protected set; }

		public void UpdateRequierments(Id<Product> productId, Sprite icon, int current, int need)
		{
			ProductId = productId;
			_counter.Current = current;
			_counter.Need = need;
			_productIcon.sprite = icon;
			
			// Exactly one group is active: 3 held with need 5 shows the not-enough marks, and 5
			// with 5 shows the enough marks.
			SetActiveGOs(_enoughtCheckmarks, current >= need);
			SetActiveGOs(_notEnoughtCheckmarks, need > current);
		}

		private void SetActiveGOs(List<GameObject> list, bool isActive)
		{
			for (int i = 0; i < list.Count; i++)
			{
				list[i].SetActive(isActive);
			}
		}
	}
}
