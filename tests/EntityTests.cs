using Evmenia.DranoNo.DataProviders.Entities;
using Xunit;

namespace Tests
{
    public class EntityTests
    {
        // Stock rows are found by comparing SpecProps text (DlgSelectProps.GetStockNum), so Prop.ToXml must
        // write exactly what the importers store (FrmImportWX, FrmTakeOut.ParseSpecProps).
        [Fact]
        public void PropXmlReadsBackToTheImportersText()
        {
            string xml = "<SaleProps><Prop Name=\"颜色\" Value=\"黄&amp;绿\" /><Prop Name=\"尺码\" Value=\"L\" /></SaleProps>";

            var props = Prop.ParseXml(xml);

            Assert.Equal("黄&绿", props[0].Value);
            Assert.Equal(xml, Prop.ToXml(props));
        }

        // A saved document whose audit failed answers with a StockError; a plain success answers with ids.
        [Fact]
        public void StockErrorOnlyFromAnAuditFailure()
        {
            Assert.Null(StockError.ParseJSON("12,13"));
            StockError se = StockError.ParseJSON("{\"StockFormCode\":\"SO202401000001\",\"ProductName\":\"T恤\",\"MinStock\":5,\"CurrSock\":10,\"Request\":8}");
            Assert.Equal(2, se.CurrSock - se.Request);
        }
    }
}
