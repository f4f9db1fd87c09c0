// Stand-in for the Spine Unity runtime spine-unity, namespace Spine.Unity (not served by any registry): only what
// src/ calls. SkeletonAnimation holds a Spine.AnimationState that it advances by Time.deltaTime every frame (see
// Spine.cs for how entries complete); nothing is drawn. SkeletonGraphic only keeps its starting animation name.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        [System.NonSerialized] public Spine.AnimationState state = new Spine.AnimationState(); // its own for each clone

        private void Update()
        {
            if (state == null) state = new Spine.AnimationState();
            state.Update(Time.deltaTime);
        }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public string startingAnimation;
    }
}
