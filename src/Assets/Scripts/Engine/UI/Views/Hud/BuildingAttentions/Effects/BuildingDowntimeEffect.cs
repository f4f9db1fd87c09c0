/*
 * Particle effect subclass adding nothing beyond an empty public constructor.
 */
using AllaVex.Engine.UI.UIAnimations;

public class BuildingDowntimeEffect : ParticleSpecialEffect
{
	public BuildingDowntimeEffect()
	{
		
	}
}
