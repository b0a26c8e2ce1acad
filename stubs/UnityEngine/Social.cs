// Stand-in for the Unity engine's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms):
// a local player who signs in at once; the achievements screen is printed.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                if (callback != null)
                    callback(true);
            }
        }

        static readonly LocalUser user = new LocalUser();

        public static ILocalUser localUser { get { return user; } }

        // Achievements are reported through the active platform (GooglePlayGames stand-in).
        public static void ShowAchievementsUI()
        {
            Debug.Log("Achievements:");
            foreach (KeyValuePair<string, double> a in GooglePlayGames.PlayGamesPlatform.Achievements)
                Debug.Log("  " + a.Key + " " + a.Value + "%");
        }
    }
}
