// Stand-in for the Unity engine's WWW and WWWForm (UnityEngine): real HTTP requests made in the
// background with System.Net.Http (GET, or POST of a form). A request for one of the code's fixed server
// addresses (203.0.113.x) goes to the host and port of GAME_SERVER_URL instead, path and query kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static HttpClient s_Client = new HttpClient();
        static int s_InFlight;

        /// <summary>Requests sent and not yet answered (the host paces its frames to real time while there are any).</summary>
        internal static bool AnyInFlight { get { return System.Threading.Volatile.Read(ref s_InFlight) > 0; } }

        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        Texture2D m_Texture;

        public WWW(string url)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, ServerUrl(url));
            Send(request);
        }

        public WWW(string url, WWWForm form)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, ServerUrl(url));
            ByteArrayContent content = new ByteArrayContent(form.data);
            content.Headers.ContentType = MediaTypeHeaderValue.Parse(form.headers["Content-Type"]);
            request.Content = content;
            Send(request);
        }

        /// <summary>The address to call: the code's fixed server addresses become GAME_SERVER_URL's host.</summary>
        internal static string ServerUrl(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !uri.Host.StartsWith("203.0.113.")) return url;
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(server)) server = "http://127.0.0.1:8090";
            Uri serverUri = new Uri(server);
            UriBuilder b = new UriBuilder(uri);
            b.Scheme = serverUri.Scheme;
            b.Host = serverUri.Host;
            b.Port = serverUri.Port;
            return b.Uri.AbsoluteUri;
        }

        void Send(HttpRequestMessage request)
        {
            System.Threading.Interlocked.Increment(ref s_InFlight);
            Task.Run(delegate ()
            {
                try
                {
                    using (HttpResponseMessage response = s_Client.Send(request))
                    {
                        m_Bytes = response.Content.ReadAsByteArrayAsync().Result;
                        if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    // no answer: done with no bytes
                    m_Error = e.Message;
                }
                m_Done = true;
                System.Threading.Interlocked.Decrement(ref s_InFlight);
            });
        }

        public bool isDone { get { return m_Done; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
        public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes) : ""; } }
        /// <summary>Null, or why the request failed: no answer, or an answer with an error status.</summary>
        public string error { get { return m_Done ? m_Error : null; } }

        /// <summary>Lets the request go (the answer is kept by the managed arrays already handed out).</summary>
        public void Dispose()
        {
        }

        /// <summary>A blank texture of the downloaded PNG's size (1x1 when it is no PNG).</summary>
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null) m_Texture = Png.BlankTextureFor(bytes);
                return m_Texture;
            }
        }
    }

    /// <summary>A form posted as a browser posts one: url-encoded, or multipart/form-data once a file is in it.</summary>
    public class WWWForm
    {
        class Field
        {
            public string m_Name;
            public byte[] m_Value;
            public string m_FileName;
            public string m_MimeType;
        }

        List<Field> m_Fields = new List<Field>();
        bool m_HasBinary;
        string m_Boundary = "----WWWFormBoundary" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value)
        {
            Field f = new Field();
            f.m_Name = fieldName;
            f.m_Value = Encoding.UTF8.GetBytes(value == null ? "" : value);
            m_Fields.Add(f);
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            Field f = new Field();
            f.m_Name = fieldName;
            f.m_Value = contents;
            f.m_FileName = fileName;
            f.m_MimeType = mimeType;
            m_Fields.Add(f);
            m_HasBinary = true;
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = m_HasBinary ? "multipart/form-data; boundary=" + m_Boundary : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                if (!m_HasBinary)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (Field f in m_Fields)
                    {
                        if (sb.Length > 0) sb.Append('&');
                        sb.Append(Uri.EscapeDataString(f.m_Name)).Append('=').Append(Uri.EscapeDataString(Encoding.UTF8.GetString(f.m_Value)));
                    }
                    return Encoding.UTF8.GetBytes(sb.ToString());
                }
                MemoryStream s = new MemoryStream();
                foreach (Field f in m_Fields)
                {
                    StringBuilder head = new StringBuilder();
                    head.Append("--").Append(m_Boundary).Append("\r\n");
                    head.Append("Content-Disposition: form-data; name=\"").Append(f.m_Name).Append('"');
                    if (f.m_FileName != null) head.Append("; filename=\"").Append(f.m_FileName).Append('"');
                    head.Append("\r\n");
                    if (f.m_MimeType != null) head.Append("Content-Type: ").Append(f.m_MimeType).Append("\r\n");
                    head.Append("\r\n");
                    byte[] headBytes = Encoding.UTF8.GetBytes(head.ToString());
                    s.Write(headBytes, 0, headBytes.Length);
                    s.Write(f.m_Value, 0, f.m_Value.Length);
                    s.Write(Encoding.ASCII.GetBytes("\r\n"), 0, 2);
                }
                byte[] end = Encoding.ASCII.GetBytes("--" + m_Boundary + "--\r\n");
                s.Write(end, 0, end.Length);
                return s.ToArray();
            }
        }
    }
}
