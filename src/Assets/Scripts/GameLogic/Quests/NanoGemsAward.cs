/*
 * Gives NanoGemsCount nano gems: InitServerData reads the count from "value_1", and Execute adds
 * it to the player's resources. The award count, the product text and the description's {0} all
 * show the same number.
 */
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Utilities;

namespace AllaVex.GameLogic.Quests
{
    /// <summary>
    /// Награда нано-кристаллами (гемами).
    /// </summary>
    public class NanoGemsAward : AwardAction, INanoGemsAward
    {
        #region Api functions

        public override int AwardCount
        {
            get
            {
                return NanoGemsCount;
            }
        }

        public override AwardProduct GetAwardProduct
        {
            get { return new AwardProduct(AwardType, NanoGemsCount.ToString()); }
        }

        public int NanoGemsCount { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        public override void Execute()
        {
            base.Execute();
            // No lower bound is checked; an unparsed count of 0 is still passed to AddNanoGems.
            jPlayerProfile.PlayerResources.AddNanoGems(NanoGemsCount);
        }

        public override void InitServerData()
        {
            base.InitServerData();
            int value;
            // A missing or non-numeric value_1 leaves the count at 0 on a new award.
            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out value))
            {
                NanoGemsCount = value;
            }
        }

        public override string GetAwardDescriptionText(IAwardActionDescription baseDescription)
        {
            return string.Format(baseDescription.Description, NanoGemsCount);
        }

        #endregion
    }
}
