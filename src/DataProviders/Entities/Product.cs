/*
 * Holds a product, kits included, with its prices, stock limits, sale properties, SKUs, kit parts
 * and per-warehouse stock. Json.NET converts it to and from JSON, and Clone gives a shallow copy
 * for editing.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 产品（套件也是产品，IsComponent = 1）
    /// </summary>
    public class Product
    {
        public int ItemId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Model { get; set; }
        public string Brand { get; set; }
        public string Unit { get; set; }
        public string Barcode { get; set; }
        public string Shelf { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// "1" 启用，"0" 停用
        /// </summary>
        public string Enable { get; set; }
        public int IsComponent { get; set; }
        public int CategoryId { get; set; }
        public string OrganId { get; set; }
        public double Cost { get; set; }
        public double Price1 { get; set; }
        public double Price2 { get; set; }
        public double Weight { get; set; }
        public double CurrStock { get; set; }
        /// <summary>
        /// Nullable, so an unset limit can be told apart from a limit of zero.
        /// </summary>
        public double? MinStock { get; set; }
        public double? MaxStock { get; set; }
        /// <summary>
        /// 销售属性（XML，见 Prop）
        /// </summary>
        public string SpecProps { get; set; }
        public int SkuMode { get; set; }
        public List<SkuItem> SkuItems { get; set; }
        public Dictionary<string, List<Option>> SalePropsValidOptions { get; set; }
        public List<Component> ComponentList { get; set; }
        public List<Stock> StockDetail { get; set; }
        /// <summary>
        /// 绑定的网店商品编号
        /// </summary>
        public long TaobaoId { get; set; }
        public string OuterId { get; set; }
        public int? TbVirtualNum { get; set; }
        public bool? SyncStockToTaobao { get; set; }
        public DateTime Created { get; set; }

        public Product Clone()
        {
            // The copy shares the SkuItems, SalePropsValidOptions, ComponentList and StockDetail
            // objects with the original, so changing items in those collections changes both
            // products.
            return (Product)MemberwiseClone();
        }

        public string ToJSONString()
        {
            // Writes every public property, nested lists included, so a product travels together
            // with its SKUs, parts and stock rows.
            return JsonConvert.SerializeObject(this);
        }

        public static Product ParseJSON(string json)
        {
            return JsonConvert.DeserializeObject<Product>(json);
        }
    }
}
