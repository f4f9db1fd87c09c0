/*
 * Holds one hint's runtime data: its HintType plus optional IDs of the building, sector,
 * achievement, quest or order it concerns. It also lazily resolves the balance entry for its type
 * from the injected hints balance data.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.Achievements.impl;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.OrderDesk;
using AllaVex.GameLogic.Quests;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public class Hint : IHint
    {
        [Inject]
        public IHintsBalanceData jHintsBalanceData { get; set; }
        [Inject]
        public IDebug jDebug { get; set; }

        /// <summary>
        /// On first read, scans HintsBalaceItems for the first entry whose HintType matches and
        /// caches it. If nothing matches, it logs an error and returns null; the cache stays empty,
        /// so every later read scans and logs again. A cached entry is kept even if HintType is set
        /// afterwards.
        /// </summary>
        public IHintBalanceItem BalanceData
        {
            get
            {
                if (_cachedBalaceData == null)
                {
                    foreach (var hintDataItem in jHintsBalanceData.HintsBalaceItems)
                    {
                        if (hintDataItem.HintType == HintType)
                        {
                            _cachedBalaceData = hintDataItem;

                            return _cachedBalaceData;
                        }
                    }

                    jDebug.LogError($"Can't find hint {HintType} in balance");
                }

                return _cachedBalaceData;
            }
        }

        /// <summary>
        /// Each ID is optional; HintPanelView treats a null TargetSector or TroubleBuildingID as a
        /// hint with no go-to target.
        /// </summary>
        public Id<IMapObjectType> TroubleBuildingTypeID { get; set; }
        public Id<IBusinessSector> TargetSector { get; set; }
        public Id<IMapObject>        TroubleBuildingID       { get; set; }
        public Id<Achievement>     TargetAchievementID     { get; set; }
        public Id<IQuest>          TargetQuestID           { get; set; }
        public Id<IOrderSlot>      OrderID                 { get; set; }
        public HintType            HintType                { get; set; }
        private IHintBalanceItem _cachedBalaceData;
    }
}
