// Stand-in for Unity's UnityEngine.SocialPlatforms: the platform and local-user interfaces, and a
// local platform whose sign-in succeeds and which logs reported scores.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportScore(long score, string board, Action<bool> callback);
    }

    public class LocalPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;

        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback?.Invoke(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.Out.WriteLine("[Social] score " + score + " to " + board);
            callback?.Invoke(true);
        }
    }
}
