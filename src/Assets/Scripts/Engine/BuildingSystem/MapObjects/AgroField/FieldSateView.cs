using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using UnityEngine;

namespace AllaVex.Engine.BuildingSystem.MapObjects.AgroField
{
    /// <summary>
    /// One growing stage of an agricultural field's crop (the field view holds one for each stage): its plants
    /// show the texture of the product that grows.
    /// </summary>
    public class FieldSateView : MonoBehaviour
    {
        [SerializeField]
        private AgriculturalFieldState _state;

        [SerializeField]
        private Renderer[] _plantRenderers;

        private Id<Product> _shownProduct;

        public AgriculturalFieldState State
        {
            get { return _state; }
        }

        public void ShowState(Id<Product> product, Sprite productSprite)
        {
            gameObject.SetActive(true);

            if (product == _shownProduct || productSprite == null || _plantRenderers == null)
            {
                return;
            }

            _shownProduct = product;
            foreach (Renderer plantRenderer in _plantRenderers)
            {
                Material plantMaterial = plantRenderer != null ? plantRenderer.material : null;
                if (plantMaterial != null)
                {
                    plantMaterial.mainTexture = productSprite.texture;
                }
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
