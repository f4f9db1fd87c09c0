/*
 * Holds the daily bonus table and collects a day's rewards through the server. LoadData must run
 * first: it stores the server communicator that CollectDailyBonus later uses, replaces the day
 * list with the loaded one, prepares each award action with InitServerData, and then passes itself
 * to the callback. Collecting asks the server for the day's rewards, executes and reports each one
 * as a currency action, and then resets the player's daily bonus timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Extensions.CurrencyInfo;
using Assets.Scripts.GameLogic.DailyBonus.Api;
using Newtonsoft.Json;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;

namespace Assets.Scripts.GameLogic.DailyBonus.Impl
{
    public class DailyBonusBalanceData: IDailyBonusBalanceData
    {
        [Inject] 
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public SignalOnActionWithCurrency jSignalOnActionWithCurrency { get; set; }
        
        [JsonProperty("days")] 
        public List<DailyBonusData> DailyBonusDatas { get; set; } = new List<DailyBonusData>(); // empty until loaded (the panel awakes with the scene)

        public string DataHash { get; set; }

        
        /// <summary>
        /// Set only by LoadData; CollectDailyBonus relies on it.
        /// </summary>
        private IServerCommunicator _serverCommunicator;
        public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, Action<IGameBalanceData> callback)
        {
            _serverCommunicator = serverCommunicator;
            serverCommunicator.LoadDailyBonusBalanceData(this, delegate(IDailyBonusBalanceData data) 
            { 
                DailyBonusDatas = data.DailyBonusDatas;

                //после полной загрузки мы подгружаем данные сервера для наград (только деньги и спины)
                foreach (var bonusData in DailyBonusDatas)
                {
                    foreach (var awardActionData in bonusData.AwardActionDatas)
                    {
                        awardActionData.InitServerData();
                    }
                }
                
                callback(this);
            });
        }

        public void CollectDailyBonus(DailyBonusData dailyBonusData, Action onSuccess)
        {
            // The rewards come from the server's response, not from the day's stored award
            // actions. Each one is prepared, executed and reported in turn.
            _serverCommunicator.CollectDailyBonus(dailyBonusData.Day, delegate(List<IAwardAction> rewards)
            {
                foreach (var awardActionData in rewards)
                {
                    awardActionData.InitServerData();
                    awardActionData.Execute();
                    // The report is labelled with the day, for example "Day: 3" for day 3.
                    jSignalOnActionWithCurrency.Dispatch(CurrencyInfo
                        .GetInfoFromAwardType(awardActionData,
                        CurrencyIncomesActions.DailyBonus, string.Concat("Day: ", dailyBonusData.Day)));
                }
                
                // The timer is reset and onSuccess is invoked only after every reward has been
                // handled.
                jPlayerProfile.ResetDailyBonusTimer();
                onSuccess?.Invoke();
            });
        }

        public void CollectDailyBonus(int day, Action onSuccess)
        {
            // Day 0 is treated as day 1; any other value is looked up as given.
            CollectDailyBonus(GetDailyBonusDataByDay(day != 0 ? day : 1), onSuccess);
        }

        public DailyBonusData GetDailyBonusDataByDay(int day)
        {
            // Returns the first entry whose Day matches, or null when there is none, which
            // includes any lookup before the data is loaded.
            return DailyBonusDatas.FirstOrDefault(data => data.Day == day);
        }
    }
}
