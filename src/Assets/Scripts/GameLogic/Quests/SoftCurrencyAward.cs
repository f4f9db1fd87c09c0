/*
 * Gives SoftCurrencyCount coins: InitServerData reads the count from "value_1", and Execute adds
 * it through AddSoftCurrency. The award count, the product text and the description's {0} all show
 * it; for example, value_1 "250" makes all three 250.
 */
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Utilities;

namespace AllaVex.GameLogic.Quests
{
    /// <summary>
    /// Награда монетами (софт валюта).
    /// </summary>
    public class SoftCurrencyAward : AwardAction, ISoftCurrencyAward
    {
        #region Api functions

        public override int AwardCount
        {
            get
            {
                return SoftCurrencyCount;
            }
        }

        public override AwardProduct GetAwardProduct
        {
            get { return new AwardProduct(AwardType, SoftCurrencyCount.ToString()); }
        }

        public int SoftCurrencyCount { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        public override void Execute()
        {
            base.Execute();
            // The count goes to AddSoftCurrency unchecked, zero or negative included.
            jPlayerProfile.PlayerResources.AddSoftCurrency(SoftCurrencyCount);
        }

        public override void InitServerData()
        {
            // The base call first makes sure ServerParams is a list before GetValue reads it.
            base.InitServerData();
            int value;
            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out value))
            {
                SoftCurrencyCount = value;
            }
        }

        public override string GetAwardDescriptionText(IAwardActionDescription baseDescription)
        {
            return string.Format(baseDescription.Description, SoftCurrencyCount);
        }

        #endregion
    }
}
