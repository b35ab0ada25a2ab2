// Stand-in for Unity's UnityEngine.WWW: "jar:file://<apk>!/<entry>" reads the file <apk>/<entry>
// (the data folder stands for the APK) and "file://<path>" reads <path>, both at once; http(s) is
// a real GET on a background task, and yield return waits until it has finished.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly string file;
        private readonly Task<byte[]> request;
        private byte[] data;
        private string failure;
        private AssetBundle bundle;

        public WWW(string url)
        {
            if (url.StartsWith("http://", StringComparison.Ordinal) || url.StartsWith("https://", StringComparison.Ordinal))
            {
                request = Task.Run(() => Http.GetByteArrayAsync(url));
                return;
            }
            file = url.StartsWith("jar:file://", StringComparison.Ordinal) ? url.Substring(11).Replace("!/", "/")
                : url.StartsWith("file://", StringComparison.Ordinal) ? url.Substring(7)
                : url;
            try
            {
                data = File.ReadAllBytes(file);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                failure = e.Message;
            }
        }

        public override bool keepWaiting => request != null && !request.IsCompleted;

        // Null while running and after success; the reason after a failure.
        public string error
        {
            get
            {
                Finish();
                return failure;
            }
        }

        // The body as UTF-8 text; empty until it has arrived.
        public string text
        {
            get
            {
                Finish();
                return data == null ? "" : Encoding.UTF8.GetString(data);
            }
        }

        // The bundle over the read file; null after an error.
        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && file != null && error == null)
                {
                    bundle = new AssetBundle(file);
                }
                return bundle;
            }
        }

        private void Finish()
        {
            if (request != null && request.IsCompleted && data == null && failure == null)
            {
                if (request.IsCompletedSuccessfully)
                {
                    data = request.Result;
                }
                else
                {
                    failure = request.Exception?.GetBaseException().Message ?? "cancelled";
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
