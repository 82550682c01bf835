/*
 * Print style that CreateInstance returns for the code "UC".
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
	// 优速快递
	public class WlbUC : WlbBase
	{
		// 物流公司编码
		public override string CpCode
		{
			get { return "UC"; }
		}

		// 物流公司名称
		public override string Name
		{
			get { return "优速快递"; }
		}

		// 报表文件路径
		public override string GetReportFile(bool useTYMB180)
		{
			// A true flag picks the .cnt template and false picks the .frx template.
			if (useTYMB180)
			{
				return "rptExpressUc.cnt";
			}
			else
			{
				return "rptExpressUc.frx";
			}
		}

		// 重构联合发货的面单
		public override ExpressMessage ReBuildForm(ExpressMessage form)
		{
			// The form passes through unchanged.
			return form;
		}
	}
}
