/*
 * Pairs an award action type with a display name string, as PremiumCurrencyAward builds from its
 * currency amount.
 */
namespace AllaVex.GameLogic.Quests
{
    public class AwardProduct
    {
        public AwardActionTypes AwardType;
        public string AwardName;

        public AwardProduct(AwardActionTypes _type, string _name)
        {
            this.AwardType = _type;
            this.AwardName = _name;
        }
    }
}
