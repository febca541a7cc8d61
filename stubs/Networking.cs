// Stand-in for Unity's web classes (WWW, WWWForm, UnityWebRequest): real requests, done when they are made.
// A path or file:// is read from disk; http(s) goes through HttpClient, but only to an origin that
// Web.origins maps to this machine: any other fails at once, as if offline.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    public static class Web
    {
        // The setting: the code's fixed origins and the server on 127.0.0.1 that stands in for each.
        public static Dictionary<string, string> origins = new Dictionary<string, string>();
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        internal static byte[] Fetch(string url, WWWForm form, out string error)
        {
            error = null;
            try
            {
                if (!url.Contains("://") || url.StartsWith("file://"))
                {
                    return File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
                }
                string origin = origins.Keys.FirstOrDefault(o => url.StartsWith(o));
                if (origin == null || !new Uri(origins[origin]).IsLoopback)
                {
                    throw new HttpRequestException("Cannot resolve destination host");
                }
                string target = origins[origin] + url.Substring(origin.Length);
                HttpResponseMessage response = form == null ? client.GetAsync(target).Result : client.PostAsync(target, new FormUrlEncodedContent(form.fields)).Result;
                return response.Content.ReadAsByteArrayAsync().Result;
            }
            catch (Exception e)
            {
                error = (e.InnerException ?? e).Message;
                Debug.Log("[Web] " + url + ": " + error);
                return new byte[0];
            }
        }
    }

    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public class WWW : YieldInstruction, IDisposable
    {
        public byte[] bytes;
        public string error;

        public WWW(string url)
        {
            bytes = Web.Fetch(url, null, out error);
        }

        public bool isDone
        {
            get { return true; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            get { return new Texture2D { data = bytes }; }
        }

        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public DownloadHandler downloadHandler = new DownloadHandler();
        public string error;
        public bool isDone;
        string url;
        WWWForm form;

        public static UnityWebRequest Post(string uri, WWWForm postData)
        {
            return new UnityWebRequest { url = uri, form = postData };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            downloadHandler.text = System.Text.Encoding.UTF8.GetString(Web.Fetch(url, form, out error));
            isDone = true;
            return new UnityWebRequestAsyncOperation();
        }

        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : YieldInstruction
    {
    }

    public class DownloadHandler
    {
        public string text;
    }
}
