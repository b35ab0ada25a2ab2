// Stand-in for Firebase Auth: signing in with a credential gives a user whose id is stable for that credential.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Firebase.Auth
{
    public class Credential
    {
        internal readonly string Provider;
        internal readonly string Token;

        internal Credential(string provider, string token)
        {
            Provider = provider;
            Token = token;
        }
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken)
        {
            return new Credential("facebook.com", accessToken);
        }
    }

    public sealed class FirebaseUser
    {
        public string UserId { get; }

        internal FirebaseUser(string userId)
        {
            UserId = userId;
        }
    }

    public sealed class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

        public SyncTask<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            return new SyncTask<FirebaseUser>(() =>
            {
                if (credential == null || string.IsNullOrEmpty(credential.Token))
                    throw new ArgumentException("The credential has no token.");

                // The uid comes from the provider and token here, while real Firebase assigns it
                // on the server and keeps it for the account.
                byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(credential.Provider + ":" + credential.Token));
                return new FirebaseUser(Convert.ToHexString(hash).Substring(0, 28));
            });
        }
    }
}
