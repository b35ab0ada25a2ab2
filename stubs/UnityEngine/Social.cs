// Stand-in for Unity's UnityEngine.Social: the active social platform (a sign-in plug-in may
// replace it); by default a local one whose sign-in succeeds.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static Social()
        {
            Engine.OnReset += () => Active = new LocalPlatform();
        }

        public static ISocialPlatform Active { get; set; } = new LocalPlatform();

        public static ILocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }
    }
}
