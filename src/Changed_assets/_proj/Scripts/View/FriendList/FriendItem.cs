/*
 * Displays one friend row with an avatar, a name and either a gift control or an ask-for-help
 * control, and passes clicks on to callbacks supplied by its owner. UpdateItem must run first. It
 * fills the visuals, caches the profile and stores the three callbacks that VisitFriendCity,
 * OnGiftClick and OnHelpClick later invoke with that profile. A button is shown as unavailable by
 * giving it a gray material and turning off interaction. OnPush clears the avatar, the cached
 * profile and the gift materials.
 */
using System;
using Assets.LanraRa.Utilities.Pulls;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Extensions.FriendListPanel
{
  public class FriendItem : GameObjectPullable
  {
    [SerializeField]
    private Button _giftButton;

    [SerializeField]
    private Button _helpButton;

    [SerializeField]
    private GameObject _gift;

    [SerializeField]
    private GameObject _askForHelp;
    
    [SerializeField]
    private RawImage _avatarTexture;
    
    [SerializeField]
    private Text _userName;

    [SerializeField]
    private Image _giftBg;
    
    [SerializeField]
    private Image _helpBg;

    [SerializeField]
    private Image _giftIcon;
    
    [SerializeField]
    private Material _grayMaterial;

    private Action<IUserProfile> _onProfileSelected;
    private Action<IUserProfile> _onProfileGift;
    private Action<IUserProfile> _onProfileHelp;

    private IUserProfile _cachedUser;

    public IUserProfile UserProfile
    {
      get { return _cachedUser; }
    }

    public void UpdateItem(IUserProfile user, 
        Action<IUserProfile> onProfileSelected, 
        Action<IUserProfile> onProfileGift,
        Action<IUserProfile> onProfileHelp,
        bool isShowGift,
        bool askFriendHelp,
        bool isGiftAvailable)
    {
      // Exactly one of the gift and help sections is active, chosen by isShowGift.
      _gift.SetActive(isShowGift);
      _askForHelp.SetActive(!isShowGift);

      if (!_gift.activeSelf)
        _helpButton.interactable = !askFriendHelp;

      // Both setters get negated flags. So isGiftAvailable true yields a grayed, disabled gift
      // button, and askFriendHelp true yields a grayed, disabled help button.
      SetGiftStatus(!isGiftAvailable);
      SetHelpStatus(!askFriendHelp);
      
      _avatarTexture.texture = user.image;
      _userName.text = user.userName;
      
      _cachedUser = user;

      _onProfileSelected = onProfileSelected;
      _onProfileGift = onProfileGift;
      _onProfileHelp = onProfileHelp;
    }

    private void SetGiftStatus(bool isGiftAvailable)
    {
      if (isGiftAvailable)
      {
        _giftBg.material = null;
        _giftIcon.material = null;
        _giftButton.interactable = true;
      }
      else
      {
        _giftBg.material = _grayMaterial;
        _giftIcon.material = _grayMaterial;
        _giftButton.interactable = false;
      }
    }

    private void SetHelpStatus(bool isHelpAvailable)
    {
      if (isHelpAvailable)
      {
        _helpBg.material = null;
        _helpButton.interactable = true;
      }
      else
      {
        _helpBg.material = _grayMaterial;
        _helpButton.interactable = false;
      }
    }

    public override void OnPush()
    {
      base.OnPush();

      _avatarTexture.texture = null;
      _cachedUser = null;
      _giftBg.material = null;
      _giftIcon.material = null;
    }

    public void VisitFriendCity()
    {
      if (_onProfileSelected == null) return;
      _onProfileSelected(UserProfile);
    }

    public void OnGiftClick()
    {
      if (_onProfileGift == null) return;
      
      _onProfileGift(UserProfile);
      // Only interaction is turned off here and the gift materials stay as they were, unlike
      // OnHelpClick, which also grays the help background.
      _giftButton.interactable = false;
    }
    
    public void OnHelpClick()
    {
      if (_onProfileHelp == null) return;
      _onProfileHelp(UserProfile);
      SetHelpStatus(false);
    }
  }
}
