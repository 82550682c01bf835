// Stands in for the backend's help/ folder as far as the program fetches it: the Excel import templates of
// DlgImportExcel's 下载模板 (help/<name>.xlsx), each one sheet whose header row is the captions its window's import
// maps the columns by.
using System.Collections.Generic;
using System.IO;
using OfficeOpenXml;

namespace Server
{
    public partial class Api
    {
        // _template1 is a window's template in SKU mode; stock_pdj (a scanner's file) is read by
        // 库存盘点 (条形码, 数量) and the stock-in form (with 单价, 折扣率).
        static readonly Dictionary<string, string> Templates = new Dictionary<string, string>
        {
            ["company_template"] = "名称,电话,手机,传真,联系人,详细地址,邮编,电子邮箱,开户银行,银行账号,备注",
            ["warehouse_template"] = "仓库编号,仓库名称,地址,电话,电子邮箱",
            ["product_template"] = "产品编码,产品名称,规格属性,品牌,型号,计量单位,条形码,货架编号,成本价,市场价,批发价,重量,库存,库存下限,库存上限",
            ["product_template1"] = "产品编码,产品名称,品牌,型号,计量单位,条形码,货架编号,成本价,市场价,批发价,重量,库存,库存下限,库存上限",
            ["product_sku_template"] = "产品编码,SKU编码,SKU名称,条形码,货架编号,成本价,市场价,批发价,重量,库存下限,库存上限",
            ["component_template"] = "产品编码,产品名称,品牌,货架编号,重量,组件编码,组件规格属性,组件数量",
            ["component_template1"] = "产品编码,产品名称,品牌,货架编号,重量,组件编码,组件SKU编码,组件数量",
            ["stock_template"] = "产品编码,规格属性,数量",
            ["stock_sku_template"] = "产品编码,Sku编码,数量",
            ["stock_detail_template"] = "产品编码,规格属性,数量,单价,折扣率",
            ["stock_detail_sku_template"] = "产品编码,Sku编码,数量,单价,折扣率",
            ["stock_pdj_template"] = "条形码,数量,单价,折扣率",
            ["stockform_template"] = "订单编号,商品编码,规格属性,商品数量,单价,金额,卖家备注,物流公司,运单号,邮费,运费成本,经办人,客户名称,出库日期",
            ["stockform_sku_template"] = "订单编号,商品编码,商品数量,单价,金额,卖家备注,物流公司,运单号,邮费,运费成本,经办人,客户名称,出库日期"
        };

        // The workbook of a template file name, null for one not served.
        public static byte[] Template(string file)
        {
            string headers;
            if (Path.GetExtension(file) != ".xlsx" || !Templates.TryGetValue(Path.GetFileNameWithoutExtension(file), out headers)) return null;
            using (ExcelPackage excel = new ExcelPackage())
            {
                ExcelWorksheet sheet = excel.Workbook.Worksheets.Add("Sheet1");
                string[] names = headers.Split(',');
                for (int i = 0; i < names.Length; i++) sheet.Cells[1, i + 1].Value = names[i];
                return excel.GetAsByteArray();
            }
        }
    }
}
