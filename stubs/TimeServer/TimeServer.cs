// Stand-in for the game's online time server: a tiny HTTP server on loopback that answers every GET with the current Unix time in seconds, as plain text.
using System;
using System.Net;
using System.Text;
using System.Threading;

public static class TimeServer
{
    // Same setting and default as the game's ServerTime, so both sides meet without configuration.
    public const string UrlSetting = "SERVER_TIME_URL";
    public const string DefaultUrl = "http://127.0.0.1:18265/";

    private static HttpListener listener;
    private static Thread thread;

    // The address the game asks: the setting, else the default.
    public static string Url
    {
        get
        {
            string value = Environment.GetEnvironmentVariable(UrlSetting);
            return string.IsNullOrEmpty(value) ? DefaultUrl : value;
        }
    }

    // Starts listening at the root of Url's host and port; a second call while running does nothing,
    // and a port already in use is logged and left to whoever holds it.
    public static void Start()
    {
        if (listener != null)
        {
            return;
        }

        var uri = new Uri(Url);
        var server = new HttpListener();
        server.Prefixes.Add(uri.Scheme + "://" + uri.Host + ":" + uri.Port + "/");
        try
        {
            server.Start();
        }
        catch (HttpListenerException e)
        {
            // Another run on this machine may already serve the port; the game then asks that one.
            Console.Out.WriteLine("[TimeServer] not started at " + Url + ": " + e.Message);
            server.Close();
            return;
        }
        listener = server;

        thread = new Thread(() => Serve(server)) { IsBackground = true, Name = "TimeServer" };
        thread.Start();
    }

    public static void Stop()
    {
        if (listener == null)
        {
            return;
        }
        listener.Close();
        thread.Join();
        listener = null;
        thread = null;
    }

    private static void Serve(HttpListener server)
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = server.GetContext();
            }
            catch (HttpListenerException)
            {
                return;
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (InvalidOperationException)
            {
                return;
            }

            try
            {
                HttpListenerResponse response = context.Response;
                if (context.Request.HttpMethod == "GET")
                {
                    byte[] body = Encoding.ASCII.GetBytes(DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
                    response.StatusCode = 200;
                    response.ContentType = "text/plain";
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    response.StatusCode = 405;
                }
                response.Close();
            }
            catch (HttpListenerException)
            {
                // The client went away before the answer was written.
            }
        }
    }
}
