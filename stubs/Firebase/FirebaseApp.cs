// Stand-in for Firebase's FirebaseApp and the editor helper that sets the database URL: dependencies are always available.
namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public sealed class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();

        internal string DatabaseUrl;

        public static SyncTask<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return new SyncTask<DependencyStatus>(() => DependencyStatus.Available);
        }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string url)
        {
            app.DatabaseUrl = url;
        }
    }
}
