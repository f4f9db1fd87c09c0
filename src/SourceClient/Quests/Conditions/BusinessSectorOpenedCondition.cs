/*
 * Marks a quest goal achieved when the list of user business sectors, delivered by the sectors
 * update signal, contains BusinessSectorId. The listener is attached in StartEvaluateCondition and
 * removed on the first update that includes the sector. No local state is computed at load.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.Game.Data;
using AllaVex.Game.Services;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.Data;
using AllaVex.GameLogic.UI.ModalPopups.Signals;
using AllaVex.GameLogic.UI.UIInventory.Data;
using AllaVex.GameLogic.Utilites;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.Quests
{
    public class BusinessSectorOpenedCondition : Condition, IBusinessSectorOpendCondition
    {
        public BusinessSectorOpenedCondition()
        {
            
        }

        public Id <IBusinessSector> BusinessSectorId { get; set; }

        [Inject]
        public SignalOnUserBusinessSectorsUpdate SignalOnUserBusinessSectorsUpdate { get; set; }

        void OnSectorsUpdate(List<Id<IBusinessSector>> sectorsList)
        {
            // Updates without the sector leave the condition unchanged rather than resetting it.
            if (sectorsList.Contains(BusinessSectorId))
            {
                IsAchived = true;
                SignalOnUserBusinessSectorsUpdate.RemoveListener(OnSectorsUpdate);
            }
        }

        public override void InitFromPrototype(ICondition condition)
        {
            base.InitFromPrototype(condition);

            // The cast is to the concrete class, so a prototype that only implements
            // IBusinessSectorOpendCondition contributes no sector id.
            var cond = condition as BusinessSectorOpenedCondition;

            if (cond == null)
                return;

            BusinessSectorId = cond.BusinessSectorId;
        }

        public override void StartEvaluateCondition()
        {
            SignalOnUserBusinessSectorsUpdate.AddListener(OnSectorsUpdate);
        }

        protected override ICondition GetNewConditionInstance
        {
            get { return jInjectionBinder.GetInstance<IBusinessSectorOpendCondition>(); }
        }

        protected override void CopyMembers(ICondition target)
        {
            base.CopyMembers(target);

            var cond = target as IBusinessSectorOpendCondition;
            
            if (cond == null) 
                return;

            // The copy receives the sector id through the interface, so any implementation of it
            // can be the target.
            cond.BusinessSectorId = BusinessSectorId;
            
        }
        
        public override Requirement GetConditionRequirement()
        {
            // Current progress is reported as 0 whether or not IsAchived is set.
            return new Requirement(BusinessSectorId.Value, 1, 0);
        }

        public override void InitLocalStateData()
        {
        }
    }
}
