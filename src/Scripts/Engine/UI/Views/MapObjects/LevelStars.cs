using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.MapObjects
{
    /// <summary>
    /// The level of a building as a row of stars: one star a level the building can reach (its levels above the first),
    /// the ones it has reached filled.
    /// </summary>
    public class LevelStars : MonoBehaviour
    {
        [SerializeField] private List<Image> _stars = new List<Image>();
        [SerializeField] private Sprite _filledStar;
        [SerializeField] private Sprite _emptyStar;

        public void Init(int level, int maxLevel)
        {
            for (int i = 0; i < _stars.Count; i++)
            {
                var star = _stars[i];
                if (star == null)
                    continue;

                bool isShown = i < maxLevel;
                star.gameObject.SetActive(isShown);
                if (isShown)
                    star.sprite = i < level ? _filledStar : _emptyStar;
            }
        }
    }
}
