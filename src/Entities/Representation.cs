using System;

namespace Evmenia.DranoNo.Windows.Entities
{
    /// <summary>
    /// Item/Code/Sku/SkuCode SellerNick 引用的分销商出来，可以直接调用更新库存接口
    /// </summary>
    public class ProductReference
    {
        /// <summary>
        /// 记录
        /// </summary>
        public int RecordId;
        /// <summary>
        /// 销售店铺
        /// </summary>
        public string SellerNick;
        /// <summary>
        /// 商品编码
        /// </summary>
        public long ItemId;
        /// <summary>
        /// 虚拟编码
        /// </summary>
        public string Code;
        /// <summary>
        /// Sku编号
        /// </summary>
        public string SkuId;
        /// <summary>
        /// Sku商家编码
        /// </summary>
        public string SkuCode;
        /// <summary>
        /// Sku名称
        /// </summary>
        public string SkuName;
        /// <summary>
        /// 引用数量
        /// </summary>
        public long Amount;
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime Modified;

        public ProductReference()
        { }
    }

    #region AdShow
    /// <summary>
    /// 广告展示，服务端广告管理存储的广告都是这个格式
    /// </summary>
    public class AdShow
    {
        /// <summary>
        /// 广告序号
        /// </summary>
        public int Id;
        /// <summary>
        /// 标题 只是用于分辨方便维护的标识 可选
        /// </summary>
        public string Title;
        /// <summary>
        /// Url 可选 地址 完整url 包括http https
        /// </summary>
        public string Url;
        /// <summary>
        /// 响应后的页面内容片段 注意并非完整htm  如果定义了Url 不应该定义该字段
        /// </summary>
        public string Content;
        /// <summary>
        /// 开始时间 选 和 结束时间  只存储了年月日 均可选
        /// </summary>
        public string BeginTime;
        /// <summary>
        /// 结束时间 
        /// </summary>
        public string EndTime;
        /// <summary>
        /// 默认为按天Day 每天一次展示   存储还有每月repeat为Month
        /// 实际该字段未用到 仅做分辨方便维护的标识 可选
        /// </summary>
        public string Repeat;
        /// <summary>
        /// 广告窗体宽
        /// </summary>
        public int Width;
        /// <summary>
        /// 广告窗体高
        /// </summary>
        public int Height;
        /// <summary>
        /// 客户端打开窗体时做的操作 仅做分辨方便维护的标识 可选
        /// </summary>
        public string Detail;

        /// <summary>
        /// 从json中构建
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public static AdShow Parse(string txt)
        {
            Jayrock.Json.JsonObject __json = new Jayrock.Json.JsonObject();

            // Any failure, such as bad JSON, a wrong field type or an unparsable number, is logged
            // and turned into a null result. Callers must check for null.
            try
            {
                __json.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(txt)));
                return AdShow.Parse(__json);
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
                return null;
            }
        }

        /// <summary>
        /// 从Jayrock.Json.JsonObject 中取得
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static AdShow Parse(Jayrock.Json.JsonObject json)
        {
            // Missing keys keep their defaults: null strings, and 0 for Id, Width and Height.
            // Numbers go through ToString and int.Parse, so both 300 and "300" give 300, but 300.5
            // throws. A string field holding a non-string value throws InvalidCastException.
            AdShow __temp = new AdShow();
            if (json.Contains("Id"))
                __temp.Id = int.Parse(json["Id"].ToString());
            if (json.Contains("Title"))
                __temp.Title = (string)json["Title"];
            if (json.Contains("Url"))
                __temp.Url = (string)json["Url"];
            if (json.Contains("Content"))
                __temp.Content = (string)json["Content"];
            if (json.Contains("BeginTime"))
                __temp.BeginTime = (string)json["BeginTime"];
            if (json.Contains("EndTime"))
                __temp.EndTime = (string)json["EndTime"];
            if (json.Contains("Repeat"))
                __temp.Repeat = (string)json["Repeat"];
            if (json.Contains("Width"))
                __temp.Width = int.Parse(json["Width"].ToString());
            if (json.Contains("Height"))
                __temp.Height = int.Parse(json["Height"].ToString());
            if (json.Contains("Detail"))
                __temp.Detail = (string)json["Detail"];

            return __temp;
        }

        /// <summary>
        /// 获取转换后的json串
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // Id, Width and Height are always written, even when 0, and null strings are left out.
            // Parse(ToJson()) therefore gives back the same field values.
            Jayrock.Json.JsonObject setting = new Jayrock.Json.JsonObject();
            setting.Put("Id", this.Id);
            if (this.Title != null)
                setting.Put("Title", this.Title);
            if (this.Url != null)
                setting.Put("Url", this.Url);
            if (this.Content != null)
                setting.Put("Content", this.Content);
            if (this.BeginTime != null)
                setting.Put("BeginTime", this.BeginTime);
            if (this.EndTime != null)
                setting.Put("EndTime", this.EndTime);
            if (this.Repeat != null)
                setting.Put("Repeat", this.Repeat);
            setting.Put("Width", this.Width);
            setting.Put("Height", this.Height);
            if (this.Detail != null)
                setting.Put("Detail", this.Detail);

            return setting.ToString();
        }

        /// <summary>
        /// 转换后为json串，调用序列化也是调用本函数，使AdShow.ToString()可用
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns the JSON text, so string concatenation or logging of an AdShow produces its
            // JSON.
            return ToJson();
        }
    }
    #endregion
}
