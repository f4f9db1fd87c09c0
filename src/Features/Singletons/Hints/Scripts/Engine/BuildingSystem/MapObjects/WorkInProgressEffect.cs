/*
 * Pooled gears effect that follows a map object through its MapObjectLooker. Play starts the
 * "buildGears" animator state and activates the object. Stop halts the animation, deactivates the
 * object and frees it to its pool. OnPush also halts and deactivates, so an instance returned to
 * the pool by any path is left inactive. Components are found through a lazily created
 * CacheMonobehavior.
 */
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI.Components;
using UnityEngine;

public class WorkInProgressEffect : GameObjectPullable 
{

    private CacheMonobehavior _cacheMonobehavior;

    public void Play()
    {
        StartAnimation();
    }

    public void Stop()
    {
        StopAnimation();
        FreeObject();
    }

    public CacheMonobehavior CacheMonobehavior
    {
        get
        {
            return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this));
        }
    }

    public void SetTarget(MapObjectView target)
    {
        CacheMonobehavior.GetCacheComponent<MapObjectLooker>().Target = target;
    }

    private void StartAnimation()
    {
        CacheMonobehavior.GetCacheComponent<Animator>().Play("buildGears");
        gameObject.SetActive(true);
    }

    private void StopAnimation()
    {
        CacheMonobehavior.GetCacheComponent<Animator>().StopPlayback();
        gameObject.SetActive(false);
    }

    public override void OnPush()
    {
        StopAnimation();
        base.OnPush();
    }
}
