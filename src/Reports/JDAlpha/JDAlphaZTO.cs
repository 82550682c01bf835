/*
 * Supplies one carrier's codes and label template for the JDAlpha report family. Before printing,
 * it puts fixed text in Extend1 and renders the express code as a QR image, which is stored on the
 * form as bytes.
 */
using System.Text;

namespace Evmenia.DranoNo.Windows.Reports.JDAlpha
{
  using Evmenia.DranoNo;
  using Evmenia.DranoNo.DataProviders;
  using Evmenia.DranoNo.DataProviders.Entities;
  using Evmenia.DranoNo.Windows;
  using Evmenia.DranoNo.Windows.Entities;
  using System.Windows.Forms;
  using System.Data.SQLite;
  using System.Drawing;
  using FastReport;
  using Top.Api;
  using Top.Api.Response;
  using Top.Api.Domain;

  public class JDAlphaZTO : JDAlphaBase
  {
    public override string CpCode
    {
      get
      {
        return "ZTO";
      }
    }

    public override string Name
    {
      get
      {
        return "中通快递";
      }
    }

    public override string AlphaCode
    {
      get
      {
        return CpCode;
      }
    }

    public override string GetReportFile()
    {
      // A per-carrier user setting picks between the two templates.
      if (UserSetting.JDAlphaYLDMB(CpCode))
      {
        return "rptExpressAlpha130ZTO.frx";
      }
      else
      {
        return "rptExpressAlphaZTO.frx";
      }
    }

    public override ExpressMessage ReBuildForm(ExpressMessage form)
    {
      form.Extend1 = "标准快递";
      ThoughtWorks.QRCode.Codec.QRCodeEncoder e = new ThoughtWorks.QRCode.Codec.QRCodeEncoder();
      // Version 6 fixes the symbol at 41 by 41 modules, and with scale 1 each module is one pixel.
      e.QRCodeVersion = 6;
      e.QRCodeEncodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE;
      e.QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.L;
      e.QRCodeScale = 1;
      // The bitmap is converted to bytes inside the using block because it is disposed when the
      // block ends.
      using (Bitmap bm = e.Encode(form.ExpressCode, Encoding.UTF8))
      {
        form.QRCode = Utility.Bitmap2Byte(bm);
      }
      return form;
    }
  }
}
