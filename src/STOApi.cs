/*
 * Builds credential tokens and sends form-encoded POST requests to a remote courier interface: one
 * call fetches waybill numbers and the other uploads one order record. CreateToken chooses the
 * server URL and the data digest from the customer name. RequestExpnos and PostOrders copy the
 * token's fields into a NameValueCollection and post it to the same action path. A 200 response
 * body goes to a response class that parses it; any other status becomes an error response with
 * local code T15. The two Test methods run these calls against the development server, and
 * ExpnosQueue is a static queue shared across the process.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 申通上行接口
    /// </summary>
    class STOApi
    {
        #region "变量和属性"
        /// <summary>
        /// 开发测试服务器地址
        /// </summary>
        public const string DEV_SERVER_URL = "http://203.0.113.27:9098/msd_vip/";
        /// <summary>
        /// 服务器地址
        /// </summary>
        public static readonly string SERVER_URL = Properties.Settings.Default.STOServerUrl;
        /// <summary>
        /// 保存下来的快递单
        /// </summary>
        public static ThreadSafeQueue<string> ExpnosQueue = new ThreadSafeQueue<string>();
        #endregion


        #region "静态方法"
        /// <summary>
        /// 快速创建token
        /// </summary>
        /// <returns></returns>
        public static STOToken CreateToken(string cusName, string cusPwd, string siteName)
        {
            // Both branches fill every field, and only ServerUrl and DataDigest differ, so a
            // development token carries the same credentials that were passed in.
            STOToken vo = new STOToken();

            // Only this exact literal selects the development server and its digest. The
            // comparison is ordinal and case-sensitive, so a name with extra spaces, any other
            // name, or null goes to the configured server.
            if ("东商".Equals(cusName))
            {
                vo.ServerUrl = DEV_SERVER_URL;
                vo.CusName = cusName;
                vo.CusPwd = cusPwd;
                vo.SiteName = siteName;
                vo.DataDigest = "YOUR_TEST_DATA_DIGEST";
            }
            else
            {
                // SERVER_URL is read once from application settings when the class is first used,
                // so changing the setting later does not affect tokens built afterwards.
                vo.ServerUrl = SERVER_URL;
                vo.CusName = cusName;
                vo.CusPwd = cusPwd;
                vo.SiteName = siteName;
                vo.DataDigest = "YOUR_DATA_DIGEST";
            }
            return vo;
        }

        /// <summary>
        /// 请求快递单号
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public static StoExpnosResponse RequestExpnos(STOToken token, int count)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection nvs = new NameValueCollection();
            // vip0009 is the operation code this method sends to get numbers; PostOrders sends
            // vip0007 to the same action path.
            nvs.Add("code", "vip0009");
            nvs.Add("data_digest", token.DataDigest);
            nvs.Add("cuspwd", token.CusPwd);
            nvs.Add("cusname", token.CusName);
            nvs.Add("cusite", token.SiteName);
            // The count is sent as a decimal string and is not checked here, so zero or a negative
            // count reaches the server unchanged, and any rejection comes back as an error code in
            // the body.
            nvs.Add("len", count.ToString());
            ResponseResult txt = new ResponseResult();
            // The URL is built by plain concatenation, so ServerUrl must end with a slash, as
            // DEV_SERVER_URL does.
            txt.Text = client.Post(token.ServerUrl + "PreviewInterfaceAction.action", nvs);
            // The status is read after Post returns and alone decides whether the body is parsed.
            txt.Status = client.StatusCode;
            client = null;
            StoExpnosResponse response = null;
            // With 200 the StoExpnosResponse constructor sets IsError from the body's success flag
            // and, on success, fills Expnos from the data field.
            if (txt.Status == HttpStatusCode.OK)
            {
                response = new StoExpnosResponse(txt.Text);
            }
            else
            {
                // Any other status gives a hand-built error with no Expnos, so callers must check
                // IsError before they read Expnos.
                response = new StoExpnosResponse();
                response.IsError = true;
                response.ErrorCode = "T15";
                response.ErrorMessage = "无法访问申通服务";
            }
            return response;
        }

        /// <summary>
        /// 测试获取快递单
        /// </summary>
        public static void TestRequestExpnos()
        {
            // Asks for a single number with the development token and discards the result.
            STOToken token = CreateToken("东商", "test", "上海陈行公司");
            RequestExpnos(token,1);
        }

        /// <summary>
        /// 传订单
        /// </summary>
        /// <param name="token"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static StoPostOrderResponse PostOrders(STOToken token, StoOrderPostData data)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection nvs = new NameValueCollection();
            nvs.Add("code", "vip0007");
            nvs.Add("data_digest", token.DataDigest);
            nvs.Add("cuspwd", token.CusPwd);
            // Unlike RequestExpnos, this sends no cusname field; the customer travels inside the
            // order record as sendcus.
            nvs.Add("cusite", token.SiteName);
            // The record's ToString text is wrapped in square brackets, so the server receives a
            // list of one record; the response parser likewise reads only the first element of the
            // returned array.
            nvs.Add("data", "[" + data.ToString() + "]");

            ResponseResult txt = new ResponseResult();
            txt.Text = client.Post(token.ServerUrl + "PreviewInterfaceAction.action", nvs);
            txt.Status = client.StatusCode;
            client = null;
            StoPostOrderResponse response = null;
            // Same status rule as RequestExpnos: only 200 is parsed, and anything else becomes a
            // T15 error with orderno, bigchar and expno left null.
            if (txt.Status == HttpStatusCode.OK)
            {
                response = new StoPostOrderResponse(txt.Text);
            }
            else 
            {
                response = new StoPostOrderResponse();              
                response.IsError = true;
                response.ErrorCode = "T15";
                response.ErrorMessage = "无法访问申通服务";
            }
            return response;
        }

        /// <summary>
        /// 测试上传
        /// </summary>
        public static void TestPostOrders()
        {
            // The test order takes sendsite and sendcus from this token, so the order matches the
            // credentials sent with it.
            STOToken token = CreateToken("东商", "test", "上海陈行公司");

            List<StoOrderPostData> list = new List<StoOrderPostData>();
            StoOrderPostData temp = new StoOrderPostData();
            temp.billno = "220000000084";
            temp.senddate = "2015-03-31";
            temp.sendsite = token.SiteName;
            temp.sendcus = token.CusName;
            temp.sendperson = "测试寄件人";
            temp.sendprovince = "广西省";
            temp.sendcity = "南宁市";
            temp.sendarea = "兴宁区";
            temp.sendaddress = "示例路1号";
            temp.sendtel = "13800000000";
            temp.receivecus = "示例公司";
            temp.receiveperson = "测试收件人";
            temp.receivetel = "13900000000";
            temp.receiveprovince = "广西壮族自治区";
            temp.receivecity = "柳州市";
            temp.receivearea = "鱼峰区";
            temp.receiveaddress = "示例路2号";
            temp.weight = "1.5";
            temp.orderno = "909510621184479";
            temp.goodsname = "鞋子";
            list.Add(temp);
            // PostOrders takes one record, so the single order is passed directly.
            PostOrders(token, temp);
        }
        #endregion

        #region "请求和响应定义类"

        /// <summary>
        /// Pairs an operation code with a payload object as plain public fields, with no behaviour
        /// of its own.
        /// </summary>
        public abstract class StoRequest
        {
            public string code;
            public StoBaseRequestData data;
        }
 
      

        /// <summary>
        /// Holds everything the request methods read: the base URL that the action path is appended
        /// to, plus the digest, customer name, password and site sent as form fields. These are
        /// plain mutable fields, so a change made after CreateToken applies to the next request.
        /// </summary>
        public class STOToken
        {
            public string ServerUrl;
            public string DataDigest;
            public string CusName;
            public string CusPwd;
            public string SiteName;


        }



        #endregion
    }

    /// <summary>
    /// One order record for PostOrders. Every field is a string, including senddate and weight, so
    /// their formats are up to the caller; the test passes a year-month-day date and a weight of
    /// 1.5.
    /// </summary>
    public class StoOrderPostData : Evmenia.DranoNo.Windows.StoBaseRequestData
    {
        /// <summary>
        /// 运单号
        /// </summary>
        public string billno;
        /// <summary>
        /// 寄件日期
        /// </summary>
        public string senddate;
        /// <summary>
        /// 网点名称
        /// </summary>
        public string sendsite;
        /// <summary>
        /// 客户编码
        /// </summary>
        public string sendcus;
        /// <summary>
        /// 寄件人
        /// </summary>
        public string sendperson;
        /// <summary>
        /// 寄件电话
        /// </summary>
        public string sendtel;
        /// <summary>
        /// 收件人公司
        /// </summary>
        public string receivecus;
        /// <summary>
        /// 收件人
        /// </summary>
        public string receiveperson;
        /// <summary>
        /// 收件电话
        /// </summary>
        public string receivetel;
        /// <summary>
        /// 货品名称
        /// </summary>
        public string goodsname;
        /// <summary>
        /// 录入时间
        /// </summary>
        public string inputdate;
        /// <summary>
        /// 录入人
        /// </summary>
        public string inputperson;
        /// <summary>
        /// 录入网点
        /// </summary>
        public string inputsite;
        /// <summary>
        /// 最后编辑时间
        /// </summary>
        public string lasteditdate;
        /// <summary>
        /// 最后编辑人
        /// </summary>
        public string lasteditperson;
        /// <summary>
        /// 最后编辑网点
        /// </summary>
        public string lasteditsite;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark;
        /// <summary>
        /// 收件省
        /// </summary>
        public string receiveprovince;
        /// <summary>
        /// 收件市
        /// </summary>
        public string receivecity;
        /// <summary>
        /// 收件区/县
        /// </summary>
        public string receivearea;
        /// <summary>
        /// 收件详细地址
        /// </summary>
        public string receiveaddress;
        /// <summary>
        /// 寄件省
        /// </summary>
        public string sendprovince;
        /// <summary>
        /// 寄件市
        /// </summary>
        public string sendcity;
        /// <summary>
        /// 寄件区/县
        /// </summary>
        public string sendarea;
        /// <summary>
        /// 寄件详细地址
        /// </summary>
        public string sendaddress;
        /// <summary>
        /// 重量
        /// </summary>
        public string weight;
        /// <summary>
        /// 产品编码
        /// </summary>
        public string productcode;
        /// <summary>
        /// 订单号
        /// </summary>
        public string orderno;
    }
}
