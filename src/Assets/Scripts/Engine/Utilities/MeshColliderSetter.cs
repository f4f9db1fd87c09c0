/*
 * After injection, looks up a mesh by SpriteName through the injected map-object dependencies and
 * assigns it as the target MeshCollider's shared mesh, leaving the collider untouched when either
 * is missing.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using AllaVex.Engine.BuildingSystem.MapObjects;

namespace AllaVex.Engine.Utilities
{
    public class MeshColliderSetter : View
    {
        public MeshCollider TargetRender;

        public string SpriteName;

        [Inject]
        public IMapObjectDependencies Dependencies
        {
            get;
            set;
        }

        [PostConstruct]
        public void PostConstruct()
        {
            var mesh = Dependencies.GetSpriteMesh(SpriteName);

            if (TargetRender != null && mesh != null)
            {
                TargetRender.sharedMesh = mesh;
            }
        }
    }
}
