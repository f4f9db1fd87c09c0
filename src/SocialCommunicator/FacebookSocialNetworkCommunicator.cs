/*
 * Wraps the Facebook Unity SDK behind the social communicator interface, covering initialization,
 * login with read permissions, profile loading, friends, feed posts and app invites. Most
 * operations first check FB.IsLoggedIn and, when it is false, report false through their optional
 * callback. Login runs through Authorize, which initializes the SDK if needed, then
 * OnInitFbPlugin, then Authentificate; each successful path ends with LoadUserData filling the
 * shared _currentProfile. LoadUserData chains Graph API calls for names, birth year and a
 * 128-pixel avatar. LoadUserFriends reuses it for each friend and caches the list until
 * ClearCurrentProfile drops it. Results go both to callbacks and to injected signals.
 */
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Serializers;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Model;
using AllaVex.GameLogic.SocialCommunicator.api;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;
using Facebook.Unity;
using AllaVex.Engine.Utilities;

namespace AllaVex.GameLogic.SocialCommunicator.impl
{
    public class FacebookSocialNetworkCommunicator : ISocialNetworkCommunicator
	{
		/// <summary>
		/// Profile type for friend entries; maps the Graph field "name" onto userName when the
		/// friends response is deserialized.
		/// </summary>
		public class FacebookUser : BaseUserProfile
		{
			[JsonProperty("name")]
			public override string userName { get; set; }
		}

		/// <summary>
		/// Shape of the /me/friends JSON response, read by LoadUserFriends through the string
		/// serializer; a response without "data" leaves Friends null, which that method treats as
		/// an empty list.
		/// </summary>
		public class FriendsData
		{
			public struct Summary
			{
				[JsonProperty("total_count")]
				public int TotalCount;
			}

			[JsonProperty("data")]
			public FacebookUser[] Friends;

			[JsonProperty("summary")]
			public Summary SummaryData;
		}

		/// <summary>
		/// Friends returned by the last complete friends load; while it is non-null,
		/// LoadUserFriends answers from it without a Graph request. ClearCurrentProfile sets it
		/// back to null.
		/// </summary>
		private IUserProfile[] _cachedFriendsList;

		/// <summary>
		/// Profile shared by all login and load paths and exposed as ActiveProfile; it is
		/// reassigned from LoadUserData's callback, which hands back the same object it was given.
		/// </summary>
		private BaseUserProfile _currentProfile;

		[Inject]
		public IDebug jDebug { get; set; }

		[Inject]
		public SignalOnAuthorizeSocialProfile jSignalOnAuthorizeSocialProfile { get; set; }

		[Inject]
		public SignalOnProfileDataRecieved jSignalOnProfileDataRecieved { get; set; }

		[Inject]
		public SignalOnInviteSentAction jSignalOnInviteSentAction { get; set; }

		public string FacebookLink { get; set; }

		public ILocalUser ActiveProfile => _currentProfile;

		/// <summary>
		/// True only after SDK initialization and with a live login session.
		/// </summary>
		public bool IsUserAuthorized => FB.IsInitialized && FB.IsLoggedIn;

		private IStringSerializer _stringSerializer { get; set; }

		public string SocialNetworkName => "facebook";

		public SocialNetworkName SocialNetworkType => api.SocialNetworkName.Facebook;

		public string SocialToken => AccessToken.CurrentAccessToken.TokenString;

        public FacebookSocialNetworkCommunicator()
        {
            // Created up front so OnInitFbPlugin and Authentificate can set fields on it before
            // any profile has been loaded.
            _currentProfile = new BaseUserProfile();
            _stringSerializer = new JsonStringSerializer();
        }

		/// <summary>
		/// Runs after injection, since it logs through jDebug. If the SDK is not yet initialized it
		/// starts FB.Init with OnInitFbPlugin as the completion; otherwise it runs that handler at
		/// once, so an existing login session is picked up either way.
		/// </summary>
		[PostConstruct]
		public void PostConstruct()
		{
			jDebug.Log("PostConstruct, FB.IsInitialized is " + FB.IsInitialized);
			if (!FB.IsInitialized)
			{
				jDebug.Log("trying to FB.Init()");
				FB.Init(OnInitFbPlugin, null);
			}
			else
			{
				OnInitFbPlugin();
			}
		}

		/// <summary>
		/// Syncs _currentProfile with the SDK's login state. When logged in it copies the user id
		/// from the access token and loads the profile before calling onUserDataLoaded; when logged
		/// out it reports true with a null profile, so callers must not rely on the profile
		/// argument.
		/// </summary>
		private void OnInitFbPlugin(Action<bool, BaseUserProfile> onUserDataLoaded)
		{
			jDebug.Log("OnInitFbPlugin call");
			_currentProfile.authenticated = FB.IsLoggedIn;
			if (FB.IsLoggedIn)
			{
				jDebug.Log("User is LoggedIn, loading user data...");
				_currentProfile.id = AccessToken.CurrentAccessToken.UserId;
                LoadUserData(_currentProfile,delegate(bool b, BaseUserProfile profile)
                {
                    jDebug.Log("User data loaded! profile name: " + profile.userName);
					_currentProfile = profile;
                    if (onUserDataLoaded != null)
                    {
                        onUserDataLoaded(b, profile);
                    }
                });
			}
			else if (onUserDataLoaded != null)
			{
				onUserDataLoaded(arg1: true, null);
			}
		}

		/// <summary>
		/// Parameterless form used as the FB.Init completion in PostConstruct, where no follow-up
		/// is needed.
		/// </summary>
		private void OnInitFbPlugin()
		{
			OnInitFbPlugin(null);
		}

		/// <summary>
		/// Both branches end the same way: make sure the SDK is initialized and the stored profile
		/// is synced, then run Authentificate. The arguments from OnInitFbPlugin are ignored, so a
		/// failed profile load still proceeds to login.
		/// </summary>
		public void Authorize(Action<AuthorizeResult> callback = null)
		{
			jDebug.Log("Authorize to Facebook");
			if (!FB.IsInitialized)
			{
				jDebug.Log("FB isnt initialized, initing it...");
				FB.Init(delegate
				{
					jDebug.Log("succesfull FB.Init, calling onInitFBPlugin()...");
					OnInitFbPlugin(delegate (bool b, BaseUserProfile profile)
					{
						jDebug.Log("succesfull onInitFBPlugin, calling Authentificate...");
						Authentificate(callback);
					});
				});
			}
			else
			{
				jDebug.Log("FB IS initialized, calling OnInitFbPlugin...");
				OnInitFbPlugin(delegate (bool b, BaseUserProfile profile)
				{
					jDebug.Log("succesfull onInitFBPlugin, calling Authentificate...");
					Authentificate(callback);
				});
			}
		}

		/// <summary>
		/// Builds an AuthorizeResult for each of three outcomes: already logged in, login failed,
		/// or login succeeded and the profile loaded. Each result goes first to the callback and
		/// then to jSignalOnAuthorizeSocialProfile.
		/// </summary>
		private void Authentificate(Action<AuthorizeResult> callback)
		{
			jDebug.Log("Authentificate...");
			if (FB.IsLoggedIn)
			{
				jDebug.Log("User was logged in some earlier, returning");
				// Uses the profile as it stands; no reload happens on this path.
				var loggedInResult = new AuthorizeResult(true, ActiveProfile, this);
				if (callback != null)
				{
					callback(loggedInResult);
				}
				jSignalOnAuthorizeSocialProfile.Dispatch(loggedInResult);
				return;
			}

            //sends login/loadData request for Facebook API. In success response, contains AccessToken with requested read permissions 
			jDebug.Log("trying to LogInWithReadPermissions...");
			FB.LogInWithReadPermissions(new List<string>
            {
				"public_profile",
				"user_friends",
				"user_birthday",
				"email"
			}, delegate (ILoginResult result)
			{
				jDebug.Log("LogInWithReadPermissions result arrived! aaaaaand");
				// A result without an error still counts as failure when no session exists
				// afterwards.
				if (!IsNotFbError(result) || !FB.IsLoggedIn)
				{
					jDebug.Log("Error, or user isn't logged in, clearing profile, etc, and return");
					ClearCurrentProfile();
					var authorizeResult = new AuthorizeResult(false, ActiveProfile, this);
					if (callback != null)
					{
						callback(authorizeResult);
					}
					jSignalOnAuthorizeSocialProfile.Dispatch(authorizeResult);
				}
				else
				{
					jDebug.Log("seems succesfull LogInWithReadPermissions, loading user data...");
					_currentProfile.authenticated = true;
					_currentProfile.id = AccessToken.CurrentAccessToken.UserId;

					LoadUserData(_currentProfile, delegate (bool loadResult, BaseUserProfile user)
					{
						jDebug.Log("User data loaded, seems all is ok!");
						_currentProfile = user;
						// Authorization success here mirrors the profile load result, so a failed
						// Graph call reports false even though the login itself went through.
						var authorizeResult2 = new AuthorizeResult(loadResult, ActiveProfile, this);
						if (callback != null)
						{
							callback(authorizeResult2);
						}
						jSignalOnAuthorizeSocialProfile.Dispatch(authorizeResult2);
					});
				}
			});
		}

		/// <summary>
		/// Reports true unconditionally once the SDK logout and local clearing have run.
		/// </summary>
		public void Logout(Action<bool, ISocialNetworkCommunicator> callback = null)
		{
			jDebug.Log("Logout from FB");
			FB.LogOut();
			ClearCurrentProfile();
			callback?.Invoke(arg1: true, this);
		}

		/// <summary>
		/// Clears authentication and friends but keeps id, name, gender and image on the same
		/// profile object.
		/// </summary>
		private void ClearCurrentProfile()
		{
			jDebug.Log("Profile cleared");
			_currentProfile.authenticated = false;
			_currentProfile.friends = null;
			_cachedFriendsList = null;
		}


		/// <summary>
		/// Fills user through up to three Graph requests: names and gender, then a birth year for
		/// non-friends only, then the avatar. The callback reports true only from the avatar
		/// request; a failure of the first request, the age-range request or the avatar request
		/// reports false. user is changed in place and also passed back.
		/// </summary>
		private void LoadUserData(BaseUserProfile user, Action<bool, BaseUserProfile> callback)
		{
            //sends load player data request for Facebook API. In success response, contains userName, userId, Gender, AvatarTexture
            jDebug.Log("User data loading call");
			if (FB.IsLoggedIn)
			{
				jDebug.Log("Next logs is doesn't matter, seems all authorize is ok!");
                FB.API("/" + user.id + "/?fields=first_name,last_name,birthday,gender", HttpMethod.GET, delegate (IGraphResult result)
                {
                    if (!IsNotFbError(result))
                    {
                        callback?.Invoke(arg1: false, user);
                    }
                    else
                    {
                        // Deserializes into string values; first_name and last_name must be
                        // present or the indexer throws, while gender falls back to an empty
                        // string.
                        Dictionary<string, string> dictionary = (Dictionary<string, string>)_stringSerializer.Deserialize(result.RawResult, typeof(Dictionary<string, string>));
                        user.userName = dictionary["first_name"] + " " + dictionary["last_name"];
                        user.Gender = dictionary.ContainsKey("gender") ? dictionary["gender"] : string.Empty;
                        if (!user.isFriend)
                        {
                            // Deferred so it runs once the birth year is settled, from whichever
                            // branch below finishes. Gender text is compared case-insensitively,
                            // and anything other than male or female, including empty, maps to
                            // Unknown.
                            Action dispatchProfileData = delegate
                            {
                                jSignalOnProfileDataRecieved.Dispatch(new UserProfileEventData
                                {
                                    BirthYear = user.BirthYear,
                                    Gender = ((user.Gender.ToLower() == "male") ? Gender.Male : ((user.Gender.ToLower() == "female") ? Gender.Female : Gender.Unknown)),
                                    Name = user.userName
                                });
                            };
                            string format = "MM/dd";
                            DateTime result4;

                            // Only a birthday that fails the MM/dd pattern enters this branch; it
                            // is retried as MM/dd/yyyy, then as yyyy. If all three fail, result4
                            // holds the default DateTime and the year becomes 1. A missing
                            // birthday, or one that parses as MM/dd and so has no year, goes to
                            // the age-range request instead.
                            if (dictionary.ContainsKey("birthday") && !DateTime.TryParseExact(dictionary["birthday"], format, null, DateTimeStyles.None, out result4))
                            {
                                format = "MM/dd/yyyy";
                                if (!DateTime.TryParseExact(dictionary["birthday"], format, null, DateTimeStyles.None, out result4))
                                {
                                    format = "yyyy";
                                    DateTime.TryParseExact(dictionary["birthday"], format, null, DateTimeStyles.None, out result4);
                                }
                                user.BirthYear = result4.Year;
                                dispatchProfileData();
                            }
                            else
                            {
                                FB.API("/" + user.id + "/?fields=first_name,age_range", HttpMethod.GET, delegate (IGraphResult ageRangeResult)
                                {
                                    if (!IsNotFbError(ageRangeResult))
                                    {
                                        callback?.Invoke(arg1: false, user);
                                    }
                                    else
                                    {
                                        // Takes the first run of digits after the age_range key as
                                        // an age and subtracts it from the current year; if the
                                        // age_range object begins with min 21, the birth year
                                        // becomes the current year minus 21. Without the key, the
                                        // signal goes out with the birth year unchanged.
                                        int num = ageRangeResult.RawResult.IndexOf("age_range");
                                        if (num < 0)
                                        {
                                            dispatchProfileData();
                                            return;
                                        }
                                        user.BirthYear = DateTime.Now.Year - int.Parse(Regex.Match(ageRangeResult.RawResult.Substring(num), "\\d+").Value, NumberFormatInfo.InvariantInfo);
                                    }
                                    dispatchProfileData();
                                });
                            }
                        }
                        // Runs for friends and non-friends alike and, on success, is where the
                        // callback reports true.
                        FB.API("/" + user.id + "/picture?width=128&height=128", HttpMethod.GET, delegate (IGraphResult fbResult)
                        {
                            if (!IsNotFbError(fbResult))
                            {
                                callback?.Invoke(arg1: false, user);
                            }
                            else
                            {
                                user.image = fbResult.Texture;
                                callback?.Invoke(arg1: true, user);
                            }
                        });
                    }
                });
            }
			else
			{
				jDebug.LogError("User Not Logged in FB");
				callback(arg1: false, user);
            }
		}

		public void ReportAchivmentProgress(string achivmentId, double progress, Action<string, bool, ISocialNetworkCommunicator> callback = null)
		{

			callback?.Invoke(arg1: null, arg2: false, this);
			throw new NotImplementedException("Facebook not support achivments");
		}

		/// <summary>
		/// FacebookLink must hold an absolute URI, since it goes to the Uri constructor. The
		/// callback receives IsNotFbError of the share result; when logged out, the communicator
		/// argument is null.
		/// </summary>
		public void PostMessage(string message, Action<bool, ISocialNetworkCommunicator> callback = null)
		{
            //sends post feed request for Facebook API and reports the result to the callback
            if (FB.IsLoggedIn)
			{
				FB.FeedShare(string.Empty, new Uri(FacebookLink), string.Empty, string.Empty, message, null, string.Empty, delegate (IShareResult result)
				{
					callback?.Invoke(IsNotFbError(result), this);
				});
			}
			else
			{
				jDebug.LogError("User Not Logged in FB");
				callback?.Invoke(arg1: false, null);
			}
		}

		public void PostMessage(string message, Texture2D texture2D, Action<bool, ISocialNetworkCommunicator> callback = null)
		{

			callback?.Invoke(arg1: false, this);
			throw new NotImplementedException("Need approved facebook aplication for tests");
		}

		/// <summary>
		/// Same flow as the text-only overload; imgUrl must also be an absolute URI.
		/// </summary>
		public void PostMessage(string message, string imgUrl, Action<bool, ISocialNetworkCommunicator> callback = null)
		{
            //sends post feed request for Facebook API and reports the result to the callback
            if (FB.IsLoggedIn)
			{
				FB.FeedShare(string.Empty, new Uri(FacebookLink), string.Empty, string.Empty, message, new Uri(imgUrl), string.Empty, delegate (IShareResult result)
				{
					callback?.Invoke(IsNotFbError(result), this);
				});
			}
			else
			{
				jDebug.LogError("User Not Logged in FB");
				callback?.Invoke(arg1: false, null);
			}
		}

		/// <summary>
		/// Serves from _cachedFriendsList when it is present. Otherwise it fetches /me/friends,
		/// loads each friend's profile and answers once every friend has reported.
		/// </summary>
		public void LoadUserFriends(Action<bool, IUserProfile[], ISocialNetworkCommunicator> callback = null)
		{
            //sends fetch friends data request for Facebook API. In success response, contains friends data 
            if (FB.IsLoggedIn)
			{
				if (_cachedFriendsList != null)
				{
					callback?.Invoke(arg1: true, _cachedFriendsList, this);
				}
				else
				{
					FB.API("/me/friends", HttpMethod.GET, delegate (IGraphResult result)
					{
						if (!IsNotFbError(result))
						{
							callback?.Invoke(arg1: false, null, this);
						}
						else
						{
							FriendsData responceData = (FriendsData)_stringSerializer.Deserialize(result.RawResult, typeof(FriendsData));
							if (responceData.Friends == null || responceData.Friends.Length == 0)
							{
								IUserProfile[] arg = new IUserProfile[0];
								callback?.Invoke(arg1: true, arg, this);
							}
							else
							{
								// Countdown shared by the per-friend callbacks: with three
								// friends, the third completion brings it to 0 and fires the
								// callback once with the whole array. Completions count whether or
								// not the load succeeded, so friends whose load failed are still
								// included. Only then is the list stored on the profile and in the
								// cache.
								int friendsCount = responceData.Friends.Length;
								FacebookUser[] friends = responceData.Friends;
								foreach (FacebookUser facebookUser in friends)
								{
									// Marks the entry so LoadUserData skips the birth-year lookup
									// and the profile signal for it.
									facebookUser.isFriend = true;
									LoadUserData(facebookUser, delegate (bool b, BaseUserProfile profile)
									{
										friendsCount--;
										if (friendsCount <= 0)
										{
											_currentProfile.friends = responceData.Friends;
											_cachedFriendsList = responceData.Friends;
											callback?.Invoke(arg1: true, responceData.Friends, this);
										}
									});
								}
							}
						}
					}, null);
				}
			}
			else
			{
				jDebug.Log("ERROR: User Not Logged in FB");
				callback?.Invoke(arg1: false, null, this);
			}
		}

		/// <summary>
		/// The request is filtered to app_non_users. The invite signal is dispatched only when a
		/// callback was passed, the request had no error and the result lists recipients.
		/// </summary>
		public void InviteFriends(string inivteMessage, Action<bool, ISocialNetworkCommunicator> callback = null)
		{
            //sends invite friends request for Facebook API and reports the result to the callback
            if (FB.IsLoggedIn)
			{
				FB.AppRequest(inivteMessage, null, new List<object> { "app_non_users" }, null, null, string.Empty, string.Empty, delegate (IAppRequestResult result)
				{
					if (callback != null)
					{
						bool flag = IsNotFbError(result);
						if (flag && result.To != null)
						{
							jSignalOnInviteSentAction.Dispatch(new InviteInfo("FACEBOOK", result.To.ToList(), "nanoWorld"));
						}
						callback(flag, this);
					}
				});
			}
			else
			{
				jDebug.LogError("User Not Logged in FB");
				callback?.Invoke(arg1: false, this);
			}
		}

		/// <summary>
		/// Treats any result with a null Error as success and logs details otherwise; Cancelled is
		/// only logged, never checked.
		/// </summary>
		private bool IsNotFbError(IResult result)
		{
			if (result.Error != null)
			{
				jDebug.LogError("FB Error: " + result.Error + ", isCancelled: " + result.Cancelled + ", rawResult: " + result.RawResult);
				return false;
			}
			return true;
		}
	}
}
