// Stand-in for the sign-in plug-in (namespace GooglePlayGames): activating it makes it the social
// platform; it signs a local player in at once and prints what it would report.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        bool signedIn;

        public static PlayGamesPlatform Activate()
        {
            var platform = new PlayGamesPlatform();
            Social.Active = platform;
            return platform;
        }

        public ILocalUser localUser => this;
        public bool authenticated => signedIn;

        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            Console.WriteLine("signed in");
            callback?.Invoke(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (signedIn) Console.WriteLine("achievement " + achievementID + " " + progress);
            callback?.Invoke(signedIn);
        }
    }
}
