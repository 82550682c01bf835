using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports.DY;
using Evmenia.DranoNo.Windows.Reports.JDAlpha;
using Evmenia.DranoNo.Windows.Reports.KS;
using Evmenia.DranoNo.Windows.Reports.PDD;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Evmenia.DranoNo.Windows.Reports.WX;
using Evmenia.DranoNo.Windows.Reports.XHS;
using Evmenia.DranoNo.Windows.WinForms;
using Jayrock.Json;
using Xunit;

namespace Tests
{
    public class PrintingTests
    {
        // The print router hands a company code to each platform's factory; the descriptor it builds names the
        // carrier code sent to the platform (an alias maps to the family's class, an unknown code to none).
        [Fact]
        public void FactoriesBuildTheCarrierOfACompanyCode()
        {
            Assert.Equal("LE04284890", WlbBase.CreateInstance("JDKD").CpCode);
            Assert.True(WlbBase.CreateInstance("DISTRIBUTOR_31481205").IsLogistics);
            Assert.Equal("2383545689_32", DYBase.CreateInstance("JIUYE").CpCode);
            Assert.Equal("LB", KSBase.CreateInstance("JTSD").Code);
            Assert.Equal("ZTO", PDDBase.CreateInstance("ZTO").Code);
            Assert.True(PDDBase.CreateInstance("CN7000001021040").IsLogistics);
            Assert.Equal("5000000007756", JDAlphaBase.CreateInstance("POST_5000000007756").CpCode);
            Assert.Equal("shunfeng", XHSBase.CreateInstance("SF").WpCode);
            Assert.Equal("CN7000001003751", WXBase.CreateInstance("KYSY").CpCode);
            Assert.Null(KSBase.CreateInstance("UNKNOWN"));
        }

        // "Apply to all" saves a line's services as {"data": config, "text": label}; the print grids read it back
        // through ParseServices as [label, config].
        [Fact]
        public void SavedServicesReadBackAsLabelAndConfig()
        {
            object[] parsed = DlgPrintWLBLogistics.ParseServices("{\"data\":{\"SVC-INSURE\":{\"value\":\"500\"}},\"text\":\"保价(500)\"}");

            Assert.Equal("保价(500)", parsed[0]);
            Assert.Equal("500", (((JsonObject)parsed[1])["SVC-INSURE"] as JsonObject)["value"]);
        }

        // A dot-matrix template is saved as XML and parsed back for printing: each label keeps its field name,
        // its short value and its text.
        [Fact]
        public void TemplateLabelsReadBackAsSaved()
        {
            ExpressTemplateContent content = new ExpressTemplateContent();
            content.Width = 23f;
            content.Height = 12.7f;
            content.LabelSet = new System.Collections.Generic.List<ExpressLabel>();
            ExpressLabel label = new ExpressLabel("ReceiverName", "姓名", "[姓名]");
            label.Font = new System.Drawing.Font("宋体", 12);
            content.LabelSet.Add(label);

            ExpressLabel read = ExpressTemplateContent.ParseXml(content.ToXmlString()).LabelSet[0];

            Assert.Equal("ReceiverName", read.Name);
            Assert.Equal("姓名", read.Value);
            Assert.Equal("[姓名]", read.Text);
        }
    }
}
