/*
 * Replaces a map object's own renderer with a pooled construction animation while the object is
 * being built. The component follows the model's build start and finish events. At initialization
 * it also starts the animation for a placed object that is still unbuilt and has a positive build
 * time. Show and Hide toggle the object's renderer and static animation renderers in opposite
 * directions, and Hide releases the animation.
 */
using AllaVex.Engine.BuildingSystem.MapObjects.ConstractAnimations;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    public class MapObjectConstractAnimationsComponent : MapObjectViewComponent
    {
        [Inject] public IConstractAnimationsContainer jConstractAnimationsContainer { get; set; }

        public ConstractAnimationView ConstractAnimationView { get; private set; }

        public override void InitializeComponent(MapObjectView target)
        {
            base.InitializeComponent(target);

            if (TargetModel != null)
            {
                TargetModel.EventOnMapObjectBuildStarted.AddListener(OnMapObjectBuildingStarted);
                TargetModel.EventOnMapObjectBuildFinished.AddListener(OnMapObjectBuildingFinished);
            }

            if (Target.MapObjectModel.BuildMaxTime > 0 && !Target.MapObjectModel.IsConstructed && Target.MapObjectModel.MapID.Value > 0)
            {
                ShowConstractionAnimation();
            }
        }

        public override void DisposeComponent()
        {
            if (TargetModel != null)
            {
                TargetModel.EventOnMapObjectBuildStarted.RemoveListener(OnMapObjectBuildingStarted);
                TargetModel.EventOnMapObjectBuildFinished.RemoveListener(OnMapObjectBuildingFinished);
            }

            base.DisposeComponent();
        }

        /// <summary>
        /// Returns early when an animation is already held, so repeated build-start events do not
        /// stack views. The view is chosen by the object's X dimension; if the container has none
        /// for that size, HideConstractionAnimation restores the normal renderers at once.
        /// </summary>
        public void ShowConstractionAnimation()
        {
            ThrowExceptionIfNotInitilized();
            if (ConstractAnimationView != null)
                return;

            if (Target.StaticAnimationsComponent != null)
                Target.StaticAnimationsComponent.SwitchAnimationsRenders(false);
            Target.CacheMonobehavior.CachedRender.enabled = false;
            ConstractAnimationView = jConstractAnimationsContainer.GetAnimationView(Target.MapObjectModel.Dimensions.intX);
            if (ConstractAnimationView != null)
            {
                ConstractAnimationView.SetTarget(Target);
            }
            else
            {
                HideConstractionAnimation();
            }
        }

        /// <summary>
        /// Also works with no animation held: it still stops the object's sound and re-enables the
        /// renderers.
        /// </summary>
        public void HideConstractionAnimation()
        {
            ThrowExceptionIfNotInitilized();
            Target.StopSound();
            if (Target.CacheMonobehavior.CachedRender != null)
                Target.CacheMonobehavior.CachedRender.enabled = true;
            if (Target.StaticAnimationsComponent != null)
                Target.StaticAnimationsComponent.SwitchAnimationsRenders(true);
            if (ConstractAnimationView != null)
            {
                ConstractAnimationView.FreeObject();
                ConstractAnimationView = null;
            }
        }

        /// <summary>
        /// Objects with a build time of zero or less get no animation.
        /// </summary>
        protected virtual void OnMapObjectBuildingStarted(IMapObject mapObject)
        {
            if (mapObject.BuildMaxTime > 0)
                ShowConstractionAnimation();
        }

        /// <summary>
        /// Objects with KeepConstructAnimation set keep showing the animation after building
        /// finishes.
        /// </summary>
        protected virtual void OnMapObjectBuildingFinished(IMapObject mapObject)
        {
            if(!Target.KeepConstructAnimation)
                HideConstractionAnimation();
        }
    }


    
}
