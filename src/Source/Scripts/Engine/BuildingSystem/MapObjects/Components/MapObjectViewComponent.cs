/*
 * Base class for map object view components. InitializeComponent binds the component to one view
 * and reads that view's model once into TargetModel. DisposeComponent clears both and the flag. A
 * second initialize without a dispose in between throws.
 */
using System;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    public class MapObjectViewComponent   :   IMapObjectViewComponent
    {
        public MapObjectView                Target          { get; protected set; }

        public IMapObject                   TargetModel     { get; protected set; }

        public bool                         IsInitilized    { get; protected set; }

        public virtual void InitializeComponent(MapObjectView target)
        {
            if(IsInitilized)
            {
                throw new Exception("Component is already initialized!, " +
                "you should Dispose Component before new initialized");
            }
            
            IsInitilized        =   true;

            Target              =   target;
            TargetModel         =   Target.MapObjectModel;
        }

        public virtual void DisposeComponent()
        {
            Target              =  null;
            IsInitilized        =  false;
            TargetModel         =  null;
        }

        protected virtual void ThrowExceptionIfNotInitilized()
        {
            if(!IsInitilized)
            {
                // Derived components call ThrowExceptionIfNotInitilized before touching Target;
                // this is the failure they get.
                throw new Exception("Not Initalized Component!");
            }
        }

    }
}
