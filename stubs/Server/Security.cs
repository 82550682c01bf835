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

        public static string Md5(string s)
        {
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("X2")));
            }
        }

        // First start: one organisation, its administrator and the two demo users FrmLogin lists.
        public static void Seed()
        {
            if (Db.All("User").Count > 0) return;
            AddUser("admin", "管理员", "Admin@123", AllOperations);
            AddUser("演示用户(仓管)", "仓管", "123", KeeperOperations);
            AddUser("演示用户(客服)", "客服", "123", ServiceOperations);
        }

        static void AddUser(string name, string nick, string password, int[] operations)
        {
            JObject u = new JObject
            {
                ["UserName"] = name, ["NickName"] = nick, ["Password"] = Md5(password), ["OrganId"] = OrganId,
                ["RegEmail"] = "", ["Note"] = "", ["Status"] = 0, ["OperationIds"] = new JArray(operations)
            };
            u["UserId"] = Db.Next("User", 1).ToString();
            Db.Put("User", long.Parse((string)u["UserId"]), u);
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
                Text(new JArray(Db.All("User").Select(Public))),
                "[]",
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

        // Shops the user may see: Permission is a comma list of user names, empty for everyone.
        JArray Shops()
        {
            return new JArray(Db.All("Shop").Where(s => string.IsNullOrEmpty(S(s["Permission"])) || Can(1005)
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
                    ["SyncBaseNum"] = 0, ["Permission"] = "", ["Fenxiao"] = "0", ["InvalidateDate"] = Iso(DateTime.Today)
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
            return string.Empty;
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
    }
}
