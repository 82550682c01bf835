/*
 * Maps an order JSON object into a WeiDianTrade with its buyer, line items and per-item refund
 * data. WeiDianTrade.Parse calls WeiDianBuyer.Parse and then WeiDianOrder.Parse for each element
 * of items, and each order calls WeiDianRefundInfo.Parse when refund_info is present. Money, time
 * and most other values are kept as the raw JSON strings; only order_id, item_id, quantity and
 * is_delivered become numbers. None of the Parse methods catches exceptions, so one bad value
 * aborts the whole trade.
 */
using System;
using System.Collections.Generic;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows
{
    public class WeiDianTrade
    {
        public long order_id;
        public WeiDianBuyer buyer_info;
        public String express_no;
        public String express;
        public String express_type;
        public String send_time;
        public String express_fee; //运费
        public String total_fee;  //总费用
        public String price;  //实付
        public String trade_no;
        public String total;  //数量*总价
        public String quantity;  //数量
        public String status_ori;
        public String note;  //买家留言
        public String express_note;
        public String seller_id;
        public String discount;  //折扣类型 
        public String discount_amount; //折扣金额
        public String discount_info; //折扣信息
        public String original_total_price; //原价
        public String real_income_price;
        public String seller_name;  //商家名称
        public String user_phone;  //客户电话
        public String is_close;
        public String add_time;  
        public String pay_time;
        public String update_time;
        public String order_type; //订单类型
        public String order_type_des;
        public String argue_flag;
        public String confirm_expire;
        public String f_shop_name; //父店铺名称
        public String f_phone; //父店铺电话
        public List<WeiDianOrder> items;

        public static WeiDianTrade Parse(JsonObject json)
        {
            WeiDianTrade ret = new WeiDianTrade();
            if (json.Contains("order_id"))
            {
                ret.order_id = Utility.ParseLong(json["order_id"].ToString());
            }
            // A missing order_id leaves 0, so a trade without a positive id is dropped and the
            // caller gets null rather than a partial object.
            if ( ret.order_id <= 0 )
            {//无效订单
                return null;
            }
            ret.buyer_info = WeiDianBuyer.Parse(json["buyer_info"] as JsonObject);
            // Each direct (String) cast needs a JSON string or null; a number or object value
            // throws InvalidCastException, which propagates to the caller.
            ret.express = (String)json["express"];
            ret.express_no = (String)json["express_no"];
            ret.express_type = (String)json["express_type"];
            ret.send_time = (String)json["send_time"];
            ret.express_fee = (String)json["express_fee"];
            ret.total_fee = (String)json["total_fee"];
            ret.price = (String)json["price"];
            ret.trade_no = (String)json["trade_no"];
            ret.total = (String)json["total"];
            ret.quantity = (String)json["quantity"];
            ret.status_ori = (String)json["status_ori"];
            ret.note = (String)json["note"];
            ret.express_note = (String)json["express_note"];
            ret.seller_id = (String)json["seller_id"];
            ret.discount = (String)json["discount"];
            ret.discount_amount = (String)json["discount_amount"];
            ret.original_total_price = (String)json["original_total_price"];
            ret.real_income_price = (String)json["real_income_price"];
            ret.seller_name = (String)json["seller_name"];
            ret.user_phone = (String)json["user_phone"];
            ret.add_time = (String)json["add_time"];
            ret.pay_time = (String)json["pay_time"];
            ret.order_type = (String)json["order_type"];
            ret.f_shop_name = (String)json["f_shop_name"];
            ret.f_phone = (String)json["f_phone"];
            
            // Without an items key, items stays null rather than becoming an empty list, so
            // callers must check for null before iterating.
            if (json.Contains("items"))
            {
                // The as cast yields null if items is not an array, and items.Count then throws
                // NullReferenceException.
                JsonArray items = json["items"] as JsonArray;
                ret.items = new List<WeiDianOrder>();
                for (int i = 0; i < items.Count; i++)
                {
                    // WeiDianOrder.Parse never returns null, so the list has exactly one entry per
                    // array element, in array order.
                    ret.items.Add(WeiDianOrder.Parse(items[i] as JsonObject));
                }
            }
            return ret;

        }
    }

    public class WeiDianBuyer
    {
        public string name;
        public string post;
        public string phone;
        public String province;
        public String city;
        public String region;
        public String self_address;

        /// <summary>
        /// Copies the seven fields by direct string cast, with no presence checks or trimming.
        /// </summary>
        public static WeiDianBuyer Parse(JsonObject json)
        {
            WeiDianBuyer ret = new WeiDianBuyer();
            ret.name = (String)json["name"];
            ret.post = (String)json["post"];
            ret.province = (String)json["province"];
            ret.city = (String)json["city"];
            ret.region = (String)json["region"];
            ret.self_address = (string)json["self_address"];
            ret.phone = (string)json["phone"];
            return ret;

        }
    }

    public class WeiDianOrder
    {
        public long item_id;
        public string item_name;
        public String price;
        public int quantity;
        public String total_price;
        public String sku_id;
        public String sku_title;
        public String img;
        public String merchant_code;
        public String sku_merchant_code;
        public int is_delivered;
        public WeiDianRefundInfo refund_info;
        

        public static WeiDianOrder Parse(JsonObject json)
        {
            WeiDianOrder ret = new WeiDianOrder();
            // item_id is optional and stays 0 when absent. quantity and is_delivered have no
            // Contains check and go through int.Parse, which throws FormatException on text such
            // as "1.5".
            if (json.Contains("item_id"))
            {
                ret.item_id = long.Parse(json["item_id"].ToString());
            }
            ret.item_name = (String)json["item_name"];
            ret.price = (String)json["price"];
            ret.quantity = int.Parse(json["quantity"].ToString());
            ret.total_price = (String)json["total_price"];
            ret.sku_id = (String)json["sku_id"];
            ret.sku_title = (String)json["sku_title"];
            ret.img = (String)json["img"];
            ret.merchant_code = (String)json["merchant_code"];
            ret.sku_merchant_code = (String)json["sku_merchant_code"];
            ret.is_delivered = int.Parse(json["is_delivered"].ToString());
            // refund_info ends up null both when the key is missing and when
            // WeiDianRefundInfo.Parse rejects it for lacking a refund_no.
            if (json.Contains("refund_info"))
            {
                ret.refund_info = WeiDianRefundInfo.Parse(json["refund_info"] as JsonObject);
            }
            return ret;

        }
    }

    public class WeiDianRefundInfo
    {
        public String refund_fee; //退款金额，分
        public String refund_express_fee; //退邮费，分
        public String refund_item_fee;
        public String refund_status_ori;
        public String refund_status;
        public String refund_no;
        public String refund_kind;

        public static WeiDianRefundInfo Parse(JsonObject json)
        {
            WeiDianRefundInfo ret = new WeiDianRefundInfo();
            ret.refund_no = (string)json["refund_no"];
            // refund_no gates everything: when it is null or empty the method returns null without
            // reading the other keys, so a non-null result always carries a refund number.
            if (!string.IsNullOrEmpty(ret.refund_no))
            {
                // The fee fields stay as the JSON strings, so any arithmetic on them requires the
                // caller to parse them first.
                ret.refund_fee = (string)json["refund_fee"];
                ret.refund_express_fee = (string)json["refund_express_fee"];
                ret.refund_status = (string)json["refund_status"];
                ret.refund_status_ori = (string)json["refund_status_ori"];
                ret.refund_kind = (string)json["refund_kind"];
                return ret;
            }
            else
            {
                return null;
            }
        }
    }
}
