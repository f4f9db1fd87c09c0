// Stand-in for the UI Particles asset, namespace UiParticles (not served by any registry): only what src/ calls —
// the UiParticles graphic and its ParticleSystem. Nothing is drawn. As the asset requires a ParticleSystem on its
// GameObject, ParticleSystem finds it there (adding one if there is none).
using UnityEngine;
using UnityEngine.UI;

namespace UiParticles
{
    public class UiParticles : MaskableGraphic
    {
        [SerializeField] private ParticleSystem m_ParticleSystem;

        public ParticleSystem ParticleSystem
        {
            get
            {
                if (m_ParticleSystem == null)
                {
                    m_ParticleSystem = GetComponent<ParticleSystem>();
                    if (m_ParticleSystem == null) m_ParticleSystem = gameObject.AddComponent<ParticleSystem>();
                }
                return m_ParticleSystem;
            }
            set => m_ParticleSystem = value;
        }
    }
}
