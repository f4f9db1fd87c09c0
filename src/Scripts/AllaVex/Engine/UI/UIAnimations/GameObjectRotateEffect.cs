using UnityEngine;

namespace AllaVex.Engine.UI.UIAnimations
{
    /// <summary>
    /// Turns an object (its own unless <see cref="Target"/> is set) round <see cref="Axis"/> at <see cref="Speed"/>
    /// degrees a second from <see cref="Play"/> until <see cref="Stop"/> (backwards after <see cref="PlayReverse"/>),
    /// e.g. the god rays behind a reward.
    /// </summary>
    public class GameObjectRotateEffect : BaseSpecialEffect
    {
        public Transform Target;
        public Vector3 Axis = Vector3.forward;
        public float Speed = 30f;

        private Transform TargetTransform
        {
            get { return Target != null ? Target : transform; }
        }

        protected virtual void Update()
        {
            if (!IsPlaying)
            {
                return;
            }

            var angle = Speed * Time.deltaTime * (IsReverse ? -1f : 1f);
            TargetTransform.Rotate(Axis, angle);
        }
    }
}
