/*
 * A road-completion particle effect that gives its particle system a new random seed before every
 * play, so repeated plays look different.
 */
using AllaVex.Engine.UI.UIAnimations;
using UnityEngine;

public class RoadFinishedEffect : ParticleSpecialEffect
{
    public override void Play()
    {
        DefaultParticleSystem.randomSeed = (uint) Random.Range(0f, uint.MaxValue);
        base.Play();
    }
}
