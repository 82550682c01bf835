// Stands in for the shopping platforms' open APIs the program calls (Taobao TOP with its RDS order files, PDD with its
// RDS order feed, JD with its HuFu gateway, Douyin, Kuaishou, Xiaohongshu, 1688 and 1688 ASCP, YouZan, WeiDian, Dewu,
// Zhe800, WeChat shop), one process on
// 127.0.0.1 with one store per shop kept in <dataDir>/platforms.json. Run as "mono Platforms.exe <port> <dataDir>
// [seed.json]"; "Platforms.exe --settings <port>" prints the backend system settings that point the program here.
// Data a buyer or the platform makes is put in with POST /admin/<platform>/<shop> (see Admin below).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Platforms
{
    public class Req
    {
        public string Path;                 // below the platform prefix, e.g. "/open/order/cursor/list"
        public string Verb;
        public NameValueCollection Form;    // query string and url-encoded body
        public string Body;
        public NameValueCollection Headers;
    }

    public class Reply
    {
        public int Status = 200;
        public string Text;
        public byte[] Data;
        public string Type = "application/json; charset=utf-8";
        public NameValueCollection Headers = new NameValueCollection();
        public Reply(string text, int status = 200) { Text = text; Status = status; }
        public static implicit operator Reply(string text) { return new Reply(text); }
        public static implicit operator Reply(JObject o) { return new Reply(o.ToString(Formatting.None)); }
    }

    // A refusal in the platform's own error form.
    public class Fail : Exception
    {
        public string Code;
        public Fail(string code, string message) : base(message) { Code = code; }
    }

    public static class Program
    {
        public static string Base;
        static readonly Dictionary<string, Func<Req, Reply>> handlers = new Dictionary<string, Func<Req, Reply>>
        {
            ["admin"] = Admin.Handle, ["pdd"] = Pdd.Handle, ["dy"] = Douyin.Handle, ["ks"] = Kuaishou.Handle,
            ["xhs"] = Xhs.Handle, ["al"] = Alibaba.Handle, ["as"] = Alibaba.HandleAscp, ["yz"] = YouZan.Handle,
            ["wd"] = WeiDian.Handle, ["dw"] = Dewu.Handle, ["zh"] = Zhe800.Handle, ["jdapi.aspx"] = Jd.Handle, ["jd"] = Jd.HandleJd, ["wx"] = WeChat.Handle,
        };

        static void Main(string[] args)
        {
            if (args.Length == 2 && args[0] == "--settings")
            {
                Console.WriteLine(Settings("http://127.0.0.1:" + int.Parse(args[1])).ToString());
                return;
            }
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Platforms.exe <port> <dataDir> [seed.json] | Platforms.exe --settings <port>");
                Environment.Exit(2);
            }
            Base = "http://127.0.0.1:" + int.Parse(args[0]);
            Store.Open(args[1], args.Length > 2 ? args[2] : null);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(Base + "/");
            listener.Start();
            Console.WriteLine("Platforms listening on " + Base + "/");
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

        // The backend's system settings that send each platform's calls here; ApiHost and RdsHost are the keep-alive
        // lines that carry the TOP proxy and RDS host (JD's proxy jdapi.aspx sits beside the TOP proxy; its HuFu gateway
        // is the appSetting HuFuServerUrl, <host>/jd/hufu_out.aspx).
        static JObject Settings(string b)
        {
            return new JObject
            {
                ["ApiHost"] = b.Substring(7), ["RdsHost"] = b.Substring(7), ["TopOAuthUrl"] = b + "/oauth/token",
                ["PddApiProxyUrl"] = b + "/pdd/api/router", ["PddPublishBranchApiProxy"] = b + "/pdd/api/router", ["PddRdsTradeUrl"] = b + "/pdd/rds",
                ["DouYinApiProxyUrl"] = b + "/dy", ["DouYinPublishBranchApiProxy"] = b + "/dy", ["KuaiShouApiProxyUrl"] = b + "/ks",
                ["XHSApiProxyUrl"] = b + "/xhs/api", ["AlApiProxyUrl"] = b + "/al/openapi/", ["AsApiProxyUrl"] = b + "/as/openapi/",
                ["YouZanApiProxyUrl"] = b + "/yz/api", ["WeiDianApiProxyUrl"] = b + "/wd/api", ["WDApiProxyUrl"] = b + "/wd/api",
                ["DeWuApiProxyUrl"] = b + "/dw", ["Zhe800ApiProxyUrl"] = b + "/zh", ["JdLogProxyUrl"] = b + "/jdapi.aspx", ["JdOAuthUrl"] = b + "/jd/oauth2/access_token",
                ["WXApiProxyUrl"] = b + "/wx", ["YchApiProxyUrl"] = b + "/ych/",
            };
        }

        static void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest r = ctx.Request;
            string path = r.Url.AbsolutePath;
            string body = new StreamReader(r.InputStream, Encoding.UTF8).ReadToEnd();
            Req req = new Req { Verb = r.HttpMethod, Body = body, Headers = r.Headers, Form = new NameValueCollection(r.QueryString) };
            if ((r.ContentType ?? string.Empty).StartsWith("application/x-www-form-urlencoded") && body.Contains("="))
            {
                req.Form.Add(HttpUtility.ParseQueryString(body, Encoding.UTF8));
            }
            string first = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? string.Empty;
            Func<Req, Reply> handler;
            if (!handlers.TryGetValue(first, out handler))
            {
                handler = Taobao.Handle;
                first = string.Empty;
            }
            req.Path = first.Length == 0 ? path : path.Substring(first.Length + 1);
            Reply reply;
            lock (Store.Lock)
            {
                try
                {
                    reply = handler(req);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(path + ": " + e);
                    reply = new Reply(e.Message, 500);
                }
                Store.Save();
            }
            byte[] data = reply.Data ?? Encoding.UTF8.GetBytes(reply.Text ?? string.Empty);
            ctx.Response.StatusCode = reply.Status;
            ctx.Response.ContentType = reply.Type;
            ctx.Response.Headers.Add(reply.Headers);
            ctx.Response.ContentLength64 = data.Length;
            ctx.Response.OutputStream.Write(data, 0, data.Length);
            ctx.Response.Close();
        }
    }

    // The shops: {"shops":{"<P>:<name>":shop}, "tokens":{token:{shop, refresh}}, "platforms":{P:{...}}, "seq":n}. A
    // shop is {platform, name, id, trades{tid:trade}, refunds{id:refund}, items{num_iid:item}, waybill_accounts[],
    // waybills{code:waybill}}. Trades, orders, refunds and items use Taobao's field names whatever the platform.
    public static class Store
    {
        public static readonly object Lock = new object();
        public static JObject Root;
        static string file;
        static readonly string[] lists = { "trades", "refunds", "items", "waybills" };
        static readonly string[] keys = { "tid", "refund_id", "num_iid", "waybill_code" };

        public static void Open(string dir, string seed)
        {
            Directory.CreateDirectory(dir);
            file = Path.Combine(dir, "platforms.json");
            Taobao.RdsDir = Path.Combine(dir, "rds");
            Root = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject { ["shops"] = new JObject(), ["tokens"] = new JObject(), ["platforms"] = new JObject(), ["seq"] = 1000 };
            if (seed != null)
            {
                foreach (JProperty p in JObject.Parse(File.ReadAllText(seed)).Properties())
                {
                    foreach (JProperty s in ((JObject)p.Value).Properties())
                    {
                        Put(p.Name, s.Name, (JObject)s.Value);
                    }
                }
            }
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(file + ".tmp", Root.ToString());
            File.Copy(file + ".tmp", file, true);
        }

        public static long Next() { long n = (long)Root["seq"] + 1; Root["seq"] = n; return n; }

        public static IEnumerable<JObject> Shops(string p)
        {
            return ((JObject)Root["shops"]).Properties().Select(x => (JObject)x.Value).Where(s => (string)s["platform"] == p);
        }

        public static JObject Shop(string p, string name)
        {
            JObject shops = (JObject)Root["shops"];
            JObject s = shops[p + ":" + name] as JObject;
            if (s == null)
            {
                s = new JObject { ["platform"] = p, ["name"] = name, ["id"] = Next(), ["waybill_accounts"] = new JArray() };
                foreach (string l in lists) s[l] = new JObject();
                shops[p + ":" + name] = s;
            }
            return s;
        }

        public static JObject Platform(string p)
        {
            JObject all = (JObject)Root["platforms"];
            return all[p] as JObject ?? (JObject)(all[p] = new JObject());
        }

        // Puts what buyers and the platform made: lists replace entries with the same key; trades get their
        // defaults (state waiting to ship, times now, order ids from the trade id).
        public static JObject Put(string p, string name, JObject data)
        {
            JObject shop = Shop(p, name);
            for (int i = 0; i < lists.Length; i++)
            {
                foreach (JObject o in (data[lists[i]] as JArray ?? new JArray()).OfType<JObject>())
                {
                    string key = (string)o[keys[i]] ?? Next().ToString();
                    o[keys[i]] = key;
                    if (i == 0) Trades.Fill(o);
                    if (i == 1) o["modified"] = o["modified"] ?? Util.Now();
                    shop[lists[i]][key] = o;
                }
            }
            foreach (JProperty x in data.Properties().Where(x => !lists.Contains(x.Name) && x.Name != "waybill_accounts"))
            {
                shop[x.Name] = x.Value;
            }
            foreach (JObject a in (data["waybill_accounts"] as JArray ?? new JArray()).OfType<JObject>())
            {
                JArray accounts = (JArray)shop["waybill_accounts"];
                accounts.OfType<JObject>().Where(x => (string)x["cp_code"] == (string)a["cp_code"] && (string)x["branch_code"] == (string)a["branch_code"]).ToList().ForEach(x => x.Remove());
                a["quantity"] = a["quantity"] ?? 1000;
                foreach (string n in new[] { "allocated_quantity", "cancel_quantity", "print_quantity" }) a[n] = a[n] ?? 0;
                accounts.Add(a);
            }
            return shop;
        }

        // The sign-in service: a token for the shop that asks, valid a day; the refresh token a month.
        public static JObject Token(string p, string name)
        {
            JObject shop = Shop(p, name);
            string access = p.ToLower() + Guid.NewGuid().ToString("N"), refresh = p.ToLower() + "r" + Guid.NewGuid().ToString("N");
            Root["tokens"][access] = new JObject { ["shop"] = p + ":" + name, ["expires"] = Util.Iso(DateTime.Now.AddDays(1)) };
            Root["tokens"][refresh] = new JObject { ["shop"] = p + ":" + name, ["refresh"] = true, ["expires"] = Util.Iso(DateTime.Now.AddDays(30)) };
            return new JObject
            {
                ["access_token"] = access, ["refresh_token"] = refresh, ["expires_in"] = 86400, ["refresh_expires_in"] = 30 * 86400,
                ["shop_id"] = shop["id"], ["shop_name"] = name
            };
        }

        // The shop an access (or refresh) token was issued to, or null when unknown or expired.
        public static JObject ByToken(string p, string token, bool refresh = false)
        {
            JObject t = token == null ? null : Root["tokens"][token] as JObject;
            if (t == null || (bool?)t["refresh"] == true != refresh || Util.Date((string)t["expires"]) < DateTime.Now || !((string)t["shop"]).StartsWith(p + ":")) return null;
            return (JObject)Root["shops"][(string)t["shop"]];
        }

        public static JObject ById(string p, string id)
        {
            return Shops(p).FirstOrDefault(s => (string)s["id"] == id);
        }
    }

    // The work on a shop's trades, shared by all platforms. States are Taobao's.
    public static class Trades
    {
        public const string WaitPay = "WAIT_BUYER_PAY", WaitSend = "WAIT_SELLER_SEND_GOODS", Sent = "WAIT_BUYER_CONFIRM_GOODS", Done = "TRADE_FINISHED", Closed = "TRADE_CLOSED";

        public static void Fill(JObject t)
        {
            t["status"] = t["status"] ?? WaitSend;
            t["created"] = t["created"] ?? Util.Now();
            t["modified"] = Util.Now();
            if (t["pay_time"] == null && (string)t["status"] != WaitPay) t["pay_time"] = t["created"];
            foreach (string f in new[] { "seller_memo", "buyer_message", "receiver_name", "receiver_mobile", "receiver_phone", "receiver_state", "receiver_city", "receiver_district", "receiver_town", "receiver_address", "receiver_zip" })
            {
                t[f] = t[f] ?? string.Empty;
            }
            t["seller_flag"] = t["seller_flag"] ?? 0;
            JArray orders = t["orders"] as JArray ?? (JArray)(t["orders"] = new JArray());
            int i = 0;
            double total = 0;
            foreach (JObject o in orders.OfType<JObject>())
            {
                // Line ids are numbers: the trade id's and the line's, or the next in sequence for a trade id that is no number
                // (YouZan's "E...").
                o["oid"] = o["oid"] ?? (((string)t["tid"]).All(char.IsDigit) ? (string)t["tid"] + (++i) : Store.Next().ToString());
                o["status"] = o["status"] ?? t["status"];
                o["num"] = o["num"] ?? 1;
                o["price"] = o["price"] ?? "0.00";
                o["total_fee"] = o["total_fee"] ?? Util.Money(Util.N(o["price"]) * Util.N(o["num"]));
                o["payment"] = o["payment"] ?? o["total_fee"];
                o["refund_status"] = o["refund_status"] ?? "NO_REFUND";
                total += Util.N(o["payment"]);
            }
            t["num"] = t["num"] ?? orders.Sum(o => (long)Util.N(o["num"]));
            t["post_fee"] = t["post_fee"] ?? "0.00";
            t["total_fee"] = t["total_fee"] ?? Util.Money(total);
            t["payment"] = t["payment"] ?? Util.Money(total + Util.N(t["post_fee"]));
            t["discount_fee"] = t["discount_fee"] ?? "0.00";
        }

        public static IEnumerable<JObject> All(JObject shop)
        {
            return ((JObject)shop["trades"]).Properties().Select(p => (JObject)p.Value);
        }

        public static JObject Get(JObject shop, string tid)
        {
            JObject t = tid == null ? null : shop["trades"][tid] as JObject;
            if (t == null) throw new Fail("trade-not-exist", "订单不存在：" + tid);
            return t;
        }

        // Trades whose field (modified or created) lies in [from, to], in the given states (none = all), oldest first.
        public static List<JObject> Between(JObject shop, string field, DateTime from, DateTime to, params string[] states)
        {
            return All(shop).Where(t => Util.Date((string)t[field]) >= from && Util.Date((string)t[field]) <= to && (states.Length == 0 || states.Contains((string)t["status"])))
                .OrderBy(t => Util.Date((string)t[field])).ToList();
        }

        public static List<T> Page<T>(IEnumerable<T> list, long page, long size)
        {
            return list.Skip((int)(Math.Max(1, page) - 1) * (int)size).Take((int)size).ToList();
        }

        // Shipping: the trade and its orders (all, or those listed) go to waiting for the buyer, the waybill is recorded.
        // Only a trade waiting to ship can be shipped; a shipped one can have its waybill changed (resend).
        public static void Ship(JObject t, string company, string outSid, bool resend = false, IEnumerable<string> oids = null)
        {
            string state = (string)t["status"];
            if (resend ? state != Sent : state != WaitSend) throw new Fail("trade-state", resend ? "订单未发货，不能修改物流" : "订单状态不是等待发货：" + state);
            List<string> only = oids?.ToList();
            foreach (JObject o in ((JArray)t["orders"]).OfType<JObject>().Where(o => only == null || only.Count == 0 || only.Contains((string)o["oid"])))
            {
                o["status"] = Sent;
                o["logistics_company"] = company;
                o["invoice_no"] = outSid;
                o["consign_time"] = o["consign_time"] ?? Util.Now();
            }
            if (((JArray)t["orders"]).All(o => (string)o["status"] == Sent)) t["status"] = Sent;
            t["company_code"] = company;
            t["out_sid"] = outSid;
            t["consign_time"] = t["consign_time"] ?? Util.Now();
            t["modified"] = Util.Now();
        }

        public static void Memo(JObject t, string memo, long? flag)
        {
            if (memo != null) t["seller_memo"] = memo;
            if (flag != null) t["seller_flag"] = flag;
            t["modified"] = Util.Now();
        }

        public static void Address(JObject t, string name, string mobile, string phone, string state, string city, string district, string town, string address, string zip = null)
        {
            string[] f = { "receiver_name", "receiver_mobile", "receiver_phone", "receiver_state", "receiver_city", "receiver_district", "receiver_town", "receiver_address", "receiver_zip" };
            string[] v = { name, mobile, phone, state, city, district, town, address, zip };
            for (int i = 0; i < f.Length; i++) if (v[i] != null) t[f[i]] = v[i];
            t["modified"] = Util.Now();
        }

        // Masked receiver fields as platforms show them (kind name, phone or address; null guesses from the value).
        public static string Mask(string s, string kind)
        {
            if (string.IsNullOrEmpty(s)) return s;
            kind = kind ?? (s.All(char.IsDigit) ? "phone" : s.Length > 8 ? "address" : "name");
            if (kind == "phone") return s.Length >= 11 ? s.Substring(0, 3) + "****" + s.Substring(s.Length - 4) : "****";
            if (kind == "address") return (s.Length > 6 ? s.Substring(0, 6) : s) + "****";
            return s.Substring(0, 1) + new string('*', Math.Max(1, s.Length - 1));
        }

        // The form an encrypting call gives back (delimited, Base64 of the value), and what Plain reads back.
        public static string Seal(string s)
        {
            return s == null ? null : "~" + Convert.ToBase64String(Encoding.UTF8.GetBytes(s)) + "~" + Util.Md5(s).Substring(0, 16) + "~1~";
        }

        // Decrypt: what was stored for the shop behind a masked or shown receiver value (the value itself otherwise).
        public static string Plain(JObject shop, string tid, string value)
        {
            string[] parts = (value ?? string.Empty).Split(new[] { '~' }, StringSplitOptions.RemoveEmptyEntries);
            if (value != null && value.StartsWith("~") && parts.Length == 3)
            {
                try { return Encoding.UTF8.GetString(Convert.FromBase64String(parts[0])); } catch (FormatException) { }
            }
            IEnumerable<JObject> trades = tid != null && shop["trades"][tid] != null ? new[] { (JObject)shop["trades"][tid] } : All(shop);
            foreach (JObject t in trades)
            {
                foreach (string f in new[] { "receiver_name", "receiver_mobile", "receiver_phone", "receiver_address", "buyer_nick" })
                {
                    string s = (string)t[f];
                    if (!string.IsNullOrEmpty(s) && (s == value || Mask(s, f.EndsWith("address") ? "address" : f.EndsWith("mobile") || f.EndsWith("phone") ? "phone" : "name") == value)) return s;
                }
            }
            return value;
        }
    }

    // E-waybills on a shop's waybill accounts (cp_code, branch_code, quantity ...): numbers issued in sequence.
    public static class Waybills
    {
        public static JObject Account(JObject shop, string cp)
        {
            JObject a = ((JArray)shop["waybill_accounts"]).OfType<JObject>().FirstOrDefault(x => (string)x["cp_code"] == cp && (long)x["quantity"] > 0);
            if (a == null) throw new Fail("waybill-account", "没有可用的电子面单账号或单号余额不足：" + cp);
            return a;
        }

        public static JObject Issue(JObject shop, string cp, string objectId, string tid, JToken recipient, JToken sender)
        {
            JObject a = Account(shop, cp);
            a["quantity"] = (long)a["quantity"] - 1;
            a["allocated_quantity"] = (long)a["allocated_quantity"] + 1;
            string code = ((string)a["prefix"] ?? cp) + Store.Next().ToString("D10");
            JObject w = new JObject
            {
                ["waybill_code"] = code, ["cp_code"] = cp, ["branch_code"] = a["branch_code"], ["object_id"] = objectId, ["tid"] = tid,
                ["recipient"] = recipient, ["sender"] = sender, ["status"] = "issued", ["created"] = Util.Now()
            };
            w["print_data"] = PrintData(w);
            shop["waybills"][code] = w;
            return w;
        }

        public static string PrintData(JObject w)
        {
            JObject to = (w["recipient"] as JObject)?["address"] as JObject;
            return new JObject
            {
                ["data"] = new JObject
                {
                    ["waybillCode"] = w["waybill_code"], ["cpCode"] = w["cp_code"], ["recipient"] = w["recipient"], ["sender"] = w["sender"],
                    // Routing: the sorting mark from the receiver's city and district, the branch that sends.
                    ["routingInfo"] = new JObject
                    {
                        ["sortation"] = new JObject { ["name"] = (string)to?["city"] + (string)to?["district"] },
                        ["origin"] = new JObject { ["code"] = w["branch_code"] }
                    }
                },
                ["templateURL"] = Program.Base + "/template/" + w["cp_code"]
            }.ToString(Formatting.None);
        }

        // A waybill's label data sealed as a platform hands it to its print component: AES-encrypted (here with the MD5 of the
        // waybill code as key) in Base64, and its signature, the Base64 of the data's MD5.
        public static string[] Seal(JObject w)
        {
            byte[] data = Encoding.UTF8.GetBytes(JObject.Parse((string)w["print_data"])["data"].ToString(Formatting.None));
            using (MD5 md5 = MD5.Create())
            using (Aes aes = Aes.Create())
            {
                aes.Key = md5.ComputeHash(Encoding.UTF8.GetBytes((string)w["waybill_code"]));
                aes.IV = new byte[16];
                return new[] { Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length)), Convert.ToBase64String(md5.ComputeHash(data)) };
            }
        }

        public static JObject Get(JObject shop, string code)
        {
            JObject w = code == null ? null : shop["waybills"][code] as JObject;
            if (w == null) throw new Fail("waybill-not-exist", "面单号不存在：" + code);
            return w;
        }

        public static JObject Update(JObject shop, string code, JToken recipient, JToken sender)
        {
            JObject w = Get(shop, code);
            if ((string)w["status"] != "issued") throw new Fail("waybill-cancelled", "面单已取消：" + code);
            if (recipient != null && recipient.HasValues) w["recipient"] = recipient;
            if (sender != null && sender.HasValues) w["sender"] = sender;
            w["print_data"] = PrintData(w);
            return w;
        }

        public static void Cancel(JObject shop, string code)
        {
            JObject w = Get(shop, code);
            if ((string)w["status"] != "issued") throw new Fail("waybill-cancelled", "面单已取消：" + code);
            w["status"] = "cancelled";
            JObject a = ((JArray)shop["waybill_accounts"]).OfType<JObject>().FirstOrDefault(x => (string)x["cp_code"] == (string)w["cp_code"] && (string)x["branch_code"] == (string)w["branch_code"]);
            if (a != null)
            {
                a["quantity"] = (long)a["quantity"] + 1;
                a["cancel_quantity"] = (long)a["cancel_quantity"] + 1;
            }
        }
    }

    public static class Util
    {
        public static string Now() { return Iso(DateTime.Now); }

        public static string Iso(DateTime d) { return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }

        // "yyyy-MM-dd HH:mm:ss", ISO, or Unix seconds or milliseconds.
        public static DateTime Date(string s, DateTime? def = null)
        {
            if (string.IsNullOrEmpty(s)) return def ?? DateTime.MinValue;
            long n;
            if (long.TryParse(s, out n)) return Unix(n > 100000000000L ? n / 1000 : n);
            DateTime d;
            return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : def ?? DateTime.MinValue;
        }

        public static DateTime Unix(long seconds) { return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).ToLocalTime(); }

        public static long Seconds(string s) { return (long)(Date(s).ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds; }

        public static double N(JToken t)
        {
            double v;
            return t != null && double.TryParse(t.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0;
        }

        public static long L(string s, long def = 0) { long v; return long.TryParse(s, out v) ? v : def; }

        public static string Money(double v) { return v.ToString("0.00", CultureInfo.InvariantCulture); }

        public static long Fen(JToken t) { return (long)Math.Round(N(t) * 100); }

        public static string Hex(byte[] b, bool upper) { return string.Concat(b.Select(x => x.ToString(upper ? "X2" : "x2"))); }

        public static string Md5(string s, bool upper = true) { using (MD5 m = MD5.Create()) return Hex(m.ComputeHash(Encoding.UTF8.GetBytes(s)), upper); }

        public static string Hmac(string s, string key, bool upper = false)
        {
            using (HMACSHA256 h = new HMACSHA256(Encoding.UTF8.GetBytes(key))) return Hex(h.ComputeHash(Encoding.UTF8.GetBytes(s)), upper);
        }

        // Sorted "k1v1k2v2..." of the non-empty pairs, less the names skipped (the callers' common signing text).
        public static string Joined(IEnumerable<KeyValuePair<string, string>> pairs, IComparer<string> order, params string[] skip)
        {
            return string.Concat(pairs.Where(kv => !string.IsNullOrEmpty(kv.Key) && !string.IsNullOrEmpty(kv.Value) && !skip.Contains(kv.Key))
                .OrderBy(kv => kv.Key, order).Select(kv => kv.Key + kv.Value));
        }

        public static IEnumerable<KeyValuePair<string, string>> Pairs(NameValueCollection c)
        {
            return c.AllKeys.Where(k => k != null).Select(k => new KeyValuePair<string, string>(k, c[k]));
        }

        public static IEnumerable<KeyValuePair<string, string>> Pairs(JObject o)
        {
            return o.Properties().Select(p => new KeyValuePair<string, string>(p.Name, p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None)));
        }

        public static JObject Parse(string s) { return JsonConvert.DeserializeObject<JObject>(s, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }); }

        public static JArray Arr(string s) { return string.IsNullOrEmpty(s) ? new JArray() : JsonConvert.DeserializeObject<JArray>(s, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }); }

        public static string Des(string s, bool encrypt)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            {
                byte[] key = Encoding.UTF8.GetBytes(Apps.DesKey), iv = Encoding.UTF8.GetBytes(Apps.DesIv);
                byte[] data = encrypt ? Encoding.UTF8.GetBytes(s) : Convert.FromBase64String(s);
                byte[] r = (encrypt ? des.CreateEncryptor(key, iv) : des.CreateDecryptor(key, iv)).TransformFinalBlock(data, 0, data.Length);
                return encrypt ? Convert.ToBase64String(r) : Encoding.UTF8.GetString(r);
            }
        }

        // A receiver as platforms' waybill calls want it, from a trade.
        public static JObject Receiver(JObject t)
        {
            return new JObject
            {
                ["name"] = t["receiver_name"], ["mobile"] = t["receiver_mobile"], ["phone"] = t["receiver_phone"],
                ["province"] = t["receiver_state"], ["city"] = t["receiver_city"], ["district"] = t["receiver_district"],
                ["town"] = t["receiver_town"], ["detail"] = t["receiver_address"]
            };
        }
    }

    // The app keys and secrets the program signs with (the placeholders of its resources and constants).
    public static class Apps
    {
        public const string DesKey = "Yh7k2QpX", DesIv = "m4Tz9LcR";
        static readonly Dictionary<string, string> secrets = new Dictionary<string, string>
        {
            ["YOUR_TOP_APPKEY"] = "YOUR_TOP_APP_SECRET", ["YOUR_CLIENT_ID"] = "YOUR_CLIENT_SECRET", ["YOUR_NOSHOP_CLIENT_ID"] = "YOUR_NOSHOP_CLIENT_SECRET",
            ["YOUR_APP_KEY"] = "YOUR_APP_SECRET",
        };

        public static string Secret(string appKey, string def = null)
        {
            string s;
            return appKey != null && secrets.TryGetValue(appKey, out s) ? s : def;
        }
    }

    // The reference data Taobao serves to every app, shipped beside the exe as Data/<name>.tsv (a header line of TOP's
    // field names, then one tab-separated line each): the carriers of taobao.logistics.companies.get and the areas of
    // taobao.areas.get (China, its provinces, cities and districts by their GB/T 2260 codes).
    public static class Reference
    {
        public static readonly JArray LogisticsCompanies = Load("logistics_companies"), Areas = Load("areas");

        static JArray Load(string name)
        {
            string[] lines = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name + ".tsv"), Encoding.UTF8);
            string[] fields = lines[0].Split('\t');
            return new JArray(lines.Skip(1).Where(l => l.Length > 0).Select(l =>
            {
                string[] v = l.Split('\t');
                JObject o = new JObject();
                for (int i = 0; i < fields.Length; i++)
                {
                    long n;
                    o[fields[i]] = fields[i].EndsWith("id") || fields[i] == "type" ? (JToken)(long.TryParse(v[i], out n) ? n : 0) : v[i];
                }
                return o;
            }));
        }
    }

    // POST /admin/<platform>/<shop> with {"trades":[...],"refunds":[...],"items":[...],"waybill_accounts":[...]} puts
    // data in (platform TB, JD, PD, DY, KS, HS, AL, AS, YZ, WD, DW, ZH, WX); POST /admin/<platform>/<shop>/token issues a
    // token as the sign-in service would; POST /admin/<platform> with {...} sets platform-wide data (TB "areas",
    // also JD's when it has none, "logistics_companies" [{id, code, name, reg_mail_no}]) in place of the shipped Reference;
    // GET /admin/<platform>/<shop> shows the shop (trade states, waybills recorded).
    public static class Admin
    {
        public static Reply Handle(Req r)
        {
            string[] parts = r.Path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(HttpUtility.UrlDecode).ToArray();
            if (parts.Length == 0) return new Reply(Store.Root.ToString());
            if (parts.Length == 1)
            {
                JObject pl = Store.Platform(parts[0]);
                if (r.Verb == "POST") pl.Merge(Util.Parse(r.Body));
                return pl;
            }
            if (parts.Length > 2 && parts[2] == "token") return Store.Token(parts[0], parts[1]);
            if (r.Verb == "POST") return Store.Put(parts[0], parts[1], Util.Parse(r.Body));
            return Store.Shop(parts[0], parts[1]);
        }
    }
}
