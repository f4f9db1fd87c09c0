/*
 * Quest award that grants premium (hard) currency. The amount is parsed from value_1 of the server
 * params and reported both as AwardCount and as an AwardProduct. Execute adds it to the player's
 * resources after the base award logic runs.
 */
using Newtonsoft.Json;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using strange.extensions.injector.api;
using AllaVex.GameLogic.Utilities;
using UnityEngine;

namespace AllaVex.GameLogic.Quests
{
    public class PremiumCurrencyAward : AwardAction, IPremiumCurrencyAward
    {
        public PremiumCurrencyAward()
        {

        }

        #region Api functions

        public override int AwardCount
        {
            get
            {
                return PremiumCurrencyCount;
            }
        }

        public override AwardProduct GetAwardProduct
        {
            // Builds a new product on each access, with the amount as its name text.
            get { return new AwardProduct(AwardType, PremiumCurrencyCount.ToString()); }
        }

        public int PremiumCurrencyCount { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        public override void Execute()
        {
            base.Execute();
            jPlayerProfile.PlayerResources.AddHardCurrency(PremiumCurrencyCount);
        }

        public override void InitServerData()
        {
            base.InitServerData();
            // int.Parse throws if value_1 is missing or non-numeric.
            PremiumCurrencyCount = int.Parse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"));
        }

        public override string GetAwardDescriptionText(IAwardActionDescription baseDescription)
        {            
            // The amount fills {0} in the localized template.
            return string.Format(baseDescription.Description, PremiumCurrencyCount);
        }

        #endregion
    }
}
