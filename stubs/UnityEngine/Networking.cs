// Unity 引擎的替身（不是 Unity）：WWW、WWWForm 和 UnityWebRequest，用 System.Net.Http 发真实的请求。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? ""));
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); }
        }
    }

    public class WWW : YieldInstruction, IDisposable
    {
        private readonly Task<UnityWebRequest> request;

        public WWW(string url) : this(url, null, null)
        {
        }

        //没有 postData 时是 GET，有时是表单 POST
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            request = UnityWebRequest.Send(postData == null ? HttpMethod.Get : HttpMethod.Post, url, postData, headers);
        }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        internal override bool keepWaiting
        {
            get { return !isDone; }
        }

        public string text
        {
            get { return request.Result.downloadHandler.text; }
        }

        public string error
        {
            get { return request.Result.error; }
        }

        public Texture2D texture
        {
            get { return new Texture2D(request.Result.downloadHandler.data); }
        }

        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data = new byte[0];

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }
    }

    public class UnityWebRequestAsyncOperation : YieldInstruction
    {
        internal Task<UnityWebRequest> task;

        public bool isDone
        {
            get { return task.IsCompleted; }
        }

        internal override bool keepWaiting
        {
            get { return !isDone; }
        }
    }

    public class UnityWebRequest
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        private static readonly HttpClient client = new HttpClient();
        private HttpMethod method;
        private string url;
        private byte[] form;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public Result result = Result.InProgress;
        public string error;
        public DownloadHandler downloadHandler = new DownloadHandler();

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { method = HttpMethod.Get, url = uri };
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            WWWForm form = new WWWForm();
            foreach (KeyValuePair<string, string> field in formFields)
            {
                form.AddField(field.Key, field.Value);
            }
            return new UnityWebRequest { method = HttpMethod.Post, url = uri, form = form.data };
        }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            return new UnityWebRequestAsyncOperation { task = Run(this) };
        }

        internal static Task<UnityWebRequest> Send(HttpMethod method, string url, byte[] form, Dictionary<string, string> headers)
        {
            UnityWebRequest request = new UnityWebRequest { method = method, url = url, form = form };
            foreach (KeyValuePair<string, string> header in headers ?? new Dictionary<string, string>())
            {
                request.SetRequestHeader(header.Key, header.Value);
            }
            return Run(request);
        }

        private static async Task<UnityWebRequest> Run(UnityWebRequest request)
        {
            HttpRequestMessage message = new HttpRequestMessage(request.method, request.url);
            if (request.form != null)
            {
                message.Content = new ByteArrayContent(request.form);
                message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            foreach (KeyValuePair<string, string> header in request.headers)
            {
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            try
            {
                HttpResponseMessage response = await client.SendAsync(message);
                request.downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                request.result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                request.error = response.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                request.result = Result.ConnectionError;
                request.error = e.Message;
            }
            return request;
        }
    }
}
