// Part of the Unity stand-in: Social, the sign-in stand-in (never signed in).
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
    }
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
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
            public bool authenticated => false;
            /// <summary>Answers false on the next frame: never signed in.</summary>
            public void Authenticate(Action<bool> callback) { if (callback != null) Engine.s_NextFrame.Add(() => callback(false)); }
        }
        static readonly ILocalUser s_User = new LocalUser();
        public static ILocalUser localUser => s_User;
    }
}
