// Stand-in for the Unity engine's WWW web requests, written so the game's scripts run without Unity: real HTTP.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task task;
        byte[] data = new byte[0];
        string failure;

        public WWW(string url) : this(url, null)
        {
        }

        // With a form: POST application/x-www-form-urlencoded; else GET.
        public WWW(string url, WWWForm form)
        {
            task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage r = form == null
                        ? await client.GetAsync(url)
                        : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    data = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode)
                        failure = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
            });
        }

        public bool isDone => task.IsCompleted;
        public string error => isDone ? failure : null;
        public byte[] bytes => data;
        public string text => Encoding.UTF8.GetString(data);
        public Texture2D texture => new Texture2D { name = "", data = data };

        /// <summary>
        /// Dispose leaves the request running here, unlike Unity's WWW, which aborts it.
        /// </summary>
        public void Dispose()
        {
        }

        internal void Wait() => task.Wait(TimeSpan.FromSeconds(15));
    }

    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }
}
