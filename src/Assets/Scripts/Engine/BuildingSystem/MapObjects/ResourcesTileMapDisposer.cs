/*
 * Releases a tile texture by unloading it through Resources.UnloadAsset.
 */
using UnityEngine;

public class ResourcesTileMapDisposer : ITileMapDisposer
{
    public void DisposeTexture(Texture2D texture)
    {
        Resources.UnloadAsset(texture);
    }
}
