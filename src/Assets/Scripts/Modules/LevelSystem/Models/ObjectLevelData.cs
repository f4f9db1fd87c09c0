/*
 * Keeps an object's level and experience, where CurrentLevel indexes the Levels table and each
 * entry's Experience is the amount needed to leave that level. Init must run first, because
 * AddExperience and LevelUp both read that table and dispatch through the level-up signal Init
 * supplies. Each level step dispatches a LevelUpStructure with the level and experience before and
 * after it.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using Newtonsoft.Json;
using UnityEngine;

public class MObjectLevelData : IObjectLevelData
{
    /// <summary>
    /// Not read from or written to JSON, so the table has to be supplied through Init.
    /// </summary>
    [JsonIgnore]
    public IUserLevelsData ObjectUserLevelsesBalanceData { get; set; }
    public int CurrentLevel { get; set; }

    public int CurrentExp { get; set; }

    [Inject]
    public IDebug jDebug { get; set; }

    public BaseLevelUpSignal OnLevelUpSignal { get; set; }

    /// <summary>
    /// With autoLevelUp the method calls itself once per level gained. For example, at level 1 with
    /// a limit of 100, CurrentExp 80 and 50 added, 30 is left over: the level becomes 2, CurrentExp
    /// becomes 0, and the method runs again with 30.
    /// </summary>
    public void AddExperience(int experienceToAdd, bool autoLevelUp)
    {
        if (autoLevelUp)
        {
            var levelLimit = ObjectUserLevelsesBalanceData.Levels[CurrentLevel].Experience;
            if (CurrentExp + experienceToAdd >= levelLimit)
            {
                if (CurrentLevel < ObjectUserLevelsesBalanceData.Levels.Count - 1)
                {
                    var levelUpStructure = new LevelUpStructure
                    {
                        expBeforeLvlUp = CurrentExp,
                        lvlBeforeLvlUp = CurrentLevel,
                    };


                    experienceToAdd -= levelLimit - CurrentExp;
                    CurrentLevel += 1;


                    levelUpStructure.expAfterLvlUp = experienceToAdd;
                    levelUpStructure.lvlAfterLvlUp = CurrentLevel;

                    // Listeners run before CurrentExp is reset, so while they run CurrentLevel is
                    // already raised and CurrentExp still holds the old value.
                    OnLevelUpSignal.Dispatch(levelUpStructure);
                    CurrentExp = 0;
                    AddExperience(experienceToAdd, true);
                }
                else
                {
                    // At the last index the level cannot rise, so experience is capped at that
                    // level's limit.
                    jDebug.Log("Текущий уровень на данный момент максимальный, нельзя увеличить уровень", false);
                    if (CurrentExp + experienceToAdd > levelLimit) CurrentExp = levelLimit; //extra exp can't increase level
                    else CurrentExp += experienceToAdd;
                }
            }
            else CurrentExp += experienceToAdd;
        }
        else CurrentExp += experienceToAdd;
    }


    /// <summary>
    /// Shifts the level by levelCount, clamped to 1 through the last index, so a negative count
    /// lowers it. Experience is kept, and the signal fires even when the clamp leaves the level
    /// unchanged.
    /// </summary>
    public void LevelUp(int levelCount)
    {
        var levelUpStructure = new LevelUpStructure
        {
            expBeforeLvlUp = CurrentExp,

            lvlBeforeLvlUp = CurrentLevel,
        };

        {
            var levelCountLit = Mathf.Clamp(CurrentLevel + levelCount, 1, ObjectUserLevelsesBalanceData.Levels.Count - 1);
            CurrentLevel = levelCountLit;
        }

        levelUpStructure.lvlAfterLvlUp = CurrentLevel;
        levelUpStructure.expAfterLvlUp = CurrentExp;
        OnLevelUpSignal.Dispatch(levelUpStructure);
    }

    public void Init(IUserLevelsData userLevelsData, BaseLevelUpSignal levelUpSignal)
    {
        ObjectUserLevelsesBalanceData = userLevelsData;
        OnLevelUpSignal = levelUpSignal;
    }
}
