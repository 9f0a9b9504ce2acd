// Stands in for the game's server (203.0.113.10/.16): answers the game's .php requests over HTTP on 127.0.0.1
// (the game's WWW stand-in sends the fixed addresses here through GAME_SERVER_URL) from what LevelStore holds.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServerStandIn
{
    public class GameServer
    {
        // the address the game knows its server by: map data and picture URLs are handed out under it
        public const string PublicUrl = "http://203.0.113.10";
        public const int DefaultPort = 8090;
        public const string Anonymous = "Anonymous";

        private readonly HttpListener m_Listener = new HttpListener();
        private readonly LevelStore m_Store;
        private Thread m_Thread;

        public string Url { get; private set; }
        public LevelStore Store { get { return m_Store; } }

        private GameServer(int port, string dataFolder)
        {
            m_Store = new LevelStore(dataFolder);
            Url = "http://127.0.0.1:" + port + "/";
            m_Listener.Prefixes.Add(Url);
        }

        /// <summary>The port of GAME_SERVER_URL, or the default one.</summary>
        public static int PortFromEnvironment()
        {
            string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            return string.IsNullOrEmpty(url) ? DefaultPort : new Uri(url).Port;
        }

        public static GameServer Start(int port, string dataFolder)
        {
            GameServer server = new GameServer(port, dataFolder);
            server.m_Listener.Start();
            server.m_Thread = new Thread(server.Serve);
            server.m_Thread.IsBackground = true;
            server.m_Thread.Start();
            return server;
        }

        public void Stop()
        {
            m_Listener.Close();
        }

        private void Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.TrimStart('/');
            Dictionary<string, byte[]> form = ReadForm(context.Request);
            Console.WriteLine(context.Request.HttpMethod + " /" + path);

            switch (path)
            {
                case "UploadLevel.php": UploadLevel(context, form); break;
                case "GetLevelList.php": GetLevelList(context, form); break;
                case "DownloadLevel.php": DownloadLevel(context, form); break;
                case "RateLevel.php": RateLevel(context, form); break;
                case "ReportLevel.php": ReportLevel(context, form); break;
                case "SubmitFeedback.php": SubmitFeedback(context, form); break;
                case "GetServerInfo.php": GetServerInfo(context, form); break;
                case "GetCreatorPayment.php": GetCreatorPayment(context, form); break;
                default:
                    if (path.StartsWith("levels/"))
                    {
                        SendFile(context, Path.Combine(m_Store.MapFolder, Path.GetFileName(path)), "application/octet-stream");
                    }
                    else if (path.StartsWith("images/"))
                    {
                        SendFile(context, Path.Combine(m_Store.ImageFolder, Path.GetFileName(path)), "image/png");
                    }
                    else
                    {
                        Send(context, 404, new byte[0], "text/plain");
                    }
                    break;
            }
        }

        //-----------
        // Requests
        //-----------
        private void UploadLevel(HttpListenerContext context, Dictionary<string, byte[]> form)
        {
            Dictionary<string, object> answer = new Dictionary<string, object>();
            byte[] mapData = Bytes(form, "map_data");
            if (mapData == null || mapData.Length == 0)
            {
                answer["success"] = false;
                answer["id"] = -1;
                answer["error"] = "No level data received";
            }
            else
            {
                LevelRecord level = m_Store.Upload(Int(form, "level_id"), Text(form, "name"), Text(form, "theme"),
                                                   Text(form, "creator"), Text(form, "platform"), Text(form, "show_creator") != "0",
                                                   Int(form, "flags"), mapData, Bytes(form, "map_image"));
                answer["success"] = true;
                answer["id"] = level.Id;
                answer["error"] = string.Empty;
            }
            SendJson(context, answer);
        }

        private void GetLevelList(HttpListenerContext context, Dictionary<string, byte[]> form)
        {
            List<int> ownedIds = new List<int>();
            string[] ids = Text(form, "owned_ids").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < ids.Length; ++i)
            {
                ownedIds.Add(int.Parse(ids[i], CultureInfo.InvariantCulture));
            }

            int total;
            List<LevelRecord> levels = m_Store.List(Text(form, "sort"), Text(form, "order") == "asc", Int(form, "page"), Int(form, "count"),
                                                    Text(form, "name"), Text(form, "owned") == "1", ownedIds, out total);

            List<object> list = new List<object>();
            for (int i = 0; i < levels.Count; ++i)
            {
                LevelRecord level = levels[i];
                Dictionary<string, object> item = new Dictionary<string, object>();
                item["id"] = level.Id;
                item["name"] = level.Name;
                item["creator"] = level.ShowCreator ? level.Creator : Anonymous;
                item["theme"] = level.Theme;
                item["flags"] = level.Flags;
                item["price"] = level.Price;
                item["rating"] = level.AverageRating;
                item["difficulty"] = level.AverageDifficulty;
                item["downloads"] = level.Downloads;
                item["map_url"] = PublicUrl + "/levels/" + level.MapFile;
                item["image_url"] = string.IsNullOrEmpty(level.ImageFile) ? string.Empty : PublicUrl + "/images/" + level.ImageFile;
                list.Add(item);
            }

            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["success"] = true;
            answer["total"] = total;
            answer["levels"] = list;
            SendJson(context, answer);
        }

        private void DownloadLevel(HttpListenerContext context, Dictionary<string, byte[]> form)
        {
            byte[] mapData = m_Store.Download(Int(form, "id"));
            if (mapData == null)
            {
                Send(context, 404, new byte[0], "application/octet-stream");
            }
            else
            {
                Send(context, 200, mapData, "application/octet-stream");
            }
        }

        private void RateLevel(HttpListenerContext context, Dictionary<string, byte[]> form)
        {
            LevelRecord level = m_Store.Rate(Int(form, "id"), Int(form, "rating"), Int(form, "difficulty"));
            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["success"] = level != null;
            if (level != null)
            {
                answer["rating"] = level.AverageRating;
                answer["difficulty"] = level.AverageDifficulty;
            }
            SendJson(context, answer);
        }

        private void ReportLevel(HttpListenerContext context, Dictionary<string, byte[]> form)
        {
            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["success"] = m_Store.Report(Int(form, "id"), Text(form, "reason"));
            SendJson(context, answer);
        }

        private void SubmitFeedback(HttpListenerContext context, Dictionary<string, byte[]> form)
        {
            m_Store.AddFeedback(Text(form, "message"));
            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["success"] = true;
            SendJson(context, answer);
        }

        private void GetServerInfo(HttpListenerContext context, Dictionary<string, byte[]> form)
        {
            CreatorStats stats = m_Store.GetCreatorStats(Text(form, "creator"), Text(form, "platform"));
            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["message"] = string.Format("{0} community levels, {1} downloads", m_Store.NumLevels, m_Store.NumDownloads);
            answer["level_num_created"] = stats.NumCreated;
            answer["level_num_downloads"] = stats.NumDownloads;
            answer["level_avg_price"] = stats.AveragePrice;
            answer["level_avg_rating"] = stats.AverageRating;
            answer["level_avg_difficulty"] = stats.AverageDifficulty;
            SendJson(context, answer);
        }

        private void GetCreatorPayment(HttpListenerContext context, Dictionary<string, byte[]> form)
        {
            int numDownloads;
            int payment = m_Store.CollectCreatorPayment(Text(form, "creator"), out numDownloads);
            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["payment"] = payment;
            answer["num_downloads"] = numDownloads;
            SendJson(context, answer);
        }

        //--------------------
        // Forms and answers
        //--------------------
        private static string Text(Dictionary<string, byte[]> form, string name)
        {
            byte[] value;
            return form.TryGetValue(name, out value) ? Encoding.UTF8.GetString(value) : string.Empty;
        }

        private static int Int(Dictionary<string, byte[]> form, string name)
        {
            int value;
            int.TryParse(Text(form, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return value;
        }

        private static byte[] Bytes(Dictionary<string, byte[]> form, string name)
        {
            byte[] value;
            return form.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>The fields of the query string and of a url-encoded or multipart body.</summary>
        private static Dictionary<string, byte[]> ReadForm(HttpListenerRequest request)
        {
            Dictionary<string, byte[]> form = new Dictionary<string, byte[]>();
            AddFields(form, request.QueryString);
            if (!request.HasEntityBody)
            {
                return form;
            }

            MemoryStream stream = new MemoryStream();
            request.InputStream.CopyTo(stream);
            byte[] body = stream.ToArray();
            string type = request.ContentType ?? string.Empty;
            int boundaryAt = type.IndexOf("boundary=");
            if (type.StartsWith("multipart/form-data") && boundaryAt >= 0)
            {
                ReadMultipart(form, body, type.Substring(boundaryAt + 9).Trim('"'));
            }
            else
            {
                AddFields(form, HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body)));
            }
            return form;
        }

        private static void AddFields(Dictionary<string, byte[]> form, NameValueCollection fields)
        {
            foreach (string key in fields.AllKeys)
            {
                if (key != null)
                {
                    form[key] = Encoding.UTF8.GetBytes(fields[key]);
                }
            }
        }

        private static void ReadMultipart(Dictionary<string, byte[]> form, byte[] body, string boundary)
        {
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            int at = IndexOf(body, delimiter, 0);
            while (at >= 0)
            {
                int partStart = at + delimiter.Length + 2;
                int next = IndexOf(body, delimiter, partStart);
                int dataStart = IndexOf(body, headerEnd, partStart);
                if (next < 0 || dataStart < 0 || dataStart > next)
                {
                    return;
                }
                string headers = Encoding.UTF8.GetString(body, partStart, dataStart - partStart);
                int nameAt = headers.IndexOf("name=\"");
                if (nameAt >= 0)
                {
                    nameAt += 6;
                    string name = headers.Substring(nameAt, headers.IndexOf('"', nameAt) - nameAt);
                    dataStart += headerEnd.Length;
                    byte[] data = new byte[Math.Max(0, next - 2 - dataStart)];
                    Array.Copy(body, dataStart, data, 0, data.Length);
                    form[name] = data;
                }
                at = next;
            }
        }

        private static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            for (int i = Math.Max(0, start); i <= data.Length - pattern.Length; ++i)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    ++j;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }

        private static void SendJson(HttpListenerContext context, Dictionary<string, object> answer)
        {
            Send(context, 200, Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer)), "application/json");
        }

        private static void SendFile(HttpListenerContext context, string path, string contentType)
        {
            if (File.Exists(path))
            {
                Send(context, 200, File.ReadAllBytes(path), contentType);
            }
            else
            {
                Send(context, 404, new byte[0], contentType);
            }
        }

        private static void Send(HttpListenerContext context, int status, byte[] body, string contentType)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
