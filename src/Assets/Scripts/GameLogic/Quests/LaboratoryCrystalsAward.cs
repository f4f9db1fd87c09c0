/*
 * Gives CrystallsCount crystals of color CrystallColor as one CrystallPackData. InitServerData
 * reads the color number from "value_1" and the count from "value_2". The count is also the award
 * count and the award product's text.
 */
using AllaVex.GameLogic.Crystals.Impl;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Utilities;

namespace AllaVex.GameLogic.Quests
{
    /// <summary>
    /// Награда кристаллами лаборатории: CrystallsCount кристаллов цвета CrystallColor.
    /// </summary>
    public class LaboratoryCrystalsAward : AwardAction, ILaboratoryCrystalsAward
    {
        #region Api functions

        public override int AwardCount
        {
            get
            {
                return CrystallsCount;
            }
        }

        public override AwardProduct GetAwardProduct
        {
            get { return new AwardProduct(AwardType, CrystallsCount.ToString()); }
        }

        public ECrystallColor CrystallColor { get; set; }

        public int CrystallsCount { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        public override void Execute()
        {
            base.Execute();
            // A zero or negative count skips the grant, so no empty pack is added.
            if (CrystallsCount <= 0)
            {
                return;
            }

            jPlayerProfile.PlayerResources.AddCrystals(new CrystallPackData
            {
                type = CrystallColor,
                count = CrystallsCount
            });
        }

        public override void InitServerData()
        {
            base.InitServerData();
            int value;
            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out value))
            {
                // An unparsable value_1 leaves the color at the enum's default value 0.
                CrystallColor = (ECrystallColor)value;
            }

            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_2"), out value))
            {
                CrystallsCount = value;
            }
        }

        public override string GetAwardDescriptionText(IAwardActionDescription baseDescription)
        {
            // Only {0}, the count, is filled, so the color does not reach the text; a {1} in the
            // description makes string.Format throw FormatException.
            return string.Format(baseDescription.Description, CrystallsCount);
        }

        #endregion
    }
}
