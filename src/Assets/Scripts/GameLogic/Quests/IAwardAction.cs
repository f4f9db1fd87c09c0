/*
 * Quest award contract. Each award has a type, a count and an award product; it loads its server
 * data, executes, and builds its description text from a base description.
 */
namespace AllaVex.GameLogic.Quests
{
    public enum AwardActionTypes
    {
        /// <summary>
        /// Values run from 1 to 8, so default(AwardActionTypes), which is 0, has no name.
        /// </summary>
        LevelUp                         = 1,
        SoftCurrency                    = 2,
        PremiumCurrency                 = 3,
        Experience                      = 4,
        Resources                       = 5,
        GiveRandomProduct               = 6,
        NanoGems                        = 7,
        Crystal                         = 8
    }

    public interface IAwardAction
    {
        AwardActionTypes AwardType { get; set; }
        int AwardCount { get; }
        AwardProduct GetAwardProduct { get; }

        void InitServerData();
        void Execute();
        string GetAwardDescriptionText(IAwardActionDescription baseDescription);
    }
}
