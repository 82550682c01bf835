// Stands in for the program's own backend (do.aspx): answers the services and actions the client posts
// (form fields service, action, param1..n) from one SQLite file in a data folder; ImportStocks.aspx takes the
// opening stock imported from Excel (Api.ImportStocks), KuaiShouApi.aspx relays Kuaishou's compliance logs, help/
// the Excel import templates. Run as "mono Server.exe <port> <dataDir> [settings.json [seed.json]]"; it listens on
// http://127.0.0.1:<port>/.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    // An error reply in the form Utility.ParseError reads: {"Error":"NN","Message":"..."}.
    class Fail : Exception
    {
        public string Code;
        public bool Keep;   // the work done before it stays
        public Fail(string code, string message) : base(message) { Code = code; }
    }

    // A plain 200 reply whose work is rolled back (an audit refused with a StockError).
    class Refuse : Exception
    {
        public string Body;
        public Refuse(object body) : base("refused") { Body = Api.Text(body); }
    }

    static class Program
    {
        static readonly Dictionary<string, string> sessions = new Dictionary<string, string>();

        static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Server.exe <port> <dataDir> [settings.json]");
                Environment.Exit(2);
            }
            Api.DataDir = args[1];
            Db.Open(args[1]);
            if (args.Length > 2 && args[2].Length > 0)
            {
                // System settings given at start (a JSON object of key: value), e.g. the platform stand-ins' addresses.
                Db.Begin();
                foreach (JProperty p in Api.Parse(File.ReadAllText(args[2])).Properties()) Api.PutSetting(p.Name, (string)p.Value);
                Db.Commit();
            }
            if (args.Length > 3)
            {
                // Data the program only reads, given at start: {"RechargeRecords":[...]}, which replace those kept.
                Db.Begin();
                Api.PutRechargeRecords((JArray)Api.Parse(File.ReadAllText(args[3]))["RechargeRecords"]);
                Db.Commit();
            }
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("Server listening on http://127.0.0.1:" + args[0] + "/do.aspx");
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try
                {
                    Handle(ctx);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
            }
        }

        static void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            string body;
            string type = "text/plain; charset=utf-8";
            string path = req.Url.AbsolutePath;
            if (path.StartsWith("/MobanBg/") || path.StartsWith("/Data/"))
            {
                // Express template backgrounds the client uploaded (Small/ is the same picture), and files the backend
                // hands out for download, shipped beside it (the 微商 helper's area map).
                bool image = path.StartsWith("/MobanBg/");
                string file = image ? Path.Combine(Api.DataDir, "MobanBg", Path.GetFileName(path)) : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", Path.GetFileName(path));
                byte[] content = File.Exists(file) ? File.ReadAllBytes(file) : null;
                ctx.Response.StatusCode = content == null ? 404 : 200;
                ctx.Response.ContentType = image ? "image/jpeg" : "application/octet-stream";
                if (content != null) ctx.Response.OutputStream.Write(content, 0, content.Length);
                ctx.Response.Close();
                return;
            }
            if (path.StartsWith("/help/"))
            {
                // The Excel import templates (DlgImportExcel's 下载模板).
                byte[] workbook = Api.Template(Path.GetFileName(path));
                ctx.Response.StatusCode = workbook == null ? 404 : 200;
                ctx.Response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                if (workbook != null) ctx.Response.OutputStream.Write(workbook, 0, workbook.Length);
                ctx.Response.Close();
                return;
            }
            bool doPage = path.EndsWith("/do.aspx", StringComparison.OrdinalIgnoreCase);
            if (path.EndsWith("/DYOrderDecrypt.aspx", StringComparison.OrdinalIgnoreCase))
            {
                body = Api.DecryptPage();
                type = "text/html; charset=utf-8";
            }
            else if (path.EndsWith("/KuaiShouApi.aspx", StringComparison.OrdinalIgnoreCase))
            {
                body = Api.KuaiShouApi(new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd());
                type = "application/json; charset=utf-8";
            }
            else if (!doPage && !path.EndsWith("/ImportStocks.aspx", StringComparison.OrdinalIgnoreCase))
            {
                ctx.Response.StatusCode = 404;
                body = "not found";
            }
            else
            {
                string text = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
                NameValueCollection form = HttpUtility.ParseQueryString(text, Encoding.UTF8);
                form.Add(req.QueryString);
                // ImportStocks.aspx (opening stock from Excel) is a page of its own, signed in as do.aspx is.
                body = Dispatch(doPage ? form["service"] + "_" + form["action"] : "ImportStocks", form, req, ctx.Response);
            }
            byte[] data = Encoding.UTF8.GetBytes(body);
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = data.Length;
            ctx.Response.OutputStream.Write(data, 0, data.Length);
            ctx.Response.Close();
        }

        static string Dispatch(string name, NameValueCollection form, HttpListenerRequest req, HttpListenerResponse resp)
        {
            MethodInfo m = typeof(Api).GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            // The User-Agent is DranoNo/<version>/<SID>[/<UserId>]: a session is found by cookie, else by the SID.
            string[] ua = (req.UserAgent ?? string.Empty).Split('/');
            string machine = ua.Length > 2 ? "ua:" + ua[2] : null;
            Cookie cookie = req.Cookies["SID"];
            string userId = null;
            if (cookie != null)
            {
                sessions.TryGetValue(cookie.Value, out userId);
            }
            if (userId == null && machine != null)
            {
                sessions.TryGetValue(machine, out userId);
            }
            Api api = new Api { Form = form, Client = req.RemoteEndPoint.Address.ToString(), Host = req.Url.Authority };
            Db.Begin();
            try
            {
                if (m == null)
                {
                    throw new Fail("51", "无效的操作：" + form["service"] + "." + form["action"]);
                }
                if (userId != null)
                {
                    api.User = Db.Get("User", long.Parse(userId));
                }
                if (api.User == null && name != "SecurityService_Login" && name != "SecurityService_GetTime" && name != "SecurityService_SendErrorReport" && name != "SecurityService_Register")
                {
                    throw new Fail("11", "用户未登录或登录已超时，请重新登录");
                }
                string reply = Api.Text(m.Invoke(api, null));
                Db.Commit();
                if (name == "SecurityService_Login")
                {
                    string token = Guid.NewGuid().ToString("N");
                    sessions[token] = (string)api.User["UserId"];
                    if (machine != null)
                    {
                        sessions[machine] = (string)api.User["UserId"];
                    }
                    resp.AppendCookie(new Cookie("SID", token, "/"));
                }
                else if (name == "SecurityService_Logout")
                {
                    if (cookie != null) sessions.Remove(cookie.Value);
                    if (machine != null) sessions.Remove(machine);
                }
                return reply;
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                if (inner is Fail && ((Fail)inner).Keep) Db.Commit();
                else Db.Rollback();
                if (inner is Refuse)
                {
                    return ((Refuse)inner).Body;
                }
                Fail f = inner as Fail ?? new Fail(inner is JsonException || inner is FormatException ? "51" : "40", inner.Message);
                if (!(inner is Fail))
                {
                    Console.Error.WriteLine(name + ": " + inner);
                }
                return Api.Text(new JObject { ["Error"] = f.Code, ["Message"] = f.Message });
            }
        }
    }

    // The data: one table of entities stored as JSON (kind, id), a sequence per kind.
    static class Db
    {
        static SQLiteConnection conn;
        static SQLiteTransaction tran;

        public static void Open(string dir)
        {
            Directory.CreateDirectory(dir);
            conn = new SQLiteConnection("Data Source=" + Path.Combine(dir, "server.db"));
            conn.Open();
            Exec("CREATE TABLE IF NOT EXISTS ent(kind TEXT NOT NULL, id INTEGER NOT NULL, json TEXT NOT NULL, PRIMARY KEY(kind, id))");
            Exec("CREATE TABLE IF NOT EXISTS seq(kind TEXT PRIMARY KEY, last INTEGER NOT NULL)");
            Begin();
            Api.Seed();
            Commit();
        }

        static SQLiteCommand Cmd(string sql, params object[] args)
        {
            SQLiteCommand cmd = new SQLiteCommand(sql, conn, tran);
            for (int i = 0; i < args.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, args[i]);
            }
            return cmd;
        }

        static void Exec(string sql, params object[] args)
        {
            using (SQLiteCommand cmd = Cmd(sql, args)) cmd.ExecuteNonQuery();
        }

        public static void Begin() { tran = conn.BeginTransaction(); }
        public static void Mark() { Exec("SAVEPOINT mark"); }
        public static void BackToMark() { Exec("ROLLBACK TO mark"); }
        public static void Commit() { tran.Commit(); tran = null; }
        public static void Rollback() { tran.Rollback(); tran = null; }

        public static List<JObject> All(string kind)
        {
            List<JObject> list = new List<JObject>();
            using (SQLiteCommand cmd = Cmd("SELECT json FROM ent WHERE kind=@p0 ORDER BY id", kind))
            using (SQLiteDataReader r = cmd.ExecuteReader())
            {
                while (r.Read()) list.Add(Api.Parse(r.GetString(0)));
            }
            return list;
        }

        public static JObject Get(string kind, long id)
        {
            using (SQLiteCommand cmd = Cmd("SELECT json FROM ent WHERE kind=@p0 AND id=@p1", kind, id))
            {
                object v = cmd.ExecuteScalar();
                return v == null ? null : Api.Parse((string)v);
            }
        }

        public static long Next(string kind, long min)
        {
            object last;
            using (SQLiteCommand cmd = Cmd("SELECT last FROM seq WHERE kind=@p0", kind)) last = cmd.ExecuteScalar();
            long id = last == null ? min : Math.Max(min, Convert.ToInt64(last) + 1);
            Exec("INSERT OR REPLACE INTO seq(kind, last) VALUES(@p0, @p1)", kind, id);
            return id;
        }

        public static void Put(string kind, long id, JObject o)
        {
            Exec("INSERT OR REPLACE INTO ent(kind, id, json) VALUES(@p0, @p1, @p2)", kind, id, o.ToString(Formatting.None));
        }

        public static void Clear(string kind)
        {
            Exec("DELETE FROM ent WHERE kind=@p0", kind);
        }

        public static void Del(string kind, long id)
        {
            Exec("DELETE FROM ent WHERE kind=@p0 AND id=@p1", kind, id);
        }
    }

    // The handlers: one public method per service and action (Service_Action), in Security.cs, Goods.cs,
    // Stock.cs and Express.cs. Helpers for parameters and JSON are here.
    public partial class Api
    {
        public NameValueCollection Form;
        public string Client;
        public string Host;
        public JObject User;

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        public static JObject Parse(string json)
        {
            return JsonConvert.DeserializeObject<JObject>(json, settings);
        }

        public static string Text(object o)
        {
            if (o == null) return string.Empty;
            if (o is string) return (string)o;
            if (o is JToken) return ((JToken)o).ToString(Formatting.None);
            return JsonConvert.SerializeObject(o, Formatting.None);
        }

        string P(int i) { return Form["param" + i]; }

        string Need(int i)
        {
            string v = P(i);
            if (string.IsNullOrEmpty(v)) throw new Fail("51", "缺少参数param" + i);
            return v;
        }

        long L(int i)
        {
            long v;
            if (!long.TryParse(Need(i), out v)) throw new Fail("51", "无效的参数param" + i);
            return v;
        }

        JObject Obj(int i) { return Parse(Need(i)); }

        List<long> Ids(string s)
        {
            return (s ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => long.Parse(x.Trim())).ToList();
        }

        string Organ { get { return (string)User["OrganId"]; } }

        static string Now() { return Iso(DateTime.Now); }

        static string Iso(DateTime d) { return d.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture); }

        // Dates come as "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss" or ISO; a bare date as an end bound means the whole day.
        static DateTime Date(string s, bool end = false)
        {
            DateTime d;
            if (!DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) throw new Fail("51", "无效的日期：" + s);
            return end && s.Trim().Length <= 10 ? d.AddDays(1).AddSeconds(-1) : d;
        }

        static double N(JToken t)
        {
            if (t == null || t.Type == JTokenType.Null) return 0;
            double v;
            return double.TryParse(t.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0;
        }

        static long Id(JToken t) { return (long)N(t); }

        static string S(JToken t) { return t == null || t.Type == JTokenType.Null ? null : t.ToString(); }

        // Saves o under kind; an id of 0 or less (or none) gets the next one of the kind.
        static long Save(string kind, JObject o, string idName, long min = 1)
        {
            long id = Id(o[idName]);
            if (id <= 0)
            {
                id = Db.Next(kind, min);
                o[idName] = id;
            }
            Db.Put(kind, id, o);
            return id;
        }

        // Modify: the stored object's fields are replaced by those sent.
        static JObject Update(string kind, JObject o, string idName)
        {
            long id = Id(o[idName]);
            JObject old = Db.Get(kind, id);
            if (old == null) throw new Fail("51", "数据不存在或已被删除");
            old.Merge(o, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace, MergeNullValueHandling = MergeNullValueHandling.Merge });
            Db.Put(kind, id, old);
            return old;
        }

        static int Delete(string kind, string ids)
        {
            int n = 0;
            foreach (long id in (ids ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => long.Parse(x.Trim())))
            {
                if (Db.Get(kind, id) != null) n++;
                Db.Del(kind, id);
            }
            return n;
        }
    }
}
