/*
 * Displays a friend row that has a standard layout, a visited layout and a gift button, and passes
 * clicks on to owner-supplied callbacks with the cached profile. UpdateItem must come first,
 * because SetVisitStatus copies its avatar and name from the standard layout into the visited one.
 * OnPush clears both avatars, the cached profile and the gift materials.
 */
using System;
using Assets.LanraRa.Utilities.Pulls;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class FriendVisitItem : GameObjectPullable
{
  [SerializeField]
  private Button _giftButton;
  [SerializeField]
  private GameObject _standartItemGameObject;
  [SerializeField]
  private GameObject _visitedItemGameObject;

  [SerializeField]
  private RawImage _avatarTextureStandart;
  [SerializeField]
  private RawImage _avatarTextureVisited;

  [SerializeField]
  private Text _userNameStandart;
  [SerializeField]
  private Text _userNameVisited;

  [SerializeField]
  private TextMeshProUGUI _userExp;
  
  [SerializeField]
  private Image _giftBg;
  [SerializeField]
  private Image _giftIcon;
  [SerializeField]
  private Material _grayMaterial;

  private Action<IUserProfile> _onProfileSelected;
  private Action<IUserProfile> _onProfileGift;

  private IUserProfile _cachedUser;

  public IUserProfile UserProfile
  {
    get { return _cachedUser; }
  }

  public void UpdateItem(IUserProfile user, Action<IUserProfile> onProfileSelected, Action<IUserProfile> onProfileGift, bool isGiftAvailable)
  {
    // Each update resets the row to the standard layout, undoing an earlier SetVisitStatus.
    _standartItemGameObject.SetActive(true);
    _visitedItemGameObject.SetActive(false);

    // The flag is negated, so isGiftAvailable true gives a grayed, disabled gift button.
    SetGiftStatus(!isGiftAvailable);
    
    _avatarTextureStandart.texture = user.image;
    _userNameStandart.text = user.userName;
    
    _cachedUser = user;

    _onProfileSelected = onProfileSelected;
    _onProfileGift = onProfileGift;
  }
  
  public void SetVisitStatus(int friendLevel)
  {
    _visitedItemGameObject.SetActive(true);
    _standartItemGameObject.SetActive(false);

    _avatarTextureVisited.texture = _avatarTextureStandart.texture;
    _userNameVisited.text = _userNameStandart.text;
    // The level is shown one higher than the value passed, so 0 displays as 1.
    _userExp.text = (friendLevel + 1).ToString();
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

  public override void OnPush()
  {
    base.OnPush();
    _avatarTextureStandart.texture = null;
    _avatarTextureVisited.texture = null;
    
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
    // Only interaction is disabled; the gift materials are left unchanged.
    _giftButton.interactable = false;
  }
}
