// Stand-in for the Unity engine's UnityEngine.SocialPlatforms.Impl: plain user and score records.
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
    public class UserProfile
    {
        public string id { get; protected set; } = "0";
    }

    public class LocalUser : UserProfile, ILocalUser
    {
        public bool authenticated { get; private set; }
        public void Authenticate(Action<bool> callback) { authenticated = signInAccepted; if (callback != null) callback(authenticated); }

        /// <summary>The stand-in's own test hook: whether the user accepts the sign-in dialog.</summary>
        public static bool signInAccepted = true;
    }

    public class Score : IScore
    {
        public Score(long value, string userID)
        {
            this.value = value;
            this.userID = userID;
        }

        public long value { get; set; }
        public string userID { get; set; }
    }
}
