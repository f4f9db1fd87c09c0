/*
 * Fills a CustomRenderSpriteMeshAnimator with sprites whose names are listed in FrameNames.
 * SetAnimations is called from both PostConstruct and Start. Once a call with TargetAnimator
 * assigned has run, the isSetedAnimations flag turns every later call into a no-op. A call made
 * while the target is missing leaves the flag clear, so the other entry point can still assign the
 * frames.
 */
using Assets.LanraRa.Utilities.Sprites;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace AllaVex.Engine.Utilities
{
    public class SpriteMeshAnimatorSetter : View
    {
        public CustomRenderSpriteMeshAnimator TargetAnimator;

        public List<string> FrameNames = new List<string>();

        /// <summary>
        /// This flag becomes true the first time frames are assigned and is never reset.
        /// </summary>
        private bool isSetedAnimations;

        [Inject]
        public IMapObjectDependencies jMapObjectDependencies { get; set; }

        protected override void Start()
        {
            base.Start();

            // If PostConstruct already assigned the frames, this call returns immediately.
            SetAnimations();
        }

        [PostConstruct]
        public void PostConstruct()
        {
            SetAnimations();
        }

        private void SetAnimations()
        {
            if (isSetedAnimations)
            {
                return;
            }

            //sometime it is not assigned, it'll support "not fatal error" using in Start method
            if (TargetAnimator == null)
            {
                return;
            }

            //threat on first invoking
            isSetedAnimations = true;

            //so we set them in render
            List<AtlasSprite> buildCompleteFrameSprites = new List<AtlasSprite>();

            // A Renderer is expected on this GameObject. Its shared material's shader, if any,
            // picks which GetSprite overload is used.
            Material material = GetComponent<Renderer>().sharedMaterial;
            Shader shader = material == null ? null : material.shader;

            // Frames keep the order of FrameNames. An empty list still marks the setter done and
            // hands the animator an empty frame list.
            foreach (string frameName in FrameNames)
            {
                AtlasSprite animationSprite = shader == null ? jMapObjectDependencies.GetSprite(frameName)
                    : jMapObjectDependencies.GetSprite(frameName, shader);

                buildCompleteFrameSprites.Add(animationSprite);
            }

            TargetAnimator.SetFrames(buildCompleteFrameSprites);
        }
    }
}
