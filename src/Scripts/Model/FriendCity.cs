/*
 * Data object implementing IFriendCity. Every member is a settable auto-property with no logic, so
 * it holds whatever values the code that fills it assigns.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using UnityEngine;

namespace AllaVex.GameLogic.GameManager.Models.api
{
    public class FriendCity : IFriendCity
    {
        #region Implementation of IFriendCity

        public Id<IPlayerProfile> friend_id { get; set; }

        public int friend_level { get; set; }
        public int experience { get; set; }
        public Texture friend_avatar { get; set; }

        /// <summary>
        /// Neither list is initialized here; both stay null until assigned.
        /// </summary>
        public List<PlayerCity> playerCity { get; set; }
        public List<AskFriendData> helps { get; set; }
        public string friend_facebook_id { get; set; }

        #endregion
    }
}
