// Stand-in for the game's servers (the ad server at https://ads.example and the offerwall's task server):
// one small HTTP server on 127.0.0.1 that answers what the game asks of them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine
{
    public class GameServer
    {
        public string url;
        public List<string> received = new List<string>();
        readonly int advNum;
        readonly string[] devices;
        readonly HttpListener listener = new HttpListener();

        // advNum: the levels between level-pass ads; devices: the offerwall's known devices.
        public GameServer(int advNum, params string[] devices)
        {
            this.advNum = advNum;
            this.devices = devices;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add(url + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                Dictionary<string, string> form = body.Split('&', StringSplitOptions.RemoveEmptyEntries)
                    .Select(pair => pair.Split('=')).ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p.Length > 1 ? p[1] : ""));
                string answer = Answer(context.Request.Url.AbsolutePath, form);
                lock (received)
                {
                    received.Add(context.Request.Url.PathAndQuery + " " + body + " -> " + answer);
                }
                Console.WriteLine("[server] " + context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + body + " -> " + answer);
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(answer);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        string Answer(string path, Dictionary<string, string> form)
        {
            switch (path)
            {
                case "/xiaopao/getAdvNum":
                    return advNum.ToString();
                case "/task/completeTheTask":
                    bool complete = new[] { "gameId", "deviceInfo", "taskId" }.All(k => form.TryGetValue(k, out string v) && v != "");
                    return complete && devices.Contains(form["deviceInfo"]) ? "succeed" : "failed";
                case "/xiaopao/gameInfo":
                    return "succeed";
                default:
                    return "failed";
            }
        }

        public void Stop()
        {
            listener.Close();
        }
    }
}
