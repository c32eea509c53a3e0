// Stand-in for Unity's WWW and AssetBundle. new WWW(url) starts a real HTTP GET (or a file read
// for file:// addresses) on a background task at once, so the frame loop never waits; a coroutine
// that yields it resumes once it is done. No address is kept here: the callers give the URL.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable, IEngineWait
    {
        private static readonly TimeSpan timeout = TimeSpan.FromSeconds(10);
        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private volatile bool done;
        private volatile bool disposed;
        private byte[] data = new byte[0];
        private string failure;
        private Encoding encoding;
        private long received;
        private long expected = -1;

        public WWW(string url)
        {
            cancel.CancelAfter(timeout);
            Task.Run(() => Fetch(url));
        }

        // Null while downloading and on success; the message on failure or a non-success status.
        public string error
        {
            get { return done ? failure : null; }
        }

        public string text
        {
            get { return done ? TextAsset.DecodeText(data, encoding) : ""; }
        }

        // A new texture from the downloaded PNG or JPEG bytes on each call, as Unity does; it stays
        // the blank 2x2 texture while downloading or when the bytes are no image.
        public Texture2D texture
        {
            get
            {
                Texture2D result = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                if (done && data.Length > 0)
                {
                    result.LoadImage(data);
                }
                return result;
            }
        }

        // Unity's bundle format cannot be read here, so no download is a bundle: as Unity does for
        // bytes that are no bundle, it logs the error and answers null.
        public AssetBundle assetBundle
        {
            get
            {
                if (done && failure == null)
                {
                    Debug.LogError("WWW.assetBundle: the downloaded data is not an AssetBundle that can be read here");
                }
                return null;
            }
        }

        bool IEngineWait.KeepWaiting
        {
            get { return !done; }
        }

        // Stops a download still running; it then ends with an error.
        public void Dispose()
        {
            disposed = true;
            try
            {
                cancel.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private async Task Fetch(string url)
        {
            try
            {
                Uri uri = MakeUri(url);
                if (uri.IsFile)
                {
                    data = await File.ReadAllBytesAsync(uri.LocalPath, cancel.Token);
                }
                else
                {
                    await Download(uri);
                }
            }
            catch (OperationCanceledException)
            {
                failure = disposed ? "Aborted" : "Request timeout";
            }
            catch (Exception ex)
            {
                failure = ex.InnerException != null && !ex.Message.Contains(ex.InnerException.Message)
                    ? ex.Message + " (" + ex.InnerException.Message + ")"
                    : ex.Message;
            }
            finally
            {
                cancel.Dispose();
                done = true;
            }
        }

        private static Uri MakeUri(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentException("empty URL");
            }
            // An address without a scheme ("host/path") is taken as http, as the player does.
            string full = url.Contains("://") ? url : "http://" + url;
            Uri uri;
            if (!Uri.TryCreate(full, UriKind.Absolute, out uri))
            {
                throw new ArgumentException("malformed URL: " + url);
            }
            return uri;
        }

        private async Task Download(Uri uri)
        {
            using (HttpResponseMessage response = await client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
            {
                long? length = response.Content.Headers.ContentLength;
                if (length.HasValue)
                {
                    Interlocked.Exchange(ref expected, length.Value);
                }
                string charset = response.Content.Headers.ContentType != null ? response.Content.Headers.ContentType.CharSet : null;
                if (!string.IsNullOrEmpty(charset))
                {
                    try
                    {
                        encoding = Encoding.GetEncoding(charset.Trim('"'));
                    }
                    catch (ArgumentException)
                    {
                        encoding = null;
                    }
                }
                using (Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token))
                using (MemoryStream body = new MemoryStream())
                {
                    byte[] buffer = new byte[16384];
                    int count;
                    while ((count = await stream.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
                    {
                        body.Write(buffer, 0, count);
                        Interlocked.Add(ref received, count);
                    }
                    data = body.ToArray();
                }
                if (!response.IsSuccessStatusCode)
                {
                    failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
        }
    }

    // Unity's downloaded asset bundle. No bundle can be read here (WWW.assetBundle answers null), so
    // none holds an asset.
    public sealed class AssetBundle : Object
    {
        private AssetBundle()
        {
        }

        public Object mainAsset
        {
            get { return null; }
        }
    }
}
