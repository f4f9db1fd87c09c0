/*
 * After injection, looks up an atlas texture, a mesh and a shared atlas material for SpriteName.
 * It keeps the renderer's current shader, puts the shared material on the renderer, and passes the
 * atlas and mesh to TargetRender when all of them exist.
 */
using Assets.LanraRa.Utilities.Sprites;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace AllaVex.Engine.Utilities
{
    public class SpriteRenderSetter : View
    {
        public CustomSpriteRender TargetRender;
        public string SpriteName;

        private Renderer _renderer; 
        [Inject]
        public IMapObjectDependencies Dependencies { get; set; }

        [Inject]
        public IGlobalMapObjectViewSettings jGlobalMapObjectViewSettings { get; set; }

        [PostConstruct]
        public void PostConstruct()
        {
            Texture2D spriteAtlas = Dependencies.GetSpriteAtlas(SpriteName);
            Mesh spriteMesh = Dependencies.GetSpriteMesh(SpriteName);

            _renderer = GetComponent<Renderer>();

            // In Unity, reading material creates a per-renderer instance, and only its shader is
            // used here to pick the shared atlas material.
            Shader shader = _renderer.material.shader;
            Material material = Dependencies.GetSharedAtlasMaterial(SpriteName, shader);
            _renderer.sharedMaterial = material;
            _renderer.material = material;

            // The renderer's material is replaced even when this check fails. Only the custom mesh
            // setup is skipped when the target, atlas or mesh is missing.
            if (TargetRender != null && spriteAtlas != null && spriteMesh != null)
            {
                TargetRender.CustomMaterial = material;
                TargetRender.SetSpriteWithCustomMesh(spriteAtlas, spriteMesh);
            }
        }
    }
}
