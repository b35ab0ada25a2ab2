using System;
using Xunit;

namespace Tests
{
    public class ServerTimeTests
    {
        // The request runs on the network in real time, while frames run as fast as they can.
        internal static void AnswerArrives(ServerTime.State before)
        {
            for (int i = 0; i < 250 && ServerTime.Instance.CurrentState == before; i++)
            {
                System.Threading.Thread.Sleep(20);
                UnityEngine.Engine.Frame();
            }
        }

        // The daily reward and the chips offer trust only the time server's answer: it is Okay with
        // the server's time, and Error when the server can't be reached.
        [Fact]
        public void ServerTimeIsOkayFromTheServerAndErrorWithoutIt()
        {
            Boot.ToGame();
            AnswerArrives(ServerTime.State.None);
            Assert.Equal(ServerTime.State.Okay, ServerTime.Instance.CurrentState);
            Assert.InRange(ServerTime.Instance.ServerTimeSeconds, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds());

            string url = Environment.GetEnvironmentVariable("SERVER_TIME_URL");
            Environment.SetEnvironmentVariable("SERVER_TIME_URL", "http://127.0.0.1:9/");
            try
            {
                ServerTime.Instance.StartCoroutine(ServerTime.Instance.GetServerTime());
                AnswerArrives(ServerTime.State.Okay);
                Assert.Equal(ServerTime.State.Error, ServerTime.Instance.CurrentState);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SERVER_TIME_URL", url);
            }
        }
    }
}
