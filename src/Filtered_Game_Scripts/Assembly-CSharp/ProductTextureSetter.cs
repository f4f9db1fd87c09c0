/*
 * In Awake, after base.Awake, sets the sprite of the Image on this GameObject to the product
 * sprite for ProductID, using the injected texture container. The Image is looked up lazily and
 * then cached; RequireComponent ensures the Image is present.
 */
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ProductTextureSetter : View
{
    [SerializeField]
    public int ProductID;

    private Image _cachedRawImage;

    [Inject]
    public IProductTextureContainer jProductTextureContainer { get; set; }

    public Image CachedRawImage
    {
        get
        {
            if (_cachedRawImage == null)
            {
                _cachedRawImage = GetComponent<Image>();
            }

            return _cachedRawImage;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        CachedRawImage.sprite = jProductTextureContainer.GetProductSprite(ProductID);
    }
}
