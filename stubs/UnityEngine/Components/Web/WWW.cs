// Stand-in for UnityEngine's WWW (engine not available): real HTTP through HttpClient, completed in the background;
// file:// URLs read the file. A coroutine that yields it resumes once it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>A web or file request: started when made, done when the answer (or an error) is in.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private volatile bool m_Done;
        private Task m_Request;
        private byte[] m_Bytes = new byte[0];
        private string m_Error;
        private Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();

        public WWW(string url) : this(url, (byte[])null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            if (url != null && url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                ReadFile(url);
            }
            else if (url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
            {
                m_Request = Task.Run(() => SendAsync(url, postData, headers));
            }
            else
            {
                Finish(null, "Unsupported URL: " + url);
            }
        }

        public string url { get; private set; }

        public bool isDone { get { return m_Done; } }

        /// <summary>
        /// Here progress is only ever 0 or 1, whereas Unity's WWW reports intermediate download
        /// progress between them.
        /// </summary>
        public float progress { get { return m_Done ? 1f : 0f; } }

        /// <summary>Null when the request succeeded; otherwise the error, e.g. "404 Not Found".</summary>
        public string error { get { return m_Done ? m_Error : null; } }

        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }

        public string text
        {
            get
            {
                byte[] data = bytes;
                int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, start, data.Length - start);
            }
        }

        /// <summary>The answer as a texture (its size taken from PNG data; 8x8 otherwise).</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D result = new Texture2D(8, 8);
                result.LoadImage(bytes);
                return result;
            }
        }

        /// <summary>A bundle for the answer (it holds no assets in the stand-in); null after an error.</summary>
        public AssetBundle assetBundle
        {
            get { return m_Done && m_Error == null ? AssetBundle.Create(Path.GetFileNameWithoutExtension(url)) : null; }
        }

        /// <summary>While the answer is out, each frame that waits for it lasts up to 1/60 s of real time.</summary>
        public override bool keepWaiting
        {
            get
            {
                if (!m_Done && m_Request != null)
                {
                    m_Request.Wait(TimeSpan.FromSeconds(1.0 / 60));
                }
                return !m_Done;
            }
        }

        /// <summary>The answer as a clip named after the file; its length from WAV data, else 1 s. Null after an error.</summary>
        public AudioClip GetAudioClip()
        {
            if (!m_Done || m_Error != null)
            {
                return null;
            }
            string name = Path.GetFileNameWithoutExtension(url);
            byte[] data = m_Bytes;
            if (data.Length >= 44 && Encoding.ASCII.GetString(data, 0, 4) == "RIFF" && Encoding.ASCII.GetString(data, 8, 4) == "WAVE")
            {
                int channels = BitConverter.ToInt16(data, 22);
                int frequency = BitConverter.ToInt32(data, 24);
                int bits = BitConverter.ToInt16(data, 34);
                int frame = Math.Max(1, channels * bits / 8);
                int offset = 12;
                while (offset + 8 <= data.Length)
                {
                    string chunk = Encoding.ASCII.GetString(data, offset, 4);
                    int size = BitConverter.ToInt32(data, offset + 4);
                    if (chunk == "data")
                    {
                        // Only the WAV header shape is used, and no sample data is copied into the
                        // clip, unlike Unity, which decodes the audio. For example, a stereo
                        // 16-bit file gives a frame of 2 * 16 / 8 = 4 bytes, so a data chunk of
                        // 176400 bytes becomes 44100 samples.
                        return AudioClip.Create(name, size / frame, channels, frequency, false);
                    }
                    offset += 8 + Math.Max(0, size);
                }
            }
            // Data that is not WAV is not decoded. It always becomes a silent mono clip of 44100
            // samples at 44100 Hz, which is 1 s long.
            return AudioClip.Create(name, 44100, 1, 44100, false);
        }

        /// <summary>
        /// This does nothing here, so a request already sent keeps running. Unity's Dispose aborts
        /// the download.
        /// </summary>
        public void Dispose()
        {
        }

        private void ReadFile(string fileUrl)
        {
            string path = fileUrl.Substring(5);
            while (path.StartsWith("//"))
            {
                path = path.Substring(1);
            }
            path = Uri.UnescapeDataString(path);
            try
            {
                Finish(File.ReadAllBytes(path), null);
            }
            catch (Exception e)
            {
                Finish(null, "Cannot open file " + path + ": " + e.Message);
            }
        }

        private async Task SendAsync(string address, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, address))
                {
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                    }
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> header in headers)
                        {
                            if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
                            {
                                request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                            }
                            else
                            {
                                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                            }
                        }
                    }
                    using (HttpResponseMessage response = await s_Client.SendAsync(request).ConfigureAwait(false))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        Dictionary<string, string> received = new Dictionary<string, string>();
                        foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
                        {
                            received[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                        }
                        foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
                        {
                            received[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                        }
                        m_ResponseHeaders = received;
                        string failure = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                        Finish(body, failure);
                    }
                }
            }
            catch (Exception e)
            {
                Finish(null, e.InnerException != null ? e.InnerException.Message : e.Message);
            }
        }

        private void Finish(byte[] data, string failure)
        {
            m_Bytes = data ?? new byte[0];
            m_Error = failure;
            m_Done = true;
        }
    }
}
