/*
 * Empty subclass of ParticleSpecialEffect that gives the upgrade effect its own type.
 */
using AllaVex.Engine.UI.UIAnimations;

public class BuildingUpgradeEffect : ParticleSpecialEffect
{
    
}
