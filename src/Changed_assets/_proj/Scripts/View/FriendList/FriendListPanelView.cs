/*
 * Drives the friend list panel. When the social network user is authorized, it loads friends, asks
 * the server which of them have cities, and fills a container with a FriendItem for each friend
 * that has one; otherwise it shows the login body. The product id stored by UpdatePanel decides
 * whether rows offer gifts or help requests. Row callbacks route back here to open a friend's city
 * or to send a gift or help notification.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.InGameNotifications;
using AllaVex.GameLogic.InGameNotifications.Extensions;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.SocialCommunicator.api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Vector2 = UnityEngine.Vector2;

namespace AllaVex.Engine.UI.Extensions.FriendListPanel
{
  public class
      FriendListPanelView : UIPanelView
  {
    [SerializeField] 
    private ItemContainer _friendsContainer;
    
    [SerializeField]
    private FriendItem _friendItemPrefab;

    [SerializeField]
    private GameObject _inviteFriendButton;
    
    [SerializeField]
    private GameObject _facebookLoginBody;

    [SerializeField]
    private GameObject _friendsListBody;

    [SerializeField]
    private Button _leftArrow;

    [SerializeField]
    private Button _rightArrow;

    [SerializeField]
    private float _scrollVelocityByButton = 1500f;

    /// <summary>
    /// Number of items visible at once. With this many or fewer, horizontal scrolling and both
    /// arrows are disabled.
    /// </summary>
    private int _itemsPerPage = 4;
    
    [SerializeField]
    private ScrollRect _friendsScroll;

    private Id<Product> _productToHelp;

    [Inject(SocialNetworkCommunicatorTypes.Secondary)]
    public ISocialNetworkCommunicator SocialNetworkCommunicator { get; set; }

    [Inject] 
    public IDebug jDebug { get; set; }

    [Inject]
    public IGameManager jGameManager { get; set; }
    
    [Inject]
    public IServerCommunicator jServerCommunicator { get; set; }

    [Inject] 
    public IInGameNotificationsManager jInGameNotificationsManager { get; set; }
    
    [Inject]
    public OnFriendInvitedSignal jOnFriendInvitedSignal { get; set; }
    
    [Inject]
    public OnFriendsUpdatedSignal jOnFriendsUpdatedSignal { get; set; }
    
    [Inject]
    public IInjectionBinder jBinder { get; set; }

    [Inject] 
    public OnFriendsAmountCheckSignal jOnFriendsAmountCheckSignal { get; set; }

    protected override void Awake()
    {
      base.Awake();
      _friendsContainer.InstaniteContainer(_friendItemPrefab, 0);
    }

    public void UpdatePanel(Id<Product> _productHelp)
    {
      // Kept so that OnAuthorizeButtonClick can rebuild the panel for the same product, and so
      // that AskForHelp knows which product to request help for.
      _productToHelp = _productHelp;
      if (SocialNetworkCommunicator.IsUserAuthorized)
      {
        UpdateAuthorizedUser();
      }
      else
      {
        UpdateNotAuthorizedUser();
      }
    }
    
    public void OnScrollItemChanged(Vector2 position)
    {
      // Example with 6 items: at position.x 0 the left arrow is disabled and the right one
      // enabled, and at 1.0 the reverse. With 4 or fewer items both stay disabled.
      _leftArrow.interactable = position.x > 0.01f && _friendsContainer.CurrentItems.Count > _itemsPerPage;
      _rightArrow.interactable = position.x < 1.0f && _friendsContainer.CurrentItems.Count > _itemsPerPage;
    }

    public void LeftArrowClick()
    {
      // At the right end the position is first moved just inside the range. The positive velocity
      // then scrolls toward the left end.
      if (_friendsScroll.normalizedPosition.x >= 1.0f)
        _friendsScroll.normalizedPosition = new Vector2(0.99f, 0);

        _friendsScroll.velocity = new Vector2(_scrollVelocityByButton,0f);
    }
    
    public void RightArrowClick()
    {
      if (_friendsScroll.normalizedPosition.x <= 0.0f)
        _friendsScroll.normalizedPosition = new Vector2(0.01f, 0);
      _friendsScroll.velocity = new Vector2(-_scrollVelocityByButton, 0f);;
    }

    private void CheckScrollState()
    {
      _friendsScroll.horizontal = _friendsContainer.CurrentItems.Count > _itemsPerPage;
      _leftArrow.interactable = _friendsContainer.CurrentItems.Count > _itemsPerPage;
      _rightArrow.interactable = _friendsContainer.CurrentItems.Count > _itemsPerPage;
    }

    private void UpdateAuthorizedUser()
    {
      _facebookLoginBody.SetActive(false);
      _friendsListBody.SetActive(true);
      _inviteFriendButton.SetActive(true);
      _friendsContainer.ClearCurrentItems();
      
      SocialNetworkCommunicator.LoadUserFriends(
        (loadResult, profiles, social) =>
        {
          // On a failed load nothing else happens and the list stays empty.
          if (loadResult)
          {
            // The friend count is sent with an empty result handler, so its outcome does not
            // affect the list.
            jServerCommunicator.SendSocialFriendsCount(SocialNetworkCommunicator.SocialToken, (result) => { });
            if (profiles == null)
            {
              jDebug.LogWarning("Frends profiles is empty");
              return;
            }

            List<string> profilesIds = new List<string>();

            foreach (var profile in profiles)
            {
              profilesIds.Add(profile.id);
            }
            
            jServerCommunicator.GetFriendCitiesList(profilesIds, SocialNetworkCommunicator.SocialNetworkName, (friendCitiesList) =>
            {
              // Cleared again inside the server callback so the container holds only the rows
              // built from this response.
              _friendsContainer.ClearCurrentItems();
              var count = 0;
              foreach (IUserProfile profile in profiles)
              {
                bool friendHasCity = false;
                bool askFriendHelp = false;
                bool isGiftAvailable = false;

                // The first city whose facebook id matches the profile sets the flags. A help
                // entry of type 1 for that city's friend id sets askFriendHelp, and one of type 2
                // sets isGiftAvailable.
                foreach (var friendCity in friendCitiesList)
                {
                  if (friendCity.friend_facebook_id == profile.id)
                  {
                    friendHasCity = true;
                    askFriendHelp = friendCity.helps.Any(friend => friend.friend_id == friendCity.friend_id && friend.type == 1);
                    isGiftAvailable = friendCity.helps.Any(friend => friend.friend_id == friendCity.friend_id && friend.type == 2);
                    break;
                  }
                }

                // Friends without a matching city get no row and are not counted.
                if (!friendHasCity) continue;
                
                var item = _friendsContainer.AddItem() as FriendItem;
                if (item != null)
                {
                  count++;
                  // With no product to help, isShowGift is true and the row shows the gift
                  // section; with a product, it shows the help section.
                  item.UpdateItem(profile, VisitFriendCity, SendGift, AskForHelp, _productToHelp == null, askFriendHelp, isGiftAvailable);
                  // Each new row is moved to the front, so rows appear in reverse profile order.
                  item.transform.SetAsFirstSibling();
                }
              }
             
             
              // count is the number of rows actually added, for example 3 when 5 friends loaded
              // but only 3 have cities.
              jOnFriendsAmountCheckSignal.Dispatch(count);
              jOnFriendsUpdatedSignal.Dispatch(count);
              CheckScrollState();
            });
          }
        });
    }

    private void UpdateNotAuthorizedUser()
    {
      _facebookLoginBody.SetActive(true);
      _friendsListBody.SetActive(false);
      _inviteFriendButton.SetActive(false);
      _friendsContainer.ClearCurrentItems();
    }

    public void OnAuthorizeButtonClick()
    {
      SocialNetworkCommunicator.Authorize((AuthorizeResult authorizeResult) =>
        {
          // The panel is rebuilt whatever the authorization result, and UpdatePanel then picks the
          // login or list layout from IsUserAuthorized.
          UpdatePanel(_productToHelp);
        });
    }
    
    public void OnInviteButtonClick()
    {
      SocialNetworkCommunicator.InviteFriends("Invite!", (result, communicator) =>
      {
        if (result)
        {
          // The server hears of the invite only after the social network reports success. The
          // invited signal fires only if the server call also succeeds.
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

    private void VisitFriendCity(IUserProfile profile)
    {
      jServerCommunicator.GetFriendCity(profile.id, SocialNetworkCommunicator.SocialNetworkName,(city) =>
      {
        if (city == null)
        {
          jDebug.LogError("Friend has no any city");
          return;
        }
        
        city.friend_avatar = profile.image;
        
        // Expects at least one city holding at least one sector. The first sector supplies the
        // player id and the starting sector type, while every sector goes into the list.
        var cityPlayer = city.playerCity[0];
        var businessSectors = cityPlayer.bssSectors.Select(s => new Id<IBusinessSector>(s.section_type)).ToList();
        jGameManager.LoadCityMapSectorPreview((Id<IPlayerProfile>)cityPlayer.bssSectors[0].player_id, cityPlayer.id, (Id<IBusinessSector>)cityPlayer.bssSectors[0].section_type, businessSectors,city);
        Hide();
      });
    }

    private void SendGift(IUserProfile friend)
    {
      // A notification is obtained from the binder for each gift and initialized with the friend's
      // social id.
      var notification = jBinder.GetInstance<IGiftNotification>();
      notification.Initialize(friend.id);
      jInGameNotificationsManager.SendNotification(notification);
    }

    private void AskForHelp(IUserProfile friend)
    {
      // Help requests need a product. Without one, as when the panel shows gift rows, the click is
      // ignored.
      if (_productToHelp == null) return;
      
      var notification = jBinder.GetInstance<IHelpNotification>();
      notification.Initialize(friend.id, _productToHelp, 1);
      jInGameNotificationsManager.SendNotification(notification);
    }
  }
}
