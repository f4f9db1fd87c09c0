/*
 * Gives the player experience: InitServerData reads the amount from "value_1" and Execute adds it
 * to the current level data. The count, the product text and the description all show that amount.
 */
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Utilities;

namespace AllaVex.GameLogic.Quests
{
    /// <summary>
    /// Награда опытом игрока (с повышением уровня, если опыта хватает).
    /// </summary>
    public class ExperienceAward : AwardAction, IExperienceAward
    {
        #region Api functions

        public override int AwardCount
        {
            get
            {
                return Experience;
            }
        }

        public override AwardProduct GetAwardProduct
        {
            get { return new AwardProduct(AwardType, Experience.ToString()); }
        }

        public int Experience { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        public override void Execute()
        {
            base.Execute();
            // base.Execute only logs for a plain AwardAction, so here it does nothing.
            jPlayerProfile.CurrentLevelData.AddExperience(Experience, true);
        }

        public override void InitServerData()
        {
            // The base call replaces a null ServerParams with an empty list before it is read; an
            // unparsable value keeps Experience at its previous value.
            base.InitServerData();
            int value;
            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out value))
            {
                Experience = value;
            }
        }

        public override string GetAwardDescriptionText(IAwardActionDescription baseDescription)
        {
            return string.Format(baseDescription.Description, Experience);
        }

        #endregion
    }
}
