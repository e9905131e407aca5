/*
 * Sends JSON POST requests through one shared HttpClient and hands each outcome to a callback.
 * Post starts PostRoutine on the coroutine controller. PostRoutine polls the send task, then the
 * body-read task, once per coroutine step, and calls the callback from inside the coroutine. A
 * request that fails before any response is reported as Timeout or NetworkError. Any response,
 * including a non-2xx one, reaches the callback with its text, bytes and headers.
 */
using System;
using System.Collections;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using BrataRen.Framework.CoroutineController;

namespace BrataRen.Framework.Http
{
    public enum HttpError
    {
        None,
        NetworkError,
        Timeout,
        ServerError
    }

    /// <summary>
    /// For Timeout and NetworkError, responseBytes and responseHeaders are null. On success,
    /// errorPayload is null.
    /// </summary>
    public delegate void HttpResponseHandler(string responseText, HttpError error, byte[] responseBytes,
        string errorPayload, HttpResponseHeaders responseHeaders);

    public interface IHttpAdapter
    {
        void Post(string url, byte[] body, HttpResponseHandler onResponse, bool compressed);
    }

    // No caller sends a compressed body, so the body always goes as it is.
    public class HttpAdapterUnityImpl : IHttpAdapter
    {
        private readonly ICoroutineController coroutineController;
        private readonly HttpClient client;

        public HttpAdapterUnityImpl(ICoroutineController coroutineController, float timeoutSeconds)
        {
            this.coroutineController = coroutineController;
            client = new HttpClient();
            // The timeout applies to every request this adapter sends. When it runs out,
            // PostAsync's task ends cancelled, and PostRoutine reports that as Timeout.
            client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);
        }

        public void Post(string url, byte[] body, HttpResponseHandler onResponse, bool compressed)
        {
            coroutineController.StartCoroutine(PostRoutine(url, body, onResponse));
        }

        private IEnumerator PostRoutine(string url, byte[] body, HttpResponseHandler onResponse)
        {
            // A null body is sent as an empty one, because ByteArrayContent throws on null.
            ByteArrayContent content = new ByteArrayContent(body ?? new byte[0]);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            Task<HttpResponseMessage> request = client.PostAsync(url, content);
            while (!request.IsCompleted)
            {
                yield return null;
            }
            if (request.Status != TaskStatus.RanToCompletion)
            {
                // Any cancellation counts as Timeout. Otherwise the innermost exception's message
                // is sent both as the text and as the payload.
                string message = request.IsCanceled ? "timeout" : request.Exception.GetBaseException().Message;
                onResponse(message, request.IsCanceled ? HttpError.Timeout : HttpError.NetworkError, null, message, null);
                yield break;
            }

            HttpResponseMessage response = request.Result;
            Task<byte[]> read = response.Content.ReadAsByteArrayAsync();
            while (!read.IsCompleted)
            {
                yield return null;
            }
            byte[] bytes = read.Result;
            string text = System.Text.Encoding.UTF8.GetString(bytes);
            // A non-2xx status becomes ServerError but still delivers the body, and its reason
            // phrase becomes errorPayload.
            HttpError error = response.IsSuccessStatusCode ? HttpError.None : HttpError.ServerError;
            onResponse(text, error, bytes, response.IsSuccessStatusCode ? null : response.ReasonPhrase, response.Headers);
        }
    }
}
