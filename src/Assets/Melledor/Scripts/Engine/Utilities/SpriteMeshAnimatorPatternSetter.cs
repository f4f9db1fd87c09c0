/*
 * Fills a CustomRenderSpriteMeshAnimator with frames named by a numbered pattern once the mediator
 * registers. For each integer from _startFrame to _endFrame, it formats _pattern into a sprite
 * name and looks the sprite up through the injected IMapObjectDependencies. If this object's
 * renderer has a shared material, the lookup passes that material's shader. OnValidate keeps the
 * frame range from being inverted in the editor.
 */
using Assets.LanraRa.Utilities.Sprites;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.StrangeIoC;
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using UnityEngine;

namespace AllaVex.Engine.Utilities
{
    public class SpriteMeshAnimatorPatternSetter : AViewMediator
    {
        [SerializeField]
        private CustomRenderSpriteMeshAnimator _target;
        [SerializeField]
        private string _pattern = "Secretary_1-120_.{0:D4}";
        [SerializeField]
        private int _startFrame = 1;
        [SerializeField]
        private int _endFrame = 120;

        [Inject]
        public IMapObjectDependencies jMapObjectDependencies { get; set; }

        #region implemented abstract members of AViewMediator

        protected override void PreRegister()
        {

        }

        protected override void OnRegister()
        {
            SetFrames();
        }

        protected override void OnRemove()
        {

        }

        #endregion

        private void OnValidate()
        {
            // Raising _endFrame to match keeps the range non-empty, so at least one frame is
            // requested.
            if (_startFrame > _endFrame)
            {
                _endFrame = _startFrame;
            }
        }

        private void SetFrames()
        {
            // Without a target, only a warning is logged and no sprites are fetched.
            if (_target == null)
            {
                Debug.LogWarning(name + " has no target sprite animator assigned!");
                return;
            }
			
            List<AtlasSprite> atlasSprites = new List<AtlasSprite>();

            // A Renderer is expected on the same GameObject. Only its shared material is read, so
            // no per-renderer material copy is created.
            Material material = GetComponent<Renderer>().sharedMaterial;

            // With no material there is no shader, and sprites are fetched through the
            // single-argument overload.
            Shader shader = material == null ? null : material.shader;

            // The bounds are inclusive, so the defaults of 1 and 120 produce 120 frames in
            // ascending order.
            for (int i = _startFrame; i <= _endFrame; i++)
            {
                string frameName = string.Format(_pattern, i);

                AtlasSprite animationSprite = shader == null ? jMapObjectDependencies.GetSprite(frameName) 
                    : jMapObjectDependencies.GetSprite(frameName, shader);

                atlasSprites.Add(animationSprite);
            }

            _target.SetFrames(atlasSprites);
        }
    }
}
