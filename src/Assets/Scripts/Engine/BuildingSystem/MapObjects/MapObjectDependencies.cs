/*
 * Resolves sprite names to meshes, atlas textures and shared materials for map objects. Static
 * atlases assigned in the inspector are indexed in Awake. Dynamic atlases and sprites are
 * registered at runtime through AddAtlas and then AddSprite, and a dynamic entry wins over a
 * static one with the same sprite name. Materials are cached per atlas and shader pair, so
 * repeated lookups share one instance. ClearDependecies releases dynamic data, either all of it or
 * one atlas with its meshes, and default graphics are chosen by object width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AllaVex.Engine.Utilities;
using UnityEngine;

namespace AllaVex.Engine.BuildingSystem.MapObjects
{
    public class MapObjectDependencies : MonoBehaviour, IMapObjectDependencies
    {

        /// <summary>
        /// Inspector-assigned atlases, indexed by sprite name in Awake. Sprite names must be unique
        /// across all of them, since Dictionary.Add throws on a repeat.
        /// </summary>
        public List<AtlasData> StaticAtlases;

        /// <summary>
        /// Names of dynamic atlases added through AddAtlas. The per-atlas ClearDependecies removes
        /// the matching name.
        /// </summary>
        [SerializeField]
        private List<string> _loadedAtlasNames;

        [SerializeField]
        private List<DefaultMapObjectGraphics> _defaultGraphicsList;
        /// <summary>
        /// Fallback used when no entry in the size map matches the object width.
        /// </summary>
        [SerializeField]
        private DefaultMapObjectGraphics _defaultGraphics;

        [SerializeField]
        private Material _defaultMaterial;

        private readonly List<AtlasData> _dynamicAtlasesData = new List<AtlasData>();

        /// <summary>
        /// Dynamic lookups keyed by mesh name give the mesh and the atlas that holds it.
        /// _isAtlasInResources records, per atlas, how ClearDependecies must release it.
        /// </summary>
        private readonly Dictionary<string, Mesh> _dynamicMeshes = new Dictionary<string, Mesh>();
        private readonly Dictionary<string, Texture2D> _dynamicAtlases = new Dictionary<string, Texture2D>();
        private readonly MultiKeyDictionary<Texture2D, Shader, Material> _dynamicAtlasShaderMaterial = new MultiKeyDictionary<Texture2D, Shader, Material>();
        private readonly Dictionary<Texture2D, bool> _isAtlasInResources = new Dictionary<Texture2D, bool>();

        private readonly Dictionary<string, Mesh> _staticMeshes = new Dictionary<string, Mesh>();
        private readonly Dictionary<string, Texture2D> _staticAtlases = new Dictionary<string, Texture2D>();
        private readonly MultiKeyDictionary<Texture2D, Shader, Material> _staticAtlasShaderMaterial = new MultiKeyDictionary<Texture2D, Shader, Material>();

        private readonly Dictionary<int, DefaultMapObjectGraphics> _defaultGraphicsMap = new Dictionary<int, DefaultMapObjectGraphics>();

        /// <summary>
        /// Inspector-visible mirrors of the dynamic atlases and meshes. Add and clear keep them in
        /// step.
        /// </summary>
        [SerializeField]
        private List<Texture2D> _dynaimcAtlassesInspector = new List<Texture2D>();

        [SerializeField]
        private List<Mesh> _dynamicMeshesInspector = new List<Mesh>();

        public List<string> LoadedAtlasNames
        {
            get { return _loadedAtlasNames; }
            set { _loadedAtlasNames = value; }
        }

        protected virtual void Awake()
        {
            // Each static sprite is indexed twice: once to its mesh and once to its atlas texture.
            foreach (var staticAtlas in StaticAtlases)
            {
                foreach (var mesh in staticAtlas.Sprites)
                {
                    _staticMeshes.Add(mesh.name, mesh);
                    _staticAtlases.Add(mesh.name, staticAtlas.Atlas);
                }
            }


            _defaultGraphicsMap.Clear();

            for (int i = 0; i < _defaultGraphicsList.Count; i++)
            {
                var defGraphics = _defaultGraphicsList[i];

                if (defGraphics != null)
                {
                    // Null entries are skipped, and a later entry with the same Size replaces an
                    // earlier one.
                    _defaultGraphicsMap[defGraphics.Size] = defGraphics;
                }
            }
        }
        
        /// <summary>
        /// Either field is null when the sprite name is unknown.
        /// </summary>
        public AtlasSprite GetSprite(string spriteName)
        {
            return new AtlasSprite()
            {
                Atlas = GetSpriteAtlas(spriteName),
                Mesh = GetSpriteMesh(spriteName)
            };
        }
        
        /// <summary>
        /// Also resolves the shared material. An unknown sprite gets the default material, not one
        /// built from the given shader.
        /// </summary>
        public AtlasSprite GetSprite(string spriteName, Shader shader)
        {
            return new AtlasSprite()
            {
                Atlas = GetSpriteAtlas(spriteName),
                Mesh = GetSpriteMesh(spriteName),
                Material = GetSharedAtlasMaterial(spriteName, shader)
            };
        }

        /// <summary>
        /// An atlas already registered by reference is ignored, which also keeps
        /// _isAtlasInResources.Add from throwing on a repeat. isResource later decides whether
        /// clearing unloads the atlas through Resources or destroys it.
        /// </summary>
        public void AddAtlas(Texture2D atlas, bool isResource = false)
        {
            foreach (var atlasData in _dynamicAtlasesData)
            {
                if (atlasData.Atlas == atlas)
                {
                    return;                    
                }
            }

            AtlasData data = new AtlasData();
            data.Atlas = atlas;

            _dynamicAtlasesData.Add(data);
            _isAtlasInResources.Add(atlas, isResource);
            LoadedAtlasNames.Add(atlas.name);

            if (_dynaimcAtlassesInspector.Contains(atlas) == false)
            {
                _dynaimcAtlassesInspector.Add(atlas);
            }
        }

        /// <summary>
        /// Attaches the mesh to every registered atlas whose name matches case-insensitively. With
        /// no match, the mesh goes only into the inspector list and cannot be looked up, so
        /// AddAtlas must come first.
        /// </summary>
        public void AddSprite(Mesh mesh, string atlas)
        {
            foreach (var atlasData in _dynamicAtlasesData)
            {
                if (atlasData.Atlas != null && String.Equals(atlasData.Atlas.name, atlas, StringComparison.CurrentCultureIgnoreCase))
                {
                    atlasData.Sprites.Add(mesh);
                    // A mesh name already registered as dynamic makes these Add calls throw.
                    _dynamicMeshes.Add(mesh.name, mesh);
                    _dynamicAtlases.Add(mesh.name, atlasData.Atlas);
                }
            }


            if (_dynamicMeshesInspector.Contains(mesh) == false)
            {
                _dynamicMeshesInspector.Add(mesh);
            }
        }

        public Material GetDefaultMaterial()
        {
            return _defaultMaterial;
        }

        /// <summary>
        /// Dynamic entries are checked first, so a runtime sprite shadows a static one of the same
        /// name.
        /// </summary>
        public Mesh GetSpriteMesh(string spriteName)
        {
            if (_dynamicMeshes.ContainsKey(spriteName))
            {
                return _dynamicMeshes[spriteName];
            }

            if (_staticMeshes.ContainsKey(spriteName))
            {
                return _staticMeshes[spriteName];
            }

            return null;
        }

        public Texture2D GetSpriteAtlas(string spriteName)
        {
            if (_dynamicAtlases.ContainsKey(spriteName))
            {
                return _dynamicAtlases[spriteName];
            }

            if (_staticAtlases.ContainsKey(spriteName))
            {
                return _staticAtlases[spriteName];
            }

            return null;
        }

        /// <summary>
        /// Uses the object's X dimension as the size key. For example, an object with intX 2 gets
        /// the entry whose Size is 2; with no such entry it gets _defaultGraphics.
        /// </summary>
        public string GetDefaultSpriteName(AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IMapObject mapObject)
        {
            DefaultMapObjectGraphics defGraphics;

            if (_defaultGraphicsMap.TryGetValue(mapObject.Dimensions.intX, out defGraphics))
            {
                return defGraphics.SpriteName;
            }

            return _defaultGraphics.SpriteName;
        }

        /// <summary>
        /// The dynamic and static materials sit in separate caches, matching the table the sprite
        /// was found in.
        /// </summary>
        public Material GetSharedAtlasMaterial(string spriteName, Shader shader)
        {
            if (_dynamicAtlases.ContainsKey(spriteName))
            {
                return GetMaterialOrCreate(_dynamicAtlasShaderMaterial, _dynamicAtlases[spriteName], shader);
            }

            return _staticAtlases.ContainsKey(spriteName) ? GetMaterialOrCreate(_staticAtlasShaderMaterial, _staticAtlases[spriteName], shader) : _defaultMaterial;
        }

        /// <summary>
        /// Two-level cache, keyed by atlas and then by shader. The first request for a pair creates
        /// a Material named atlas_shader and stores it; later requests return that same instance.
        /// </summary>
        private Material GetMaterialOrCreate(MultiKeyDictionary<Texture2D, Shader, Material> dic, Texture2D atlas, Shader shader)
        {
            if (dic.ContainsKey(atlas))
            {
                if (dic[atlas].ContainsKey(shader))
                {
                    return dic[atlas][shader];
                }

                var mat = new Material(shader)
                {
                    name = atlas.name + "_" + shader.name
                };

                dic[atlas].Add(shader, mat);

                return mat;
            }

            var newMat = new Material(shader)
            {
                name = atlas.name + "_" + shader.name
            };

            dic.Add(atlas, new Dictionary<Shader, Material>());
            dic[atlas].Add(shader, newMat);

            return newMat;
        }

        /// <summary>
        /// Empties every dynamic table without unloading or destroying the assets. The static
        /// tables stay as Awake built them.
        /// </summary>
        public void ClearDependecies()
        {
            _dynamicMeshes.Clear();
            _dynamicAtlases.Clear();
            _dynamicAtlasesData.Clear();
            _dynaimcAtlassesInspector.Clear();
            _dynamicMeshesInspector.Clear();
            _dynamicAtlasShaderMaterial.Clear();
            _isAtlasInResources.Clear();
        }

        /// <summary>
        /// Matches atlases by exact name. They are collected first so that _dynamicAtlasesData is
        /// not changed while it is being iterated.
        /// </summary>
        public void ClearDependecies(string atlasName)
        {
            List<AtlasData> atlasesData = new List<AtlasData>();

            foreach (var atlasData in _dynamicAtlasesData)
            {
                if (atlasData.Atlas.name == atlasName)
                {
                    atlasesData.Add(atlasData);
                }
            }

            _dynamicAtlasesData.RemoveAll((curr) => atlasesData.Contains(curr));
            LoadedAtlasNames.Remove(atlasName);

            foreach (var atlasData in atlasesData)
            {
                // The flag recorded in AddAtlas picks the release path for both the meshes and the
                // atlas.
                var assetPool = _isAtlasInResources[atlasData.Atlas];

                foreach (var mesh in atlasData.Sprites)
                {
                    _dynamicMeshes.Remove(mesh.name);
                    _dynamicAtlases.Remove(mesh.name);
                    _dynamicMeshesInspector.RemoveAll((curr) => curr == mesh);

                    if (assetPool)
                    {
                        Resources.UnloadAsset(mesh);
                    }
                    else
                    {
                        // Passing true for allowDestroyingAssets lets DestroyImmediate remove
                        // asset objects, not only scene instances.
                        DestroyImmediate(mesh, true);
                    }
                }

                _dynaimcAtlassesInspector.RemoveAll((curr) => curr == atlasData.Atlas);
                _isAtlasInResources.Remove(atlasData.Atlas);

                if (assetPool)
                {
                    Resources.UnloadAsset(atlasData.Atlas);
                }
                else
                {
                    DestroyImmediate(atlasData.Atlas, true);
                }
            }

            // Lets Unity free any assets left unreferenced after the removals above.
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Serializable so that lists of it show in the inspector. Each entry maps an object width to a
    /// default sprite name.
    /// </summary>
    [Serializable]
    public class DefaultMapObjectGraphics
    {

        public int Size;
        public string SpriteName;

    }
}
