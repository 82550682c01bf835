// Stands in for the JD SDK's domain types (Jd.Api.Domain) the program fills from the answers it parses.
namespace Jd.Api.Domain
{
    public class Area
    {
        public int areaId { get; set; }
        public string areaName { get; set; }
        public int level { get; set; }
        public int parentId { get; set; }
        public int status { get; set; }
    }

    public class Ware
    {
        public long wareId { get; set; }
        public string itemNum { get; set; }
        public string modified { get; set; }
        public long cid { get; set; }
    }

    public class Sku
    {
        public long skuId { get; set; }
        public string wareId { get; set; }
        public string outerId { get; set; }
        public string saleAttrs { get; set; }
        public string attributes { get; set; }
        public string status { get; set; }
        public string modified { get; set; }
        public string stockNum { get; set; }
        public string jdPrice { get; set; }
        public string barCode { get; set; }
    }
}
