/*
 * Empty subclass of ParticleSpecialEffect that gives the speed-up effect its own type.
 */
using AllaVex.Engine.UI.UIAnimations;

public class BuildingSpeedUpEffect : ParticleSpecialEffect
{
    
}
