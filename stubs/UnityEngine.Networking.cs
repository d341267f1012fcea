// Stand-in for Unity's web requests (UnityEngine.Networking): the request is real, http and https
// through HttpClient, file:// read from disk as Unity does; the coroutine waiting on it goes on once done.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly string url;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public bool isNetworkError;
        public bool isHttpError;
        public string error;

        private UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    var uri = new Uri(url);
                    if (uri.IsFile)
                        downloadHandler.text = File.ReadAllText(uri.LocalPath);
                    else
                    {
                        var response = await client.GetAsync(uri);
                        // As in Unity, a status of 400 or more is an HTTP error, and the body is still read
                        isHttpError = (int)response.StatusCode >= 400;
                        if (isHttpError)
                            error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        downloadHandler.text = await response.Content.ReadAsStringAsync();
                    }
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.Message;
                }
                operation.isDone = true;
            });
            return operation;
        }

        public void Dispose()
        {
        }
    }
}
