/*
 * Animates a citizen by swapping the MeshFilter's mesh, taken from one of four mesh sets chosen by
 * an axis-aligned walking direction. PlayWalking stops any running cycle, records the direction
 * and starts a coroutine that loops through that set's meshes. StopWalking ends the cycle and
 * shows the idle mesh for the recorded direction before clearing it. The coroutine handle doubles
 * as the walking flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AllaVex.GameLogic.TrafficSystem.Citizens
{
    [RequireComponent(typeof(MeshFilter))]
    public class CitizenModelView : MonoBehaviour
    {
        [System.Serializable]
        public class AnimationData
        {
            public List<Mesh> Meshes;
            public Mesh IdleMesh;

            [Tooltip("Time in seconds to go through all meshes")]
            public float Duration = 1f;

            [Tooltip("Distance covered during one cycle of animation")]
            public float Distance = 0.2f;
        }

        /// <summary>
        /// Both PlayWalking and StopWalking map directions to these sets the same way: +X uses
        /// right-top, -X left-bottom, +Z left-top, -Z right-bottom, and any other vector falls back
        /// to right-top.
        /// </summary>
        [SerializeField] private AnimationData _leftBottom;
        [SerializeField] private AnimationData _leftTop;
        [SerializeField] private AnimationData _rightBottom;
        [SerializeField] private AnimationData _rightTop;
        private MeshFilter _meshFilter;
        private Coroutine _coroutine;

        private Vector3 _direction;

        public bool IsWalking => !(_coroutine is null);

        private void Awake()
        {
            _meshFilter = GetComponent<MeshFilter>();
            _direction = Vector3.zero;
        }

        public void StopWalking()
        {
            if (_coroutine != null) StopCoroutine(_coroutine);

            if (_direction == new Vector3(1, 0, 0)) _meshFilter.mesh = _rightTop.IdleMesh;
            else if (_direction == new Vector3(-1, 0, 0)) _meshFilter.mesh = _leftBottom.IdleMesh;
            else if (_direction == new Vector3(0, 0, 1)) _meshFilter.mesh = _leftTop.IdleMesh;
            else if (_direction == new Vector3(0, 0, -1)) _meshFilter.mesh = _rightBottom.IdleMesh;
            else _meshFilter.mesh = _rightTop.IdleMesh;

            _coroutine = null;
            _direction = Vector3.zero;
        }

        /// <summary>
        /// Returns early when the direction is unchanged, so repeated calls each frame keep the
        /// running cycle and ignore a new speed; a zero direction right after stopping also returns
        /// here and leaves the idle mesh.
        /// </summary>
        public void PlayWalking(Vector3 direction, float speed)
        {
            if (_direction == direction)
                return;

            StopWalking();
            _direction = direction;

            if (direction == new Vector3(1, 0, 0)) _coroutine = StartCoroutine(PlayAnimation(_rightTop, speed));
            else if (direction == new Vector3(-1, 0, 0)) _coroutine = StartCoroutine(PlayAnimation(_leftBottom, speed));
            else if (direction == new Vector3(0, 0, 1)) _coroutine = StartCoroutine(PlayAnimation(_leftTop, speed));
            else if (direction == new Vector3(0, 0, -1)) _coroutine = StartCoroutine(PlayAnimation(_rightBottom, speed));
            else _coroutine = StartCoroutine(PlayAnimation(_rightTop, speed));
        }

        private IEnumerator PlayAnimation(AnimationData anim, float speed)
        {
            var count = anim.Meshes.Count;
            if (count <= 0)
                yield break;

            var index = Random.Range(0, count);
            // Seconds per mesh: with Duration 1, four meshes, speed 0.15 and Distance 0.2, speed /
            // Distance gives 0.75 cycles per second, so each mesh shows for 0.25 / 0.75 ≈ 0.33 s.
            var time = anim.Duration / count / (speed / anim.Distance);
            var waitForNextFrame = new WaitForSeconds(time);

            while (true)
            {
                _meshFilter.mesh = anim.Meshes[index];

                yield return waitForNextFrame;

                index++;
                if (index >= count)
                    index = 0;
            }
        }
    }
}
