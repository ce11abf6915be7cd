// Stand-in for Unity's WWW: a file:// URL is read at once into text and bytes; any other URL ends
// with an error, as on a device that is offline.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        byte[] data = new byte[0];
        Texture2D textureField;

        public WWW(string url)
        {
            this.url = url;
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                try { data = File.ReadAllBytes(new Uri(url).LocalPath); }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is UriFormatException) { error = e.Message; }
            }
            else error = "Cannot resolve destination host";
        }

        public string url { get; }
        /// <summary>Null when the request succeeded.</summary>
        public string error { get; }
        public bool isDone => true;
        public override bool keepWaiting => !isDone;
        public byte[] bytes => data;
        public string text => System.Text.Encoding.UTF8.GetString(data);
        /// <summary>The downloaded image; a blank texture named after the URL, as the art is not decoded.</summary>
        public Texture2D texture => textureField ??= new Texture2D(1, 1) { name = url };

        public void Dispose() { }
    }
}
