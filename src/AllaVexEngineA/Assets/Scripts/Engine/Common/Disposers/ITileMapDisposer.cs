/*
 * Declares texture disposal, plus a serializable struct that pairs an int ID with TexturePatch.
 */
using UnityEngine;

public interface ITileMapDisposer {
    void DisposeTexture(Texture2D texture);
}

[System.Serializable]
public struct IdTextureDependency
{
    public int ID;

    public string TexturePatch;
}
