/*
 * Declares level and experience state for an object: its current level and experience, adding
 * experience with an autoLevelUp flag, leveling up by a count, and Init with balance data and a
 * signal.
 */
using AllaVex.GameLogic.PlayerProfile.Models.Api;

public interface IObjectLevelData
{
    IUserLevelsData ObjectUserLevelsesBalanceData
    {
        get;
    }

    int CurrentLevel
    {
        get;
        set;
    }

    int CurrentExp
    {
        get;
        set;
    }

    void AddExperience(int experienceToAdd, bool autoLevelUp);

    void LevelUp(int levelCount);

    void Init(IUserLevelsData userLevelsData, BaseLevelUpSignal levelUpSignal);
}
