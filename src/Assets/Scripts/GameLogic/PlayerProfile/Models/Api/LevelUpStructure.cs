/*
 * Plain struct carrying level and experience values from before and after a level-up.
 */
namespace AllaVex.GameLogic.PlayerProfile.Models.Api
{
    public struct LevelUpStructure
    {
        public int lvlBeforeLvlUp;
        public int lvlAfterLvlUp;
        public int expBeforeLvlUp;
        public int expAfterLvlUp;
    }
}
