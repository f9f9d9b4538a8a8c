// Stand-in for UnityGameFramework's WebRequestComponent (outside library, not served by NuGet): GET requests whose results come back as events.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using GameFramework;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// AddWebRequest fetches an http(s) URI with HttpClient, or reads a file:// URI or a file path
    /// (an asset path "Assets/..." from the folder that holds Assets/), off the player loop. This
    /// component's next Update waits for the requests started before it, so that each answer comes
    /// in the same simulated frame in every run, and fires WebRequestSuccessEventArgs or
    /// WebRequestFailureEventArgs through the EventComponent on its object or else the first one in
    /// the scene. A request still running when this component is destroyed reports nothing.
    /// </summary>
    public class WebRequestComponent : GameFrameworkComponent
    {
        private static readonly HttpClient httpClient = new HttpClient();
        private readonly ConcurrentQueue<(int serialId, string uri, object userData, byte[] bytes, string error)> finished =
            new ConcurrentQueue<(int, string, object, byte[], string)>();
        private readonly List<Task> running = new List<Task>();
        private int serialId;

        /// <summary>Starts the request and returns its serial id (SerialId of the result event).</summary>
        public int AddWebRequest(string webRequestUri, object userData = null)
        {
            if (string.IsNullOrEmpty(webRequestUri)) throw new GameFrameworkException("Web request uri is invalid.");
            int id = ++serialId;
            string local = Uri.TryCreate(webRequestUri, UriKind.Absolute, out Uri uri) && uri.IsFile ? uri.LocalPath
                : uri != null && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps) ? null
                : ResourceComponent.ResolvePath(webRequestUri);
            running.Add(Task.Run(async () =>
            {
                try
                {
                    byte[] bytes = local != null ? await File.ReadAllBytesAsync(local) : await Get(uri);
                    finished.Enqueue((id, webRequestUri, userData, bytes, null));
                }
                catch (Exception e)
                {
                    finished.Enqueue((id, webRequestUri, userData, null, e.Message));
                }
            }));
            return id;
        }

        private static async Task<byte[]> Get(Uri uri)
        {
            using (HttpResponseMessage response = await httpClient.GetAsync(uri))
            {
                if (!response.IsSuccessStatusCode) throw new HttpRequestException($"HTTP {(int)response.StatusCode} {response.ReasonPhrase}");
                return await response.Content.ReadAsByteArrayAsync();
            }
        }

        private void Update()
        {
            Task.WaitAll(running.ToArray());
            running.Clear();
            while (finished.TryDequeue(out var result))
            {
                EventComponent events = GetComponent<EventComponent>() ?? FindObjectOfType<EventComponent>();
                if (events == null)
                {
                    Debug.LogError($"Web request {result.serialId} '{result.uri}' finished but there is no EventComponent to report it.");
                    continue;
                }
                if (result.error == null) events.Fire(this, WebRequestSuccessEventArgs.Create(result.serialId, result.uri, result.bytes, result.userData));
                else events.Fire(this, WebRequestFailureEventArgs.Create(result.serialId, result.uri, result.error, result.userData));
            }
        }
    }
}
