/*
 * Keeps prototype lists and per-level object pools for map object models and their Unity views,
 * each keyed by object type id together with level, and answers upgrade queries from the model
 * prototypes. OnRegister creates the four lists and registers the StaticPrefabs views, so every
 * other member needs registration to have run first. Callers fetch instances from the pools and
 * push them back afterwards. Clear empties everything, re-adds the static views and resets
 * IsInitialized until SignalOnInitMapObjectsGenerator fires again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.StrangeIoC;
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using strange.extensions.mediation.api;

namespace AllaVex.Engine.BuildingSystem.MapObjects
{
    public class UnityMapObjectsGenerator : AViewMediator, IMapObjectsGenerator
    {
        public List<MapObjectView> Prefads;
        public List<MapObjectView> StaticPrefabs;

        [Inject(ContextKeys.CONTEXT)]
        public MVCSContext Context { get; set; }

        [Inject]
        public SignalOnInitMapObjectsGenerator SignalOnInitMapObjectsGenerator { get; set; }

        #region IMapObjectsGenerator

        public bool IsInitialized { get; set; }

        /// <summary>
        /// Selects the prototypes matching both MapObjectType and ObjectTypeID and sorts them by
        /// descending level; for levels 1, 2 and 3 it returns 3. First throws if no prototype
        /// matches, so the building must have at least one registered prototype.
        /// </summary>
        public int GetMaxLevel(IMapBuilding building)
        {
             return ObjectModelsPrototypes
                .Select(x=>x.Value)
                .Where(x => x.MapObjectType == building.MapObjectType && x.ObjectTypeID == building.ObjectTypeID)
                .OrderBy(x => -x.Level)
                .First()
                .Level;
        }

        public bool IsCanUpgrade(IMapBuilding building)
        {
            // Example: with a maximum level of 3, a building at level 2 can upgrade, and one at
            // level 3 cannot.
            return GetMaxLevel(building) > building.Level;
        }

        public Price GetUpgradePrice(IMapBuilding building)
        {
            // Reads the price from the prototype exactly one level up, so a level 2 building gets
            // the level 3 price. First needs that exact level to be registered, and the prototype
            // must be an IMapBuilding.
            return IsCanUpgrade(building)
                ? (
                    ObjectModelsPrototypes
                        .Select(x => x.Value)
                        .Where(x => x.MapObjectType == building.MapObjectType && x.ObjectTypeID == building.ObjectTypeID)
                        .Where(x => x.Level == building.Level + 1)
                        .First() as IMapBuilding
                    ).Price
                : null;
        }

        protected override void PreRegister()
        {
        }

        protected override void OnRegister()
        {
            // The lists are created here rather than in field initializers, so they are null until
            // the mediator registers.
            ObjectViewsPulls = new List<KeyValuePair<Id<IMapObjectType>, IObjectPullWithLevel>>();
            ObjectViewsPrototypes = new List<KeyValuePair<Id<IMapObjectType>, MapObjectView>>();
            ObjectModelsPulls = new List<KeyValuePair<Id<IMapObjectType>, IObjectPullWithLevel>>();
            ObjectModelsPrototypes = new List<KeyValuePair<Id<IMapObjectType>, IMapObject>>();
            for (int i = 0; i < StaticPrefabs.Count; i++)
            {
                AddObjectView(StaticPrefabs[i]);
            }
            SignalOnInitMapObjectsGenerator.AddListener(OnInitMapObjectsGenerator);
        }

        protected override void OnRemove()
        {
            // Detaches the listener added in OnRegister so the removed mediator no longer reacts
            // to the signal.
            SignalOnInitMapObjectsGenerator.RemoveListener(OnInitMapObjectsGenerator);
        }

        private void OnInitMapObjectsGenerator()
        {
            IsInitialized = true;
        }

        #region ViewsPrototypes

        public List<KeyValuePair<Id<IMapObjectType>, MapObjectView>> ObjectViewsPrototypes { get; set; }
        public List<KeyValuePair<Id<IMapObjectType>, IObjectPullWithLevel>> ObjectViewsPulls { get; set; }

        #endregion ViewsPrototypes

        #region ModelsPrototypes

        public List<KeyValuePair<Id<IMapObjectType>, IMapObject>> ObjectModelsPrototypes { get; set; }
        public List<KeyValuePair<Id<IMapObjectType>, IObjectPullWithLevel>> ObjectModelsPulls { get; set; }

        public bool IsObjectLevelExists(Id<IMapObjectType> ID, int currentObjectlevel)
        {
            // List.Find returns a default KeyValuePair when nothing matches, and that pair's Value
            // is null, so a null Value means no pool exists for this id and level.
            return ObjectModelsPulls.Find(e => e.Key == ID && e.Value.Level == currentObjectlevel).Value != null;
        }

        public IMapObject GetMapObjectModel(Id<IMapObjectType> ID, int level)
        {
            var prototype = ObjectModelsPulls.Find(e => e.Key == ID && e.Value.Level == level);
            // A missing pool shows up as the default pair with a null Value, which is what this
            // check tests before GetInstance is called.
            Assert.Run(prototype.Value != null,
                                o => { throw new Exception("MapObject with id:" + ID +" and level:"+ level + " was not found! \n20150401113536"); });
            var pull = prototype.Value;
            return pull.GetInstance() as IMapObject;
        }

        public void PushMapObjectModel(IMapObject mapObject)
        {
            // The instance is handed to every pool with the same id and level. Normally that is
            // one pool, but it would be several if the same prototype level had been added twice.
            foreach (var e in ObjectModelsPulls)
            {
                if (e.Key == mapObject.ObjectTypeID && e.Value.Level == mapObject.Level)
                    e.Value.PushInstance(mapObject);
            }
        }

        public void AddObjectModel(IMapObject prototype)
        {
             // Each prototype gets its own pool from the injection binder. Level is set before
             // InstanitePull, and the lookups later filter pools by that Level. Duplicates are not
             // checked, and Find returns the earliest entry.
             IObjectPullWithLevel pull = Context.injectionBinder.GetInstance<IObjectPullWithLevel>();
            pull.Level = prototype.Level;
            pull.InstanitePull(prototype);
            var keyValuePrototype = new KeyValuePair<Id<IMapObjectType>, IMapObject>(prototype.ObjectTypeID, prototype);
            var keyValuePull = new KeyValuePair<Id<IMapObjectType>, IObjectPullWithLevel>(prototype.ObjectTypeID, pull);
            ObjectModelsPrototypes.Add(keyValuePrototype);
            ObjectModelsPulls.Add(keyValuePull);
        }

        public void RemoveObjectModel(IMapObject prototype)
        {
            // Removes every entry for this id and level, including duplicates. The prototype and
            // pool lists are filtered separately and stay in step only because AddObjectModel
            // always adds one entry to each.
            ObjectModelsPrototypes.RemoveAll(e => e.Key == prototype.ObjectTypeID && e.Value.Level == prototype.Level);
            ObjectModelsPulls.RemoveAll(e => e.Key == prototype.ObjectTypeID && e.Value.Level == prototype.Level);
        }
        #endregion ModelsPrototypes

        #region Views

        public MapObjectView GetMapObjectView(Id<IMapObjectType> ID, int level)
        {
            var prototype = ObjectViewsPulls.Find(e => e.Key == ID && e.Value.Level == level);
            // Same default-pair miss check as GetMapObjectModel, but a missing view yields null
            // instead of throwing.
            if (prototype.Value == null)
            {
                Break.Point();
                return null;
            }
            var pull = prototype.Value;
            return pull.GetInstance() as MapObjectView;
        }

        /// <summary>
        /// Despite the callback form, the callback runs synchronously within this call, and it
        /// receives null when no pool matches.
        /// </summary>
        public void GetMapObjectView(Id<IMapObjectType> ID, int level,Action<MapObjectView> callback)
        {
            var prototype = ObjectViewsPulls.Find(e => e.Key == ID && e.Value.Level == level);
            if (prototype.Value == null)
            {
                Break.Point();
                callback.Invoke(null);
                return;
            }
            var pull = prototype.Value;
            callback.Invoke(pull.GetInstance() as MapObjectView);
        }

        public void PushMapObjectView(MapObjectView mapObject)
        {
            foreach (var e in ObjectViewsPulls)
            {
                if (e.Key == mapObject.ObjectTypeId && e.Value.Level == mapObject.Level)
                    e.Value.PushInstance(mapObject);
            }
        }



        public void AddObjectView(MapObjectView prototype)
        {
            IObjectPullWithLevel pull = Context.injectionBinder.GetInstance<IObjectPullWithLevel>();
            pull.Level = prototype.Level;
            pull.InstanitePull(prototype);
            var keyValuePrototype = new KeyValuePair<Id<IMapObjectType>, MapObjectView>(prototype.ObjectTypeId, prototype);
            var keyValuePull = new KeyValuePair<Id<IMapObjectType>, IObjectPullWithLevel>(prototype.ObjectTypeId, pull);
            ObjectViewsPrototypes.Add(keyValuePrototype);
            ObjectViewsPulls.Add(keyValuePull);
            Prefads.Add(prototype);
        }

        /// <summary>
        /// Same as the single-argument overload, except InstanitePull also receives a count and
        /// this mediator.
        /// </summary>
        public void AddObjectView(MapObjectView prototype, int preinstantieated)
        {
            IObjectPullWithLevel pull = Context.injectionBinder.GetInstance<IObjectPullWithLevel>();
            pull.Level = prototype.Level;
            pull.InstanitePull(prototype,preinstantieated,this);
            var keyValuePrototype = new KeyValuePair<Id<IMapObjectType>, MapObjectView>(prototype.ObjectTypeId, prototype);
            var keyValuePull = new KeyValuePair<Id<IMapObjectType>, IObjectPullWithLevel>(prototype.ObjectTypeId, pull);
            ObjectViewsPrototypes.Add(keyValuePrototype);
            ObjectViewsPulls.Add(keyValuePull);
            Prefads.Add(prototype);
        }
        

        public void Clear()
        {
            ObjectModelsPrototypes.Clear();
            // Each pool is cleared before its list is emptied, because the pools are unreachable
            // once the list is cleared.
            foreach (var kvos in ObjectModelsPulls)
            {
                kvos.Value.ClearPull();
            }
            ObjectModelsPulls.Clear();
            ObjectViewsPrototypes.Clear();
            // Prefads is emptied before the static prefabs are re-added below, so they appear only
            // once afterwards.
            Prefads.Clear();
            foreach (var kvos in ObjectViewsPulls)
            {
                kvos.Value.ClearPull();
            }
            ObjectViewsPulls.Clear();

            for (int i = 0; i < StaticPrefabs.Count; i++)
            {
                AddObjectView(StaticPrefabs[i]);
            }
            // Callers that check IsInitialized must wait for the signal to fire again after a
            // Clear.
            IsInitialized = false;
        }

        public void RemoveObjectView(MapObjectView prototype)
        {
           // Unlike AddObjectView, this leaves Prefads unchanged and removes only the prototype
           // and pool entries for this id and level.
           ObjectViewsPrototypes.RemoveAll(e => e.Key == prototype.ObjectTypeId && e.Value.Level == prototype.Level);
            ObjectViewsPulls.RemoveAll(e => e.Key == prototype.ObjectTypeId && e.Value.Level == prototype.Level);
        }

        #endregion Views

        #endregion IMapObjectsGenerator
    }
}
