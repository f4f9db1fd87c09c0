/*
 * Models the quests building of a business sector. Its counters query the injected quest data for
 * this sector on every read, using the sector id's value as a BusinessSectorsTypes. On top of the
 * base building's attention flags it adds at most one quest flag, so the building's marker
 * reflects achieved or available quests.
 */
using Assets.Scripts.Engine.UI.Views.AttentionData;
using AllaVex.GameLogic.BuildingSystem.Happiness;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api; 
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.Utilities;
using strange.extensions.injector.api;


namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl
{
    public class MQuestsBuilding : MapBuilding, IQuestsBuilding
    {
        [Inject] public IUserQuestData jUserQuestData { get; set; }
        public override MapObjectintTypes MapObjectType
        {
            get { return MapObjectintTypes.Quests; }
            // The type is fixed, so assignments are ignored.
            set { }
        }

        public int AchievedQuestsCount
        {
            get
            {
                // Not cached: every read queries jUserQuestData.
                return jUserQuestData.GetAchievedQuestsCount((BusinessSectorsTypes)SectorId.Value);
            }
        }

        public int ActiveQuestsCount
        {
            get
            {
                return jUserQuestData.GetActiveQuestsCount((BusinessSectorsTypes)SectorId.Value);
            }
        }

        public override object Clone()
        {
            IQuestsBuilding clone = Binder.GetInstance<IQuestsBuilding>();
            CopyMembersTo(clone);
            return clone;
        }

        /// <summary>
        /// Achieved quests take priority: with 1 achieved and 3 active, only QuestsAchieved is set.
        /// QuestsAvailable is set only when none is achieved and at least one is active. With both
        /// counts at zero, no quest flag is added.
        /// </summary>
        protected override void AddTroubles(AttentionData data)
        {
            base.AddTroubles(data);
            if (AchievedQuestsCount > 0)
            {
                FlagsHelper.Set(ref data.AttentionType, AttentionsTypes.QuestsAchieved);
            }
            else
            {
                if (ActiveQuestsCount > 0)
                {
                    FlagsHelper.Set(ref data.AttentionType, AttentionsTypes.QuestsAvailable);
                }                
            }            
        }
    }
}
