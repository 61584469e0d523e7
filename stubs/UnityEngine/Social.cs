// Part of the Unity stand-in: Social, the sign-in stand-in (never signed in).
using System;

namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online = 0, OnlineAndAway = 1, OnlineAndBusy = 2, Offline = 3, Playing = 4 }
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
    }
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        bool authenticated { get; }
        bool underage { get; }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public string userName => "";
            public string id => "";
            public bool isFriend => false;
            public UserState state => UserState.Offline;
            public bool authenticated => false;
            public bool underage => false;
            /// <summary>Answers false on the next frame: never signed in.</summary>
            public void Authenticate(Action<bool> callback) { if (callback != null) Engine.s_NextFrame.Add(() => callback(false)); }
            public void Authenticate(Action<bool, string> callback) { if (callback != null) Engine.s_NextFrame.Add(() => callback(false, "Sign-in is not available")); }
        }
        static readonly ILocalUser s_User = new LocalUser();
        public static ILocalUser localUser => s_User;
    }
}
