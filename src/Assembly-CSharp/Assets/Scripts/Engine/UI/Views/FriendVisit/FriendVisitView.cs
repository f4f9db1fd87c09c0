/*
 * Lists the player's social-network friends who have a city on the server, and lets the player
 * visit a friend's city, send a gift or invite more friends. Each Show clears the list and loads
 * friends through the secondary social communicator. It then asks the server which of those
 * friends have cities, and only they get a FriendVisitItem wired back to VisitFriendCity and
 * SendGift. After the list is built, the scroll and arrow state follow the item count, and the
 * friend currently being visited is marked and moved to the front. The arrow buttons scroll by
 * setting the ScrollRect velocity directly.
 */
namespace Assets.Scripts.Engine.UI.Views.FriendVisit
{
    using System.Collections.Generic;
    using System.Linq;

    using global::AllaVex.GameLogic.GameManager.Models.api;
    using global::AllaVex.GameLogic.InGameNotifications;
    using global::AllaVex.GameLogic.InGameNotifications.Extensions;
    using global::AllaVex.GameLogic.ServerCommunication.Models.Api;
    using global::AllaVex.GameLogic.SocialCommunicator.api;
    using global::AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands;
    using global::AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;

    using LanraRa.UI.Core.Components;
    using LanraRa.UI.Core.Views;
    using LanraRa.UtilitesEngine.CustomDebugging.Models.api;

    using strange.extensions.injector.api;

    using UnityEngine;
    using UnityEngine.SocialPlatforms;
    using UnityEngine.UI;

    using Button = UnityEngine.UI.Button;

    public class FriendVisitView : UIPanelView
    {
        #region InjectFields

        /// <summary>
        /// Bound under the Secondary key; every social call here comes from this one communicator,
        /// including the token sent to the server and the network name passed with friend ids.
        /// </summary>
        [Inject(SocialNetworkCommunicatorTypes.Secondary)]
        public ISocialNetworkCommunicator SocialNetworkCommunicator { get; set; }

        [Inject]
        public IGameManager jGameManager { get; set; }

        [Inject]
        public IServerCommunicator jServerCommunicator { get; set; }

        [Inject]
        public OnFriendInvitedSignal jOnFriendInvitedSignal { get; set; }

        [Inject]
        public IDebug jDebug { get; set; }

        [Inject]
        public IInGameNotificationsManager jInGameNotificationsManager { get; set; }

        [Inject]
        public IInjectionBinder jBinder { get; set; }

        #endregion

        [SerializeField]
        private ItemContainer _friendsContainer;

        [SerializeField]
        private FriendVisitItem _friendItemPrefab;

        [SerializeField]
        private Button _leftArrow;

        [SerializeField]
        private Button _rightArrow;

        [SerializeField]
        private ScrollRect _friendsScroll;

        /// <summary>
        /// Speed given to the ScrollRect on an arrow click; a value set in the inspector replaces
        /// this default.
        /// </summary>
        [SerializeField]
        private float _scrollVelocityByButton = 1500;

        /// <summary>
        /// Threshold for scrolling: with 4 or fewer friends, horizontal scrolling and both arrows
        /// are turned off, and with 5 or more they are turned on.
        /// </summary>
        private int _itemsPerPage = 4;

        #region Methods

        /// <summary>
        /// Rebuilds the friend list on every show, and the list stays empty until the asynchronous
        /// callbacks arrive.
        /// </summary>
        public override void Show()
        {
            base.Show();
            UpdateFriendsList();
        }

        public void OnBackToHomeClick()
        {
            jGameManager.BackToTheHome();
            Hide();
        }

        /// <summary>
        /// Runs after each rebuild and gives both arrows the same state, since the scroll position
        /// is not checked here.
        /// </summary>
        private void CheckScrollState()
        {
            this._friendsScroll.horizontal = this._friendsContainer.CurrentItems.Count > this._itemsPerPage;
            this._leftArrow.interactable = this._friendsContainer.CurrentItems.Count > this._itemsPerPage;
            this._rightArrow.interactable = this._friendsContainer.CurrentItems.Count > this._itemsPerPage;
        }

        /// <summary>
        /// Treats position.x as a 0 to 1 horizontal fraction: at 0.005 the left arrow is off, and
        /// at 1 the right arrow is off. With 4 or fewer items both stay off whatever the position.
        /// </summary>
        public void OnScrollItemChanged(Vector2 position)
        {
            this._leftArrow.interactable = position.x > 0.01f && this._friendsContainer.CurrentItems.Count > this._itemsPerPage;
            this._rightArrow.interactable = position.x < 1f && this._friendsContainer.CurrentItems.Count > this._itemsPerPage;
        }

        protected override void Awake()
        {
            base.Awake();

            // Sets up the container with the item prefab once, before any Show fills it through
            // AddItem.
            _friendsContainer.InstaniteContainer(_friendItemPrefab, 0);


        }

        /// <summary>
        /// Positive x velocity moves the normalized position down toward 0; a position at or past 1
        /// is first set to 0.99, so the motion starts inside the 0 to 1 range.
        /// </summary>
        public void LeftArrowClick()
        {
            if (_friendsScroll.normalizedPosition.x >= 1f)
            {
                _friendsScroll.normalizedPosition = new Vector2(0.99f, 0f);
            }

            _friendsScroll.velocity = new Vector2(_scrollVelocityByButton, 0);
        }

        /// <summary>
        /// Mirror of LeftArrowClick: negative velocity moves the position up toward 1, and a
        /// position at or below 0 is first set to 0.01.
        /// </summary>
        public void RightArrowClick()
        {
            if (_friendsScroll.normalizedPosition.x <= 0f)
            {
                _friendsScroll.normalizedPosition = new Vector2(0.01f, 0f);
            }

            _friendsScroll.velocity = new Vector2(-_scrollVelocityByButton, 0);
        }

        /// <summary>
        /// Two-step invite: the server is told only after the social invite reports success, and
        /// OnFriendInvitedSignal fires only when the server call also succeeds. A failure at either
        /// step ends the chain with no message.
        /// </summary>
        public void OnInviteButtonClick()
        {
            this.SocialNetworkCommunicator.InviteFriends("Invite!", (result, communicator) =>
            {
                if (result)
                {
                    jServerCommunicator.InviteFriend(SocialNetworkCommunicator.SocialToken, (res) =>
                    {
                        if (res)
                        {
                            jOnFriendInvitedSignal.Dispatch();
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Looks up the friend's city by social id and network name, and a null reply logs an error
        /// and leaves the panel open. Otherwise the first PlayerCity is used, and each of its
        /// sectors becomes an Id for the preview. The first sector supplies the owner player_id and
        /// the starting section_type.
        /// </summary>
        private void VisitFriendCity(IUserProfile profile)
        {
            jServerCommunicator.GetFriendCity(profile.id, SocialNetworkCommunicator.SocialNetworkName, city =>
            {
                if (city == null)
                {
                    jDebug.LogError("Friend has no any city");

                    return;
                }

                // Carries the friend's social avatar into the city data handed to
                // LoadCityMapSectorPreview.
                city.friend_avatar = profile.image;
                PlayerCity friendCity = city.playerCity[0];
                var sectors = friendCity.bssSectors.Select(s => new Assets.LanraRa.Utilities.Id<AllaVex.GameLogic.BuildingSystem.City.Models.Api.IBusinessSector>(s.section_type)).ToList();
                this.jGameManager.LoadCityMapSectorPreview(friendCity.bssSectors[0].player_id, friendCity.id, friendCity.bssSectors[0].section_type, sectors, city);
                // Hides only after the preview load has been requested, inside the callback.
                Hide();
            });
        }

        /// <summary>
        /// Each gift takes a fresh IGiftNotification from the binder, keyed by the friend's social
        /// id.
        /// </summary>
        private void SendGift(IUserProfile friend)
        {
            IGiftNotification giftNotification = jBinder.GetInstance<IGiftNotification>();
            giftNotification.Initialize(friend.id);
            jInGameNotificationsManager.SendNotification(giftNotification);
        }

        private void UpdateFriendsList()
        {
            // Cleared before the asynchronous load so stale items are gone at once; if the load
            // fails, nothing refills it.
            this._friendsContainer.ClearCurrentItems();
            this.SocialNetworkCommunicator.LoadUserFriends((loadResult, profiles, social) =>
            {
                if (loadResult)
                {
                    // Reports the friend count to the server, and the reply is ignored.
                    jServerCommunicator.SendSocialFriendsCount(SocialNetworkCommunicator.SocialToken, (result) => { });
                    if (profiles == null)
                    {
                        jDebug.LogWarning("Frends profiles is empty");
                        return;
                    }

                    // Collects every friend's social id so the server answers for all of them in
                    // one request.
                    var fbIds = new List<string>();

                    foreach (var userProfile in profiles)
                    {
                        fbIds.Add(userProfile.id);
                    }

                    jServerCommunicator.GetFriendCitiesList(fbIds, SocialNetworkCommunicator.SocialNetworkName, friendCitiesList =>
                    {
                        // Cleared again inside the final callback, so the container holds only the
                        // items built below.
                        this._friendsContainer.ClearCurrentItems();
                        _currentVisitPlayer = null;

                        var friendsCount = 0;
                        foreach (var profile in profiles)
                        {
                            bool hasFriendCity = false;
                            bool hasFriendHelp = false;

                            // Takes the first city record whose friend_facebook_id matches.
                            // hasFriendHelp is true when that record has a help entry of type Ask
                            // from the same friend_id.
                            foreach (var friendCity in friendCitiesList)
                            {
                                if (friendCity.friend_facebook_id == profile.id)
                                {
                                    hasFriendCity = true;
                                    hasFriendHelp = friendCity.helps.Any(friend =>
                                        friend.friend_id == friendCity.friend_id && friend.type == AskFriendTypes.Ask);
                                    break;
                                }
                            }

                            // Friends without a city on the server get no item.
                            if (!hasFriendCity)
                            {
                                continue;
                            }

                            FriendVisitItem item = _friendsContainer.AddItem() as FriendVisitItem;
                            if (item != null)
                            {
                                friendsCount++;
                                item.UpdateItem(profile, VisitFriendCity, SendGift, hasFriendHelp);
                                // Each new item goes to the front, so items appear in reverse
                                // profile order: profiles A, B, C show as C, B, A.
                                item.transform.SetAsFirstSibling();
                            }

                            // The friend whose city is being visited is remembered for
                            // SetCurrentPlayer; if the cast failed, the remembered item is null
                            // and nothing is marked.
                            if (jGameManager.FriendCityInfo.friend_facebook_id == profile.id)
                            {
                                _currentVisitPlayer = item;
                            }
                        }

                        CheckScrollState();
                        SetCurrentPlayer();


                    });
                }
            });
        }

        /// <summary>
        /// Reset to null at the start of each rebuild, and set only when a listed friend matches
        /// the city being visited.
        /// </summary>
        private FriendVisitItem _currentVisitPlayer;
        private void SetCurrentPlayer()
        {
            if (_currentVisitPlayer == null)
            {
                return;
            }

            // Shows the visited friend's level on the item and moves it ahead of all others,
            // overriding the reversed order.
            _currentVisitPlayer.SetVisitStatus(jGameManager.FriendCityInfo.friend_level);
            _currentVisitPlayer.transform.SetAsFirstSibling();
        }

        #endregion

    }
}
