/*
 * Holds the balance list of achievements. LoadData asks the server communicator to fill it, takes
 * the Achievements list from the returned data, and runs InitServerData on each achievement. It
 * then calls the callback with this instance, so callers receive initialised conditions and
 * awards. GetAchievementByID searches the list linearly and returns the first match or null.
 */
using AllaVex.GameLogic.Achievements.api;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using strange.extensions.command.impl;

namespace AllaVex.GameLogic.Achievements.impl
{
    public class MAchievementsData : IAchievementsData, IGameBalanceData
    {
        [JsonProperty("achievements")]
        public List<Achievement> Achievements { get; set; }

        #region Public methods

        public Achievement GetAchievementByID(Id<Achievement> ID)
        {
            // Achievements is null until LoadData completes, and enumerating a null list throws.
            foreach (var achievement in this.Achievements)
            {
                if (achievement.AchievementID == ID)
                {
                    return achievement;
                }
            }
            return null;
        }
        #endregion

        #region IGameBalanceData implementation

        public string DataHash
        {
            get;
            set;
        }

        public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, Action<IGameBalanceData> callback)
        {            
            serverCommunicator.LoadAchievementsData(this,(data) =>
            {
                this.Achievements = data.Achievements;

                // Each achievement is initialised before the callback, so the caller never sees
                // uninitialised conditions or award actions.
                foreach (var achievement in Achievements)
                {
                    achievement.InitServerData();
                }

                callback(this);
            });
        }
        #endregion
    }
}
