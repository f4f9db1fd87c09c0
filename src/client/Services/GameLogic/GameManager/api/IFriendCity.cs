/*
 * Declares settable friend data: a profile id, a level, experience, a Unity texture avatar, the
 * friend's cities, help entries and an external id string.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using UnityEngine;

namespace AllaVex.GameLogic.GameManager.Models.api
{
    public interface IFriendCity
    {
        Id<IPlayerProfile> friend_id { get; set; }

        int friend_level { get; set; }

        int experience { get; set; }

        Texture friend_avatar { get; set; }

        List<PlayerCity> playerCity { get; set; }
        List<AskFriendData> helps { get; set; }

        string friend_facebook_id { get; set; }
    }
}
