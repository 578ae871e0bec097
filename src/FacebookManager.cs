/*
 * Wraps the Facebook SDK in a singleton cloned from the Resources prefab "Core/FBManager". Awake
 * keeps the object across scenes and either initializes the SDK or, if it is already up, logs an
 * app activation. Login asks for read permissions and reports whether a session exists afterwards.
 * LoginAndShareLink logs in first when needed and then shares a link. ShareLink and InviteFriends
 * turn SDK results into the nested Result class.
 */
using Facebook.Unity;
using System;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
    private const string RESOURCE_NAME = "Core/FBManager";
    private static FacebookManager _instance = null;
    public string[] permissions = new string[] { "public_profile", "email", "user_friends" };

    /// <summary>
    /// A missing prefab only logs an error, and this then returns null.
    /// </summary>
    private static FacebookManager instance
    {
        get
        {
            if (_instance == null)
            {
                FacebookManager manager = Resources.Load<FacebookManager>(RESOURCE_NAME);
                if (manager != null)
                {
                    _instance = Instantiate<FacebookManager>(manager);
                    GameObjectHelper.RemoveCloneInName(_instance);
                }
                else Debugger.LogError("the resource FBManager prefab can't find");
            }
            return _instance;
        }
    }

    public static bool initialized
    {
        get
        {
            return FB.IsInitialized;
        }
    }

    public static bool isLoggedIn
    {
        get
        {
            return FB.IsLoggedIn;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }
    private void OnHideUnity(bool isUnityShown)
    {
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
    }

    public static void Login(Action<bool> callback)
    {
        instance._Login(callback);
    }

    private void _Login(Action<bool> callback)
    {
        // An empty or null permissions array is passed to the SDK as null.
        FB.LogInWithReadPermissions(permissions == null || permissions.Length <= 0 ? null : permissions, (result) =>
        {
            // Success is read from FB.IsLoggedIn after the dialog, not from the result object.
            bool success = FacebookManager.isLoggedIn;
            callback(success);
        });
    }

    private void _Init()
    {
    }

    public static void Init()
    {
        instance._Init();
    }

    public static void LoginAndShareLink(string uriString, Action<Result> callback = null)
    {
        if (isLoggedIn)
        {
            // In both branches the link shared is ProjectData.fb_share_link_url.
            ShareLink(ProjectData.fb_share_link_url, callback);
        }
        else
        {
            Login((success) =>
            {
                // When login fails, neither ShareLink nor the callback runs.
                if (success)
                {
                    ShareLink(ProjectData.fb_share_link_url, callback);
                }
            });
        }
    }

    public static void ShareLink(string uriString, Action<Result> callback = null)
    {
        FB.ShareLink(new Uri(uriString), string.Empty, string.Empty, null, (result) =>
        {
            // With no callback, the result is simply dropped.
            if (callback == null) return;
            // A cancel or any error text counts as failure, and every other outcome counts as
            // success, whether or not a post id came back.
            if (result.Cancelled || !SystemHelper.IsNullOrEmpty(result.Error))
            {
                callback(new Result(false, result.RawResult, result.PostId, result.Cancelled));
            }
            else if (!SystemHelper.IsNullOrEmpty(result.PostId))
            {
                callback(new Result(true, result.RawResult, result.PostId, result.Cancelled));
            }
            else
            {
                callback(new Result(true, result.RawResult, result.PostId, result.Cancelled));
            }
        });
    }

    public static void InviteFriends(string uriString, Action<Result> callback, string previewImageUrl = null)
    {
        // A preview image Uri is built only when a non-empty URL is given.
        FB.Mobile.AppInvite(new Uri(uriString), !SystemHelper.IsNullOrEmpty(previewImageUrl) ? new Uri(previewImageUrl) : null,
           (result) =>
           {
               if (result.Cancelled || !SystemHelper.IsNullOrEmpty(result.Error))
               {
                   // Invite results never carry a post id, so postId is always an empty string
                   // here.
                   callback(new Result(false, result.RawResult, string.Empty, result.Cancelled));
               }
               else
               {
                   callback(new Result(true, result.RawResult, string.Empty, result.Cancelled));
               }
           });
    }

    public static void CheckPublicPost(string postId, Action<Result> callback)
    {
    }

    /// <summary>
    /// Result is an outcome with private setters, so it cannot be changed after construction
    /// outside this class.
    /// </summary>
    public class Result
    {
        public Result(bool success, string rawResult, string postId, bool cancelled)
        {
            this.success = success;
            this.rawResult = rawResult;
            this.postId = postId;
            this.cancelled = cancelled;
        }
        public bool success { get; private set; }
        public string rawResult { get; private set; }
        public string postId { get; private set; }
        public bool cancelled { get; private set; }
    }
}
