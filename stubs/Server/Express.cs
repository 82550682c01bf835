// Stands in for the backend's ExpressService (sender profiles, express templates and their background
// images, custom e-waybill areas, the 微商 helper's area map, order processing flags) and RdsService (shared
// "超享" branches, the applications for them and their recharge records, waybill recycling).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class Api
    {
        public static string DataDir;

        // Sender profile per shop (Shop is the nick).
        public JArray ExpressService_GetShopMailList() { return new JArray(Db.All("ShopMail")); }

        public string ExpressService_CreateOrModifyShopMail()
        {
            JObject m = Obj(1);
            JObject old = Db.All("ShopMail").FirstOrDefault(x => S(x["Shop"]) == S(m["Shop"]));
            m["MailId"] = old == null ? 0 : old["MailId"];
            Save("ShopMail", m, "MailId");
            return string.Empty;
        }

        // Dot-matrix templates; a background image sent as Base64 is kept under MobanBg/ and served from there.
        public JArray ExpressService_GetTemplateList() { return new JArray(Db.All("ExpressTemplate")); }

        string SaveBackground(long id, string base64)
        {
            string name = id + "_" + DateTime.Now.Ticks + ".jpg";
            Directory.CreateDirectory(Path.Combine(DataDir, "MobanBg"));
            File.WriteAllBytes(Path.Combine(DataDir, "MobanBg", name), Convert.FromBase64String(base64));
            return "http://" + Host + "/MobanBg/" + name;
        }

        // CreateTemplate(name, note, content, background): replies the id and the background's URL on two lines.
        public string ExpressService_CreateTemplate()
        {
            JObject t = new JObject { ["TemplateId"] = 0, ["Name"] = Need(1), ["Note"] = P(2) ?? "", ["Content"] = Need(3), ["Background"] = "", ["ApplyTo"] = "", ["OrganId"] = OrganId, ["CreateDate"] = Now() };
            long id = Save("ExpressTemplate", t, "TemplateId");
            if (!string.IsNullOrEmpty(P(4))) t["Background"] = SaveBackground(id, P(4));
            Db.Put("ExpressTemplate", id, t);
            return id + "\n" + S(t["Background"]);
        }

        public string ExpressService_ModifyTemplate()
        {
            long id = L(1);
            JObject t = Db.Get("ExpressTemplate", id) ?? throw new Fail("51", "模板不存在");
            t["Name"] = Need(2);
            t["Note"] = P(3) ?? "";
            t["Content"] = Need(4);
            if (!string.IsNullOrEmpty(P(5))) t["Background"] = SaveBackground(id, P(5));
            Db.Put("ExpressTemplate", id, t);
            return id.ToString();
        }

        public string ExpressService_DeleteTemplate()
        {
            if (Delete("ExpressTemplate", Need(1)) == 0) throw new Fail("51", "模板不存在");
            return Need(1);
        }

        // SetTemplateApplyTo(id, comma list of logistics companies).
        public string ExpressService_SetTemplateApplyTo()
        {
            long id = L(1);
            JObject t = Db.Get("ExpressTemplate", id) ?? throw new Fail("51", "模板不存在");
            t["ApplyTo"] = P(2) ?? "";
            Db.Put("ExpressTemplate", id, t);
            return id.ToString();
        }

        // GetTemplateBgList(keyword, page, size): the templates that have a background, by name.
        public JArray ExpressService_GetTemplateBgList()
        {
            string key = P(1) ?? "";
            int page = Math.Max(1, (int)L(2)), size = Math.Max(1, (int)L(3));
            return new JArray(Db.All("ExpressTemplate").Where(t => !string.IsNullOrEmpty(S(t["Background"])) && S(t["Name"]).Contains(key)).Skip((page - 1) * size).Take(size));
        }

        // Custom areas of e-waybill templates: {"list":[{recordId, cpCode, name, type, standardUrl, url, keys,
        // status, operator, modified}]}; url is the area's editing page on this host.
        public JObject ExpressService_GetCustomTemplateList()
        {
            string platform = P(1), cp = P(2), flag = P(3);
            return new JObject
            {
                ["list"] = new JArray(Db.All("CustomTemplate").Where(t => S(t["platform"]) == platform
                    && (string.IsNullOrEmpty(cp) || S(t["cpCode"]) == cp) && (flag == "-1" || string.IsNullOrEmpty(flag) || S(t["status"]) == flag)))
            };
        }

        // CreateCustomTemplate(platform, cp, render type, standard template id, standard url, name, splittable, SID).
        public JObject ExpressService_CreateCustomTemplate()
        {
            JObject t = new JObject
            {
                ["recordId"] = 0, ["platform"] = Need(1), ["cpCode"] = Need(2), ["type"] = (int)L(3), ["standardTemplateId"] = P(4), ["standardUrl"] = P(5),
                ["name"] = Need(6), ["splittable"] = P(7), ["keys"] = "", ["status"] = 1, ["operator"] = User["UserName"],
                ["modified"] = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds
            };
            long id = Save("CustomTemplate", t, "recordId");
            t["url"] = "/CustomArea.aspx?id=" + id;
            Db.Put("CustomTemplate", id, t);
            return new JObject { ["url"] = t["url"], ["recordId"] = id };
        }

        public JObject ExpressService_GetEditCustomTemplateUrl()
        {
            JObject t = Db.Get("CustomTemplate", L(1)) ?? throw new Fail("51", "模板不存在");
            return new JObject { ["url"] = t["url"] };
        }

        // Replies the deleted id, which FrmCustomTemplates takes off its list.
        public JObject ExpressService_DeleteCustomTemplate()
        {
            if (Delete("CustomTemplate", Need(1)) == 0) throw new Fail("51", "模板不存在");
            return new JObject { ["templateId"] = L(1) };
        }

        // Preferred logistics per area, as dlgAreaLogisticsMap saves them (the whole list each time).
        public JArray ExpressService_GetAreaLogisticsList() { return new JArray(Db.All("AreaLogistics")); }

        public string ExpressService_SaveAreaLogisticsList()
        {
            JArray list = JsonConvert.DeserializeObject<JArray>(Need(1));
            Db.Clear("AreaLogistics");
            long id = 1;
            foreach (JObject a in list.Children<JObject>()) Db.Put("AreaLogistics", id++, a);
            return string.Empty;
        }

        // Order memos pushed by DouDian: none reach this stand-in.
        public string ExpressService_GetDouDianTradeMemoList() { return "[]"; }

        // The 微商 helper's area map (Data/WsAreaMap.dat, as WSHelper.BuildAreasMap.BuildJson builds it from China's
        // areas): the address the client downloads it from.
        public string ExpressService_WSAreaMap() { return "http://" + Host + "/Data/WsAreaMap.dat"; }

        // Order processing flags (TopTradeStatus), kept per seller and trade; Updated is when they arrived.
        public string ExpressService_UpdateTopTradeStatusListGZipV2()
        {
            List<JObject> all = Db.All("TradeStatus");
            foreach (JObject t in JsonConvert.DeserializeObject<JArray>(Gunzip(Need(1)), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }).Children<JObject>())
            {
                JObject old = all.FirstOrDefault(x => S(x["SellerNick"]) == S(t["SellerNick"]) && S(x["TradeId"]) == S(t["TradeId"]));
                t["StatusId"] = old == null ? 0 : old["StatusId"];
                t["Updated"] = Now();
                Save("TradeStatus", t, "StatusId");
                if (old == null) all.Add(t);
            }
            return string.Empty;
        }

        // GetTopTradeStatusListV2(nick, since): the server time, then the flags changed since.
        public string ExpressService_GetTopTradeStatusListV2()
        {
            string nick = Need(1);
            DateTime since = Date(Need(2));
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            return now + "\n" + Text(new JArray(Db.All("TradeStatus").Where(t => S(t["SellerNick"]) == nick && Date(S(t["Updated"])) >= since)));
        }

        // GetTopTradeStatusListByExpressCode(comma list of nicks, waybill code).
        public JArray ExpressService_GetTopTradeStatusListByExpressCode()
        {
            List<string> nicks = Need(1).Split(',').ToList();
            string code = Need(2);
            return new JArray(Db.All("TradeStatus").Where(t => nicks.Contains(S(t["SellerNick"])) && S(t["ExpressCode"]) == code));
        }

        // Shared branches: a branch published (ShareId), applications for it (ApplyId; Status 0 waiting for
        // the publisher, 1 approved, 2 stopped).
        public string RdsService_AddPublishBranch()
        {
            JObject b = Obj(1);
            b["ShareId"] = 0;
            b["OrganId"] = OrganId;
            return Save("PublishBranch", b, "ShareId").ToString();
        }

        // SearchPublishBranchList(platform, cp, province, city, town); empty filters match all.
        public JArray RdsService_SearchPublishBranchList()
        {
            string[] keys = { "Platform", "CpCode", "Province", "City", "Town" };
            return new JArray(Db.All("PublishBranch").Where(b => Enumerable.Range(0, 5).All(i => string.IsNullOrEmpty(P(i + 1)) || S(b[keys[i]]) == P(i + 1))));
        }

        public string RdsService_AddPublishBranchApply()
        {
            JObject a = Obj(1);
            if (Db.Get("PublishBranch", Id(a["ShareId"])) == null) throw new Fail("51", "网点不存在");
            a["ApplyId"] = 0;
            a["Status"] = 0;
            a["OrganId"] = OrganId;
            return Save("PublishBranchApply", a, "ApplyId").ToString();
        }

        public JArray RdsService_GetMyPublishBranchApplyList() { return new JArray(Db.All("PublishBranchApply")); }

        // GetPublishBranchApplyValidList(platform, cp): the approved applications.
        public JArray RdsService_GetPublishBranchApplyValidList()
        {
            string platform = Need(1), cp = P(2);
            return new JArray(Db.All("PublishBranchApply").Where(a => S(a["Platform"]) == platform && (string.IsNullOrEmpty(cp) || S(a["CpCode"]) == cp) && (int)N(a["Status"]) == 1));
        }

        JObject BranchApply(long applyId)
        {
            return Db.Get("PublishBranchApply", applyId) ?? throw new Fail("51", "申请不存在");
        }

        // UpdatePublishBranchApply(applyId, contact, phone).
        public string RdsService_UpdatePublishBranchApply()
        {
            JObject a = BranchApply(L(1));
            a["Contact"] = P(2) ?? "";
            a["Phone"] = P(3) ?? "";
            Db.Put("PublishBranchApply", Id(a["ApplyId"]), a);
            return string.Empty;
        }

        // SetMyPublishBranchApplyStatus(applyId, status): replies "applyId,status".
        public string RdsService_SetMyPublishBranchApplyStatus()
        {
            JObject a = BranchApply(L(1));
            a["Status"] = (int)L(2);
            Db.Put("PublishBranchApply", Id(a["ApplyId"]), a);
            return S(a["ApplyId"]) + "," + S(a["Status"]);
        }

        // The waybills a branch's owner tops an application up with, recorded outside the program: put in at start.
        public static void PutRechargeRecords(JArray records)
        {
            Db.Clear("RechargeRecord");
            foreach (JObject r in records)
            {
                r["RecordId"] = 0;
                Save("RechargeRecord", r, "RecordId");
            }
        }

        // GetRechargeRecordList(applyId): the application's records {CreateTime, Quantity, Operator, Note}.
        public JArray RdsService_GetRechargeRecordList()
        {
            long applyId = L(1);
            return new JArray(Db.All("RechargeRecord").Where(r => Id(r["ApplyId"]) == applyId));
        }

        // RecycleWaybillCode(platform, cp, comma list of codes): one record per code, Goods empty when it was
        // recycled now and holding the reason when not.
        public JArray RdsService_RecycleWaybillCode()
        {
            string platform = Need(1), cp = Need(2);
            List<JObject> done = Db.All("Recycled");
            JArray list = new JArray();
            foreach (string code in Need(3).Split(',').Select(c => c.Trim()).Where(c => c.Length > 0))
            {
                JObject old = done.FirstOrDefault(r => S(r["WaybillCode"]) == code && S(r["CpCode"]) == cp);
                if (old != null)
                {
                    list.Add(new JObject { ["WaybillCode"] = code, ["BranchCode"] = old["BranchCode"], ["CancelDate"] = old["CancelDate"], ["Goods"] = "该单号已回收" });
                    continue;
                }
                JObject r2 = new JObject { ["RecordId"] = 0, ["Platform"] = platform, ["CpCode"] = cp, ["WaybillCode"] = code, ["BranchCode"] = "", ["CancelDate"] = Now(), ["Goods"] = null };
                Save("Recycled", r2, "RecordId");
                list.Add(r2);
            }
            return list;
        }

        // QimenEventProduceBatch(DES session, trade ids, nick, status): order events for the platform, kept here.
        public string RdsService_QimenEventProduceBatch()
        {
            Save("QimenEvent", new JObject { ["Tids"] = Need(2), ["Nick"] = P(3), ["Status"] = P(4), ["CreateDate"] = Now() }, "EventId");
            return string.Empty;
        }
    }
}
