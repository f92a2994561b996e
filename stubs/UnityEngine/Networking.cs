// Stand-in for the Unity engine: a form POST over HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }
}

namespace UnityEngine.Experimental.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        string url;
        WWWForm form;

        // As in Unity 5, only a request that got no answer is an error.
        public bool isError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public static UnityWebRequest Post(string uri, WWWForm postData) => new UnityWebRequest { url = uri, form = postData };

        // The POST is answered within Send, so the simulated frames keep in step with it.
        public AsyncOperation Send()
        {
            try
            {
                using (HttpResponseMessage response = client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result)
                {
                    responseCode = (long)response.StatusCode;
                }
            }
            catch (Exception e)
            {
                isError = true;
                error = e.GetBaseException().Message;
            }

            return new AsyncOperation();
        }

        public void Dispose()
        {
        }
    }
}
