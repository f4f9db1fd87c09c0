/*
 * Particle effect that, once given a target, shows a happy or unhappy smile material depending on
 * IsSatisfied, and loops only while unsatisfied.
 */
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI.UIAnimations;
using UnityEngine;

public class BuildingSatisfactionChangeEffect : ParticleSpecialEffect
{
	[SerializeField] private Material _happySmileMaterial;
	[SerializeField] private Material _unhappySmileMaterial;
	
	public bool IsSatisfied { get; set; }

	public BuildingSatisfactionChangeEffect()
	{
		
	}

	/// <summary>
	/// IsSatisfied must be set before this call, because the material and loop flag are read only
	/// here.
	/// </summary>
	public override void SetTarget(MapObjectView target)
	{
		base.SetTarget(target);

		DefaultParticleSystem.GetComponent<ParticleSystemRenderer>().material = !IsSatisfied ? _unhappySmileMaterial : _happySmileMaterial;
		var main = DefaultParticleSystem.main;
		main.loop = !IsSatisfied ? true : false;
	}
}
