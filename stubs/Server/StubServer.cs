// Stand-in for the game's web server (telemetry) and licence server (not available): HttpListener on 127.0.0.1 only.
// Licence routes always refuse; telemetry routes accept and log one line each; anything else is 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs.Server
{
    /// <summary>
    /// Answers the routes the game calls. Each handled request becomes one line "&lt;route&gt; name=value ...",
    /// kept in Lines and written to the output given (if any).
    /// </summary>
    public sealed class StubServer : IDisposable
    {
        /// <summary>The invite-code check answer: XYResult with a non-zero Code, which LSerialNumber reads as CheckError.</summary>
        public const string SerialNumberRefusal = "{\"Code\":1,\"Message\":\"refused\"}";

        /// <summary>The check-code answer: a ServiceReturn holding false, which Page_CheckCode reads as a wrong code (ui_60).</summary>
        public const string AppCheckRefusal = "{\"IsSucceed\":true,\"Data\":[{\"Key\":\"[default]\",\"Value\":false}],\"Message\":null}";

        private static readonly string[] s_TelemetryRoutes =
        {
            "OperationalInfo/Operating",
            "Stat/SetIntStat",
            "Stat/SetFloatStat",
            "Stat/SetStringStat",
            "Visit/VisitLog",
        };

        private readonly TextWriter m_Output;
        private readonly List<string> m_Lines = new List<string>();
        private readonly object m_Lock = new object();
        private HttpListener m_Listener;
        private Task m_Loop;

        public StubServer() : this(null)
        {
        }

        public StubServer(TextWriter output)
        {
            m_Output = output;
        }

        /// <summary>The port listened on (the one chosen when Start was given 0).</summary>
        public int Port { get; private set; }

        /// <summary>"http://127.0.0.1:&lt;port&gt;/".</summary>
        public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

        /// <summary>A copy of the lines so far.</summary>
        public IReadOnlyList<string> Lines
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Lines.ToArray();
                }
            }
        }

        /// <summary>Starts listening on 127.0.0.1:port; port 0 picks a free one.</summary>
        public void Start(int port)
        {
            if (m_Listener != null)
            {
                throw new InvalidOperationException("Already started.");
            }
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            m_Listener = new HttpListener();
            m_Listener.Prefixes.Add(BaseUrl);
            m_Listener.Start();
            HttpListener listener = m_Listener;
            m_Loop = Task.Run(() => Loop(listener));
        }

        /// <summary>Stops listening; safe to call more than once.</summary>
        public void Stop()
        {
            HttpListener listener = m_Listener;
            m_Listener = null;
            if (listener == null)
            {
                return;
            }
            try
            {
                listener.Stop();
                listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
            try
            {
                m_Loop.Wait(2000);
            }
            catch (AggregateException)
            {
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private async Task Loop(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                HttpListenerRequest request = context.Request;
                string rawUrl = request.RawUrl ?? "/";
                int queryStart = rawUrl.IndexOf('?');
                string path = queryStart >= 0 ? rawUrl.Substring(0, queryStart) : rawUrl;
                string query = queryStart >= 0 ? rawUrl.Substring(queryStart + 1) : "";
                string route = NormaliseRoute(path);

                List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
                ParseUrlEncoded(query, parameters);
                if (request.HasEntityBody)
                {
                    string body;
                    using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                    string contentType = request.ContentType ?? "";
                    if (contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                    {
                        ParseUrlEncoded(body, parameters);
                    }
                }

                if (Is(route, "SerialNumber/Check"))
                {
                    Write("SerialNumber/Check", parameters);
                    Answer(context.Response, 200, "application/json; charset=utf-8", SerialNumberRefusal);
                    return;
                }
                if (Is(route, "App/Check"))
                {
                    Write("App/Check", parameters);
                    Answer(context.Response, 200, "application/json; charset=utf-8", AppCheckRefusal);
                    return;
                }
                foreach (string telemetry in s_TelemetryRoutes)
                {
                    if (Is(route, telemetry))
                    {
                        Write(telemetry, parameters);
                        Answer(context.Response, 200, "text/plain; charset=utf-8", "ok");
                        return;
                    }
                }
                Answer(context.Response, 404, "text/plain; charset=utf-8", "not found");
            }
            catch (Exception)
            {
                try
                {
                    context.Response.Abort();
                }
                catch (Exception)
                {
                }
            }
        }

        private static string NormaliseRoute(string path)
        {
            string decoded = Uri.UnescapeDataString(path);
            string[] parts = decoded.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            return string.Join("/", parts);
        }

        private static bool Is(string route, string name)
        {
            return string.Equals(route, name, StringComparison.OrdinalIgnoreCase);
        }

        private static void ParseUrlEncoded(string text, List<KeyValuePair<string, string>> into)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int equals = pair.IndexOf('=');
                string name = equals >= 0 ? pair.Substring(0, equals) : pair;
                string value = equals >= 0 ? pair.Substring(equals + 1) : "";
                into.Add(new KeyValuePair<string, string>(Decode(name), Decode(value)));
            }
        }

        private static string Decode(string text)
        {
            try
            {
                return Uri.UnescapeDataString(text.Replace('+', ' '));
            }
            catch (Exception)
            {
                return text;
            }
        }

        private void Write(string route, List<KeyValuePair<string, string>> parameters)
        {
            StringBuilder line = new StringBuilder(route);
            foreach (KeyValuePair<string, string> parameter in parameters)
            {
                line.Append(' ').Append(OneLine(parameter.Key)).Append('=').Append(OneLine(parameter.Value));
            }
            string text = line.ToString();
            lock (m_Lock)
            {
                m_Lines.Add(text);
                if (m_Output != null)
                {
                    m_Output.WriteLine(text);
                    m_Output.Flush();
                }
            }
        }

        private static string OneLine(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static void Answer(HttpListenerResponse response, int status, string contentType, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
