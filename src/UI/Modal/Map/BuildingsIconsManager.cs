/*
 * Supplies building icons by type id. Two serialized lists are index-aligned: one holds ids and
 * the other holds sprites. OnRegister zips them into a dictionary, and a hit in that dictionary
 * returns its sprite for any level. On a miss, the icon comes from the prefab for that type and
 * level, resolved by its UI texture name through MapObjectDependencies. IsLoadComplete turns true
 * once the map-objects generator init signal fires.
 */
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.StrangeIoC;
using System.Collections.Generic;
using UnityEngine;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

public class BuildingsIconsManager : AViewMediator, IBuildingsIconsManager
{
    #region Inject

    [Inject]
    public IMapObjectDependencies MapObjectDependencies { get; set; }

    [Inject]
    public IBuildingsPrefabManager BuildingsPrefabManager { get; set; }

    #endregion Inject

    [SerializeField]
    private List<AtlasSprite> _terrainBuildings = new List<AtlasSprite>();

    [SerializeField]
    private List<int> _terrainBuildingId = new List<int>();

    private Dictionary<int, AtlasSprite> _terrainSprites = new Dictionary<int, AtlasSprite>();

    #region Properties

    public bool IsLoadComplete { get; private set; }

    #endregion Properties

    #region Methods

    public AtlasSprite GetBuildingSprite(Id<IMapObjectType> type, int level)
    {
        AtlasSprite atlasSprite;
        // Terrain entries are matched on type.Value alone, so the level argument is ignored for
        // them.
        if (_terrainSprites.TryGetValue(type.Value, out atlasSprite))
        {
            return atlasSprite;
        }

        MapObjectView prefab = BuildingsPrefabManager.GetPrefab(type, level);
        if (prefab != null)
        {
            return MapObjectDependencies.GetSprite(prefab.GetUiTextureName());
        }
        // Null when no prefab exists for this type and level.
        return null;
    }

    public AtlasSprite GetSprite(string spriteName)
    {
        // A linear search by mesh name through the serialized terrain sprites, done before falling
        // back to the shared lookup.
        for (int i = 0; i < _terrainBuildings.Count; i++)
        {
            if (_terrainBuildings[i].Mesh.name == spriteName)
            {
                return _terrainBuildings[i];
            }
        }
        return MapObjectDependencies.GetSprite(spriteName);
    }

    #endregion Methods

    #region Public Methods

    #region Inject Properties

    [Inject]
    public SignalOnInitMapObjectsGenerator SignalOnInitMapObjectsGenerator { get; set; }

    #endregion Inject Properties

    protected override void PreRegister()
    {
    }

    protected override void OnRegister()
    {
        SignalOnInitMapObjectsGenerator.AddOnce(LoadBuildingIcons);

        // Cleared first, so that registering again does not throw on Dictionary.Add. Both lists
        // must have the same length and no repeated id; otherwise indexing or Add throws.
        _terrainSprites.Clear();
        for (int i = 0; i < _terrainBuildingId.Count; i++)
        {
            _terrainSprites.Add(_terrainBuildingId[i], _terrainBuildings[i]);
        }
    }

    protected override void OnRemove()
    {
    }

    private void LoadBuildingIcons()
    {
        IsLoadComplete = true;
    }

    #endregion Public Methods
}
