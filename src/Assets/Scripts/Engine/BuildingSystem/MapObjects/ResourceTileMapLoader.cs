/*
 * Loads a tile texture from Resources on a coroutine run by the given MonoBehaviour, then passes
 * the path and the texture to the callback. version is not used, and a path with no matching asset
 * yields a null texture.
 */
using System;
using System.Collections;
using UnityEngine;

public class ResourceTileMapLoader : IAsyncTileMapLoader
{
    public void LoadTileMap(string path, int version, Action<string, Texture2D> callback, MonoBehaviour courutineStarter)
    {
        courutineStarter.StartCoroutine(ELoadTileMap(path, version, callback));
    }

    public void CancelLoading(string path, int version)
    {
        
    }

    private IEnumerator ELoadTileMap(string path,int version, Action<string, Texture2D> callback)
    {
        var request = Resources.LoadAsync<Texture2D>(path);
        yield return request;
        
        callback(path, (Texture2D)request.asset);
    }
}
