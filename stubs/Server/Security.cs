// Stands in for the backend's SecurityService: sign-in, users, shops (TaobaoStatus), system settings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class Api
    {
        public const string OrganId = "00010001";

        // Operation ids (Utility.CheckOperation): 10xx system, 11xx master data, 12xx stock forms, 13xx
        // reports, 14xx orders and printing; 1901-1904 restrict (hide cost, hide the forms list, only own
        // forms, handler fixed).
        static readonly int[] AllOperations = { 1001, 1002, 1003, 1004, 1005, 1101, 1102, 1103, 1104, 1105, 1201, 1202, 1203, 1204, 1205, 1206, 1207, 1301, 1302, 1303, 1304, 1401, 1402, 1403, 1404, 1405 };
        static readonly int[] KeeperOperations = { 1004, 1101, 1102, 1103, 1104, 1105, 1201, 1202, 1203, 1204, 1205, 1206, 1207, 1301, 1304 };
        static readonly int[] ServiceOperations = { 1004, 1201, 1205, 1401, 1402, 1403, 1404, 1405, 1901, 1903, 1904 };

        // The operation groups the user screens list (Login line 7), named from the menus and checks they gate.
        static readonly string[] Modules =
        {
            "系统管理|1001 系统设置|1002 用户管理|1003 系统重建|1004 修改密码|1005 多店铺管理",
            "基础数据|1101 仓库资料|1102 产品类别|1103 品牌目录|1104 产品资料|1105 客户/供应商资料",
            "库存管理|1201 出入库|1202 审核单据|1203 删除单据|1204 库存盘点|1205 库存查询|1206 手动同步库存|1207 修改单据",
            "统计报表|1301 库存统计|1302 销售利润|1303 员工业绩统计|1304 采购统计",
            "订单管理|1401 订单管理|1402 扫描验货|1403 快递单打印|1404 快递单模板设计|1405 修改订单信息",
            "权限限制|1901 隐藏成本价|1902 不能查看单据管理|1903 不能修改、删除他人的单据|1904 经办人不可修改"
        };

        static JArray ModuleList()
        {
            return new JArray(Modules.Select(m => m.Split('|')).Select(m => new JObject
            {
                ["ModuleName"] = m[0],
                ["Operations"] = new JArray(m.Skip(1).Select(o => new JObject { ["Value"] = o.Substring(0, 4), ["Text"] = o.Substring(5) }))
            }));
        }

        public static string Md5(string s)
        {
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("X2")));
            }
        }

        // First start: one organisation, its administrator, the two demo users FrmLogin lists and one warehouse
        // (the program takes an organisation's first warehouse as given, e.g. DlgScanTakeOut, the shop importers).
        public static void Seed()
        {
            if (Db.All("User").Count > 0) return;
            AddUser("admin", "管理员", Md5("Admin@123"), AllOperations);
            AddUser("演示用户(仓管)", "仓管", Md5("123"), KeeperOperations);
            AddUser("演示用户(客服)", "客服", Md5("123"), ServiceOperations);
            Save("WareHouse", new JObject { ["WareHouseId"] = 0, ["Code"] = "01", ["Name"] = "默认仓库", ["OrganId"] = OrganId }, "WareHouseId");
        }

        static JObject AddUser(string name, string nick, string password, int[] operations, string organ = OrganId)
        {
            JObject u = new JObject
            {
                ["UserName"] = name, ["NickName"] = nick, ["Password"] = password, ["OrganId"] = organ,
                ["RegEmail"] = "", ["Note"] = "", ["Status"] = 0, ["OperationIds"] = new JArray(operations)
            };
            u["UserId"] = Db.Next("User", 1).ToString();
            Db.Put("User", long.Parse((string)u["UserId"]), u);
            return u;
        }

        // Register(user name, MD5 password, mobile), before sign-in (FrmRegister): a new account, an organisation of
        // its own whose user holds every operation. It has no shop: the first comes with the app's purchase.
        public string SecurityService_Register()
        {
            string name = Need(1).Trim(), password = Need(2), mobile = Need(3);
            if (Db.All("User").Any(u => (string)u["UserName"] == name)) throw new Fail("51", "用户名已存在");
            JObject user = AddUser(name, name, password, AllOperations, Db.Next("Organ", 10002).ToString("D8"));
            user["Mobile"] = mobile;
            Db.Put("User", long.Parse((string)user["UserId"]), user);
            return string.Empty;
        }

        static JObject Public(JObject user)
        {
            JObject u = (JObject)user.DeepClone();
            u.Remove("Password");
            return u;
        }

        bool Can(int operation)
        {
            return User["OperationIds"] is JArray && User["OperationIds"].Any(t => (int)t == operation);
        }

        public string SecurityService_Login()
        {
            string name = Need(1), password = Need(2);
            JObject user = Db.All("User").FirstOrDefault(u => (string)u["UserName"] == name.Trim());
            if (user == null || !string.Equals((string)user["Password"], password, StringComparison.OrdinalIgnoreCase))
            {
                throw new Fail("10", "用户名或密码错误");
            }
            if ((int)N(user["Status"]) == 1)
            {
                throw new Fail("12", "该用户已被禁用");
            }
            User = user;
            List<int> operations = user["OperationIds"] is JArray ? user["OperationIds"].Select(t => (int)t).OrderBy(x => x).ToList() : new List<int>();
            return string.Join("\n", new[]
            {
                Text(Public(user)),
                "[]",
                Text(ProductList(0, Setting("SkuMode", "0") == "1")),
                Text(CategoryList(true)),
                Text(WareHouseList(false)),
                "[]",
                Text(Users()),
                Text(ModuleList()),
                Text(operations),
                Text(CategoryList(false)),
                Text(Db.All("Setting")),
                Text(Shops())
            });
        }

        public string SecurityService_Logout() { return string.Empty; }

        public string SecurityService_GetTime() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }

        // Lines: client IP, API host, RDS host (settings ApiHost and RdsHost, else this server), the user's shops.
        public string SecurityService_KeepSessionV3()
        {
            return string.Join("\n", Client, Setting("ApiHost", Host), Setting("RdsHost", Host), Text(Shops()));
        }

        // No notice to show.
        public string SecurityService_GetAdShow() { return string.Empty; }

        public string SecurityService_ReportUserLog()
        {
            Save("UserLog", new JObject
            {
                ["UserId"] = User["UserId"], ["ModuleId"] = P(1), ["ModuleName"] = P(2), ["OperationId"] = P(3),
                ["OperationName"] = P(4), ["Content"] = P(5), ["CreateDate"] = Now()
            }, "LogId");
            return string.Empty;
        }

        public JArray SecurityService_GetUserList() { return Users(); }

        // The users of the signed-in user's organisation.
        JArray Users() { return new JArray(Db.All("User").Where(u => (string)u["OrganId"] == Organ).Select(Public)); }

        // GetUserLogList(from, to, user name or ""): newest first, with the user's name and the time as text.
        public JArray SecurityService_GetUserLogList()
        {
            DateTime begin = Date(Need(1)), end = Date(Need(2), true);
            string name = P(3);
            Dictionary<string, string> names = Db.All("User").ToDictionary(u => (string)u["UserId"], u => (string)u["UserName"]);
            JArray list = new JArray();
            foreach (JObject l in Db.All("UserLog").OrderByDescending(l => Id(l["LogId"])))
            {
                DateTime date = Date(S(l["CreateDate"]));
                string user;
                names.TryGetValue(S(l["UserId"]) ?? "", out user);
                if (date < begin || date > end || (!string.IsNullOrEmpty(name) && user != name)) continue;
                l["UserName"] = user;
                l["CreateDate"] = date.ToString("yyyy-MM-dd HH:mm:ss");
                list.Add(l);
            }
            return list;
        }

        // ModifyPassword(userId, old MD5, new MD5): one's own with the old password; an empty one is a reset by a
        // user manager (1002).
        public string SecurityService_ModifyPassword()
        {
            JObject u = Db.Get("User", L(1)) ?? throw new Fail("51", "用户不存在");
            string old = P(2);
            if (string.IsNullOrEmpty(old))
            {
                if (!Can(1002)) throw new Fail("14", "缺少权限，请与管理员联系");
            }
            else if ((string)u["UserId"] != (string)User["UserId"] || !string.Equals(old, (string)u["Password"], StringComparison.OrdinalIgnoreCase))
            {
                throw new Fail("10", "原密码错误");
            }
            u["Password"] = Need(3);
            Db.Put("User", L(1), u);
            return string.Empty;
        }

        // ReBuild(MD5 of the user's password): clears the business data FrmReBuild names (products, stock forms,
        // stock, customers/suppliers); users, shops, settings and warehouses stay.
        public string SecurityService_ReBuild()
        {
            if (!Can(1003)) throw new Fail("14", "缺少权限，请与管理员联系");
            if (!string.Equals(Need(1), (string)User["Password"], StringComparison.OrdinalIgnoreCase)) throw new Fail("10", "密码错误");
            foreach (string kind in new[] { "Product", "Form", "Stock", "Log", "Company" }) Db.Clear(kind);
            return string.Empty;
        }

        // Sent by FrmErrorReport, also before sign-in.
        public string SecurityService_SendErrorReport()
        {
            Save("ErrorReport", new JObject { ["UserId"] = User == null ? null : User["UserId"], ["Client"] = Client, ["Content"] = Need(1), ["CreateDate"] = Now() }, "ReportId");
            return string.Empty;
        }

        public string SecurityService_CreateUser()
        {
            JObject u = Obj(1);
            string name = S(u["UserName"]);
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(S(u["Password"]))) throw new Fail("51", "用户名和密码不能为空");
            if (Db.All("User").Any(x => (string)x["UserName"] == name)) throw new Fail("51", "用户名已存在");
            long id = Db.Next("User", 1);
            u["UserId"] = id.ToString();
            u["OrganId"] = Organ;
            Db.Put("User", id, u);
            return id.ToString();
        }

        public string SecurityService_ModifyUser()
        {
            JObject u = Obj(1);
            if (string.IsNullOrEmpty(S(u["Password"]))) u.Remove("Password");
            u.Remove("UserName");
            Update("User", u, "UserId");
            return string.Empty;
        }

        // Settings are the organisation's SystemSetting list {SettingKey, SettingValue}.
        public string SecurityService_SetSettingValue()
        {
            return Text(PutSetting(Need(1), P(2)));
        }

        public static JObject PutSetting(string key, string value)
        {
            JObject s = Db.All("Setting").FirstOrDefault(x => (string)x["SettingKey"] == key) ?? new JObject { ["SettingKey"] = key };
            s["SettingValue"] = value ?? string.Empty;
            Save("Setting", s, "SettingId");
            return s;
        }

        static string Setting(string key, string def)
        {
            JObject s = Db.All("Setting").FirstOrDefault(x => (string)x["SettingKey"] == key);
            return s == null ? def : (string)s["SettingValue"];
        }

        // Shops of the user's organisation (one kept without is the first organisation's) the user may see: Permission
        // is a comma list of user names, empty for everyone.
        JArray Shops()
        {
            return new JArray(Db.All("Shop").Where(s => (S(s["OrganId"]) ?? OrganId) == Organ).Where(s => string.IsNullOrEmpty(S(s["Permission"])) || Can(1005)
                || S(s["Permission"]).Split(',').Contains((string)User["UserName"])));
        }

        static JObject FindShop(Func<JObject, bool> match)
        {
            JObject shop = Db.All("Shop").FirstOrDefault(match);
            if (shop == null) throw new Fail("51", "店铺不存在");
            return shop;
        }

        // A new shop's subscription is not paid: InvalidateDate is the day it is added.
        public string SecurityService_CreateTaobaoStatus3()
        {
            long userId = L(1);
            string nick = Need(2);
            int platform = (int)L(7);
            JObject shop = Db.All("Shop").FirstOrDefault(s => (long)N(s["UserId"]) == userId && (int)N(s["Platform"]) == platform);
            if (shop == null)
            {
                shop = new JObject
                {
                    ["UserId"] = userId, ["Platform"] = platform, ["AppKey"] = "", ["AppSecret"] = "", ["SyncStock"] = "0",
                    ["SyncBaseNum"] = 0, ["Permission"] = "", ["Fenxiao"] = "0", ["InvalidateDate"] = Iso(DateTime.Today), ["OrganId"] = Organ
                };
            }
            shop["Nick"] = nick;
            shop["SessionKey"] = P(3);
            shop["RefreshToken"] = P(4);
            shop["RefreshExpires"] = Iso(Date(Need(5)));
            shop["R2Expires"] = Iso(Date(Need(6)));
            shop["LastAccessTime"] = Now();
            Save("Shop", shop, "ShopId");
            return Text(shop);
        }

        public string SecurityService_DeleteTaobaoStatus()
        {
            long userId = L(1);
            JObject shop = FindShop(s => (long)N(s["UserId"]) == userId);
            Db.Del("Shop", Id(shop["ShopId"]));
            // FrmMultiShop removes the row of the user id it gets back.
            return userId.ToString();
        }

        // Empty when the shop is unknown (the list shows it as expired).
        public string SecurityService_GetTopMultiShopUserExpiryDate()
        {
            string nick = Need(1);
            JObject shop = Db.All("Shop").FirstOrDefault(s => (string)s["Nick"] == nick);
            return shop == null ? string.Empty : Date(S(shop["InvalidateDate"])).ToString("yyyy-MM-dd HH:mm:ss");
        }

        public string SecurityService_UpdateSyncStock()
        {
            long userId = L(1);
            JObject shop = FindShop(s => (long)N(s["UserId"]) == userId);
            shop["SyncStock"] = Need(2);
            if (!string.IsNullOrEmpty(P(3))) shop["SyncBaseNum"] = (int)L(3);
            Save("Shop", shop, "ShopId");
            return string.Empty;
        }

        public string SecurityService_UpdateShopPermission()
        {
            long userId = L(1);
            JObject shop = FindShop(s => (long)N(s["UserId"]) == userId);
            shop["Permission"] = P(2) ?? string.Empty;
            Save("Shop", shop, "ShopId");
            return string.Empty;
        }

        public string SecurityService_UpdateFenxiao()
        {
            int platform = (int)L(1);
            long userId = L(2);
            JObject shop = FindShop(s => (long)N(s["UserId"]) == userId && (int)N(s["Platform"]) == platform);
            shop["Fenxiao"] = Need(3);
            Save("Shop", shop, "ShopId");
            return string.Empty;
        }

        // Update<XX>Session("", nick or user id, token, refresh token, refresh expiry, token expiry).
        string UpdateSession(string prefix)
        {
            string who = Need(2);
            JObject shop = FindShop(s => S(s["Nick"]) != null && S(s["Nick"]).StartsWith(prefix)
                && (S(s["Nick"]) == who || S(s["Nick"]) == prefix + who || S(s["UserId"]) == who));
            shop["SessionKey"] = Need(3);
            shop["RefreshToken"] = P(4);
            shop["RefreshExpires"] = Iso(Date(Need(5)));
            shop["R2Expires"] = Iso(Date(Need(6)));
            shop["LastAccessTime"] = Now();
            Save("Shop", shop, "ShopId");
            return string.Empty;
        }

        public string SecurityService_UpdateALSession() { return UpdateSession("AL:"); }
        public string SecurityService_UpdateALASCPSession() { return UpdateSession("AS:"); }
        public string SecurityService_UpdateDWSession() { return UpdateSession("DW:"); }
        public string SecurityService_UpdateDYSession() { return UpdateSession("DY:"); }
        public string SecurityService_UpdateHSSession() { return UpdateSession("HS:"); }
        public string SecurityService_UpdateJDSession() { return UpdateSession("JD:"); }
        public string SecurityService_UpdateKSSession() { return UpdateSession("KS:"); }
        public string SecurityService_UpdatePDSession() { return UpdateSession("PD:"); }
        public string SecurityService_UpdateWDSession() { return UpdateSession("WD:"); }
        public string SecurityService_UpdateYZSession() { return UpdateSession("YZ:"); }
        public string SecurityService_UpdateZHSession() { return UpdateSession("ZH:"); }
        public string SecurityService_UpdateWXSession() { return UpdateSession("WX:"); }
        public string SecurityService_UpdateTBSession() { return UpdateSession(""); }

        // QueryWXAuth(code): the WeChat shops' sign-in, done as the third-party platform the app is: the authorization code
        // is exchanged at the WeChat stand-in (setting WXApiProxyUrl, its open platform's api_query_auth), the shop named
        // through api_get_authorizer_info; the reply is the token WXUtil.WXToken reads, its expiry times as dates, the
        // shop id the one this backend keeps for the appid (a new one for a shop not yet seen).
        public JObject SecurityService_QueryWXAuth()
        {
            string code = Need(1);
            string wx = Setting("WXApiProxyUrl", null);
            if (wx == null) return new JObject { ["errcode"] = 40029, ["errmsg"] = "invalid code" };
            JObject auth = Parse(new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 }.UploadString(wx + "/cgi-bin/component/api_query_auth", new JObject { ["authorization_code"] = code }.ToString()));
            if (auth["authorization_info"] == null) return auth;
            JObject info = (JObject)auth["authorization_info"];
            JObject who = Parse(new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 }.UploadString(wx + "/cgi-bin/component/api_get_authorizer_info", new JObject { ["authorizer_appid"] = info["authorizer_appid"] }.ToString()));
            if (who["authorizer_info"] == null) return who;
            string appid = S(info["authorizer_appid"]);
            JObject shop = Db.All("Shop").FirstOrDefault(s => (S(s["Nick"]) ?? "").StartsWith("WX:") && S(s["Nick"]).EndsWith("|" + appid));
            long shopId = shop != null ? (long)N(shop["UserId"]) : Db.Next("WXShopId", 2000000);
            return new JObject
            {
                ["shop_id"] = shopId.ToString(), ["shop_name"] = who["authorizer_info"]["nick_name"], ["authorizer_appid"] = appid,
                ["access_token"] = info["authorizer_access_token"], ["refresh_token"] = info["authorizer_refresh_token"],
                ["expires_in"] = DateTime.Now.AddSeconds((long)N(info["expires_in"])).ToString("yyyy-MM-dd HH:mm:ss"), ["refresh_expires_in"] = DateTime.Now.AddDays(30).ToString("yyyy-MM-dd HH:mm:ss")
            };
        }
    }
}
