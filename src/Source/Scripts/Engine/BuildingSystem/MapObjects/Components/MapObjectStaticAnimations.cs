/*
 * Turns the renderers of sprite animators on a map object's child objects on and off. The child
 * list is gathered lazily on the first SwitchAnimationsRenders call, which InitializeComponent
 * makes. That list leaves out the animator on the object itself. SwitchAnimationsRenders forces
 * the renderers off while a model exists but is not yet constructed. Selection turns them off and
 * deselection turns them on, through the select component's signal. Other components, such as the
 * semi-transparent one, call SwitchAnimationsRenders directly.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities.Sprites;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    public class MapObjectStaticAnimations    :   MapObjectViewComponent
    {
        /// <summary>
        /// This holds the state last applied to the child renderers.
        /// </summary>
        public bool                         IsEnabled                       { get; protected set; }

        private List<SpriteAnimator>        _childSpriteAnimators;
        private MapObjectSelect             _selectComponent;
       
        public override void                InitializeComponent(MapObjectView target)
        {
            base.InitializeComponent(target);

            // get all animations 

            SwitchAnimationsRenders(true);

            _selectComponent    =   Target.SelectComponent;

            if(_selectComponent != null)
            {
                _selectComponent.SignalOnSelectChanged.AddListener(OnMapObjectSelectChanged);
            }
   
        }

        public override void                DisposeComponent()
        {
            // The list is created during InitializeComponent, so disposal expects initialization
            // to have happened.
            _childSpriteAnimators.Clear();
            _childSpriteAnimators       = null;

            if(_selectComponent != null)
            {
                _selectComponent.SignalOnSelectChanged.RemoveListener(OnMapObjectSelectChanged);
                _selectComponent            =   null;
            }

            base.DisposeComponent();
        }

        private void                        SwitchAnimations(bool status)
        {
            IsEnabled                       =   status;

            for(int   i = 0, count = _childSpriteAnimators.Count; i < count; ++i)
            {
                // The renderer of each animator is toggled, not the animator itself; animators
                // without a cached renderer are skipped.
                var     curSpriteAnimator   =  _childSpriteAnimators[i].CacheMonobehavior.CachedRender;
                if(curSpriteAnimator != null)
                {
                    curSpriteAnimator.enabled    =  status;
                }
            }
        }

        private void                        OnMapObjectSelectChanged(bool isSelected)
        {
            // Selection goes straight to SwitchAnimations, without the constructed check that
            // SwitchAnimationsRenders applies.
            SwitchAnimations(!isSelected);
        }

        public void SwitchAnimationsRenders(bool isEnabled)
        {
            ThrowExceptionIfNotInitilized();

            if(_childSpriteAnimators == null)
            {
                // GetComponentsInChildren also returns a component on the root object, so the
                // root's own animator is removed next. If the root has none, Remove simply finds
                // nothing.
                _childSpriteAnimators              =  
                    new List<SpriteAnimator>(Target.CacheMonobehavior.CachedGameObject.GetComponentsInChildren<SpriteAnimator>());

                // remove parent
                _childSpriteAnimators.Remove(Target.CacheMonobehavior.GetCacheComponent<SpriteAnimator>());
            }

            // if model is null or is constructed
            var     isAvailable                 =   Target.MapObjectModel == null || 
                                                   (Target.MapObjectModel != null && Target.MapObjectModel.IsConstructed);

            // For example, a request of true on a model still under construction yields false. A
            // view with no model follows the request as given.
            if(isAvailable)
            {
                if(IsEnabled != isEnabled)
                {
                    IsEnabled                     =   isEnabled;
                }
            }
            else
            {
                IsEnabled                         =   false;
            }
               
            // Switch ANIMATIONS
            SwitchAnimations(IsEnabled);
        }
    }
}
