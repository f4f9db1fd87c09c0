using System;
using UnityEngine;

/// <summary>
/// Loads the texture of one tile of the environment map (from Resources or an asset bundle) without blocking:
/// the callback gets the path and the texture once loaded; the coroutines run on the given MonoBehaviour.
/// </summary>
public interface IAsyncTileMapLoader
{
    void LoadTileMap(string path, int version, Action<string, Texture2D> callback, MonoBehaviour courutineStarter);

    /// <summary> Drops a load that was asked for and has not started yet. </summary>
    void CancelLoading(string path, int version);
}
