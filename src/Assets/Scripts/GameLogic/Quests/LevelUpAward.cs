/*
 * Raises the player's level by LevelUpCount: InitServerData reads that count from "value_1", and
 * Execute passes it to the current level data's LevelUp. The award count, the product text and the
 * description's {0} all show it.
 */
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Utilities;

namespace AllaVex.GameLogic.Quests
{
    /// <summary>
    /// Награда повышением уровня игрока на LevelUpCount уровней.
    /// </summary>
    public class LevelUpAward : AwardAction, ILevelUpAward
    {
        #region Api functions

        public override int AwardCount
        {
            get
            {
                return LevelUpCount;
            }
        }

        public override AwardProduct GetAwardProduct
        {
            get { return new AwardProduct(AwardType, LevelUpCount.ToString()); }
        }

        public int LevelUpCount { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        public override void Execute()
        {
            base.Execute();
            // Unlike the product and crystal awards, there is no check here: a count of 0 or less
            // is passed on as it is.
            jPlayerProfile.CurrentLevelData.LevelUp(LevelUpCount);
        }

        public override void InitServerData()
        {
            // The base call makes ServerParams non-null before it is read.
            base.InitServerData();
            int value;
            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out value))
            {
                LevelUpCount = value;
            }
        }

        public override string GetAwardDescriptionText(IAwardActionDescription baseDescription)
        {
            return string.Format(baseDescription.Description, LevelUpCount);
        }

        #endregion
    }
}
