/*
 * Tracks one player achievement against its balance definition. InitWithProgress looks the
 * definition up by BalanceID, rejects any with more than one condition, and either starts
 * evaluating each condition with a listener attached or, when already earned, just flags the
 * conditions achieved. When a condition signals, OnUnlockConditionStateChange checks that all
 * conditions are achieved, then notifies the server, detaches its listeners, sets IsEarned and
 * dispatches the unlocked signal. TakeAward refuses unless the achievement is earned and its award
 * not yet taken, and otherwise asks the server for the awards and applies each one when the reply
 * arrives.
 */
#region Dependencies

using System;
using System.Collections.Generic;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Extensions.CurrencyInfo;
using Newtonsoft.Json;
using AllaVex.GameLogic.Achievements.api;
using AllaVex.GameLogic.Achievements.impl;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.ServerCommunication.Models.Api;

#endregion

namespace AllaVex.GameLogic.Achievements
{
  public class UserAchievement : IUserAchievement
  {
    [Inject]
    public IAchievementsData jAchievementsData { get; set; }

    [Inject]
    public IServerCommunicator jServerCommunicator { get; set; }

    [Inject]
    public IPlayerProfile jPlayerProfile { get; set; }

    [Inject]
    public SignalOnActionWithCurrency jSignalOnActionWithCurrency { get; set; }

    [Inject]
    public SignalOnUserAchievementUnlocked jSignalOnUserAchievementUnlocked { get; set; }

    [Inject]
    public SignalOnAwardTaken jSignalOnAwardTaken { get; set; }

    [JsonProperty("achieve_id")]
    public Id<Achievement> BalanceID { get; set; }

    [JsonProperty("status")]
    public int AwardTaken { get; set; }

    public bool IsEarned { get; set; }

    /// <summary>
    /// Null until InitWithProgress assigns it, so CurrentConditions and GetBalanceAchievementObject
    /// need InitWithProgress to run first.
    /// </summary>
    private Achievement _currentBalanceAchivement;

    public UserAchievement()
    {
    }

    public List<ICondition> CurrentConditions
    {
      get { return GetBalanceAchievementObject().AchiveConditions; }
    }

    public Achievement GetBalanceAchievementObject()
    {
      return _currentBalanceAchivement;
    }

    public void InitWithProgress()
    {
      _currentBalanceAchivement = jAchievementsData.GetAchievementByID(BalanceID);

      if (CurrentConditions.Count > 1)
      {
        throw new Exception("Achievemnt must contain only one condition");
      }

      foreach (var condition in _currentBalanceAchivement.AchiveConditions)
      {
        condition.InitServerBalanceData();
        condition.InitLocalStateData();

        // Earned achievements get no listener, so no unlock is raised for them again.
        if (!IsEarned)
        {
          condition.SignalOnAchived.AddListener(OnUnlockConditionStateChange);
          condition.StartEvaluateCondition();
        }
        else
        {
          condition.IsAchived = true;
        }
      }
    }

    public void OnUnlockConditionStateChange(ICondition condition)
    {
      // Starts true and is ANDed with every condition's flag, so one unachieved condition blocks
      // the unlock.
      var isAchived = true;
      foreach (var currentCondition in GetBalanceAchievementObject().AchiveConditions)
      {
        isAchived &= currentCondition.IsAchived;
      }

      if (isAchived)
      {
        // The empty callback means the unlock goes ahead locally without waiting for the server
        // reply.
        jServerCommunicator.VerifyAchievementUnlocked(BalanceID, () => { });

        foreach (var currentCondition in GetBalanceAchievementObject().AchiveConditions)
        {
          // Removing the listeners stops later condition updates from verifying and dispatching
          // the unlock again.
          currentCondition.SignalOnAchived.RemoveListener(OnUnlockConditionStateChange);
        }

        IsEarned = true;
        jSignalOnUserAchievementUnlocked.Dispatch(this);
      }
    }

    public void TakeAward(Action succesCallback, Action failCallback)
    {
      if (AwardTaken == 1 || !IsEarned)
      {
        if (failCallback != null)
        {
          failCallback();
        }

        return;
      }

      jServerCommunicator.TakeAchievementAward(BalanceID, awards =>
      {
        foreach (var award in awards)
        {
          award.InitServerData();
          award.Execute();
          // Each award is also reported as a currency action tagged with the achievement title.
          jSignalOnActionWithCurrency.Dispatch(CurrencyInfo.GetInfoFromAwardType(award, CurrencyIncomesActions.Achievements, jAchievementsData.GetAchievementByID(BalanceID).Title));
        }
        if (succesCallback != null)
        {
          succesCallback();
        }
      });

      // Marked taken and signalled right after the request is sent, without waiting for the server
      // callback.
      AwardTaken = 1;
      var awardActions = GetBalanceAchievementObject().AwardActions;
      jSignalOnAwardTaken.Dispatch(this, awardActions);
    }
  }
}
