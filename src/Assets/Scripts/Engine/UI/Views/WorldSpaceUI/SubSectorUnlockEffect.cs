/*
 * A particle effect played over a sub-sector being unlocked. SetTarget enables a SubSectorLooker
 * on the sector and sizes the emitter box to the sector's shape; OnPush clears and disables the
 * looker and deactivates the object.
 */
using AllaVex.Engine.UI.Components;
using AllaVex.Engine.UI.UIAnimations;
using UnityEngine;

public class SubSectorUnlockEffect : ParticleSpecialEffect
{
    protected override void SetCorrectShape(Vector2 targetDimension)
    {
        var shapeModule = DefaultParticleSystem.shape;

        // The box follows the sector's orientation: (4, 2) gives 9 by 6, (2, 4) gives 6 by 9, and
        // any square such as (3, 3) gives 5 by 5.
        if (targetDimension.x > targetDimension.y)
        {
            shapeModule.box = new Vector3(9f, 6f, 0.1f);
        }
        else if (targetDimension.x < targetDimension.y)
        {
            shapeModule.box = new Vector3(6f, 9f, 0.1f);
        }
        else
        {
            shapeModule.box = new Vector3(5f, 5f, 0.1f);
        }
    }
        
    
    public void SetTarget(Assets.Scripts.Engine.BuildingSystem.CityMap.LockedSubSectorView target)
    {
        var looker = CacheMonobehavior.GetCacheComponent<SubSectorLooker>();
        looker.enabled = true;
        looker.Target  = target;
        SetCorrectShape(target.Dimention);
    }

    public override void OnPush()
    {
        this.enabled = false;
        var looker = CacheMonobehavior.GetCacheComponent<SubSectorLooker>();
        looker.Target  = null;
        looker.enabled = false;
        gameObject.SetActive(false);
    }
}
