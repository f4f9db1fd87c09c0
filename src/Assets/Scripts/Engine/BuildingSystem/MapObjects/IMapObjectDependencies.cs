using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using UnityEngine;

namespace AllaVex.Engine.BuildingSystem.MapObjects
{
    /// <summary>
    /// The graphics of the map objects: the atlases and the sprite meshes cut out of them (static ones of the scene and
    /// the ones loaded from the buildings' asset bundles), the materials made for an atlas and a shader, and the default
    /// graphics of an object whose sprite isn't loaded.
    /// </summary>
    public interface IMapObjectDependencies
    {
        AtlasSprite GetSprite(string spriteName);

        AtlasSprite GetSprite(string spriteName, Shader shader);

        void AddAtlas(Texture2D atlas, bool isResource = false);

        void AddSprite(Mesh mesh, string atlas);

        Material GetDefaultMaterial();

        Mesh GetSpriteMesh(string spriteName);

        Texture2D GetSpriteAtlas(string spriteName);

        string GetDefaultSpriteName(IMapObject mapObject);

        Material GetSharedAtlasMaterial(string spriteName, Shader shader);

        void ClearDependecies();
    }
}
