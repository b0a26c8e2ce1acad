// Stand-in for the Unity engine's WWW and WWWForm (UnityEngine): a real HTTP request made with
// HttpClient on the thread pool; a coroutine that yields it waits until the request ends.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Only this int overload is here, while Unity's WWWForm also takes string fields.
        /// </summary>
        public void AddField(string fieldName, int i)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, i.ToString()));
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        volatile bool done;
        string resultText;
        string resultError;
        byte[] resultBytes;
        Texture2D tex;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response;
                    if (form != null)
                        response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    else
                        response = await client.GetAsync(url);
                    using (response)
                    {
                        resultBytes = await response.Content.ReadAsByteArrayAsync();
                        resultText = System.Text.Encoding.UTF8.GetString(resultBytes);
                        if (!response.IsSuccessStatusCode)
                            resultError = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    resultError = e is TaskCanceledException ? "Request timed out" : e.Message;
                }
                done = true;
            });
        }

        public override bool keepWaiting { get { return !done; } }

        public string text { get { return done ? resultText ?? "" : ""; } }

        public string error { get { return done ? resultError : null; } }

        /// <summary>
        /// The texture is built once and the same object is returned on every later read, while
        /// Unity's WWW makes a new Texture2D on each read.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                if (!done)
                    return null;
                if (tex == null)
                {
                    tex = new Texture2D(2, 2);
                    if (resultBytes != null)
                        tex.LoadImage(resultBytes);
                }
                return tex;
            }
        }

        public void Dispose()
        {
            resultBytes = null;
        }
    }
}
