/*
 * Supplies one carrier's codes and label template for the JDAlpha report family, and builds a
 * dash-joined label in Extend1 before printing.
 */
using System;

namespace Evmenia.DranoNo.Windows.Reports.JDAlpha
{
    using Evmenia.DranoNo;
    using Evmenia.DranoNo.DataProviders;
    using Evmenia.DranoNo.DataProviders.Entities;
    using Evmenia.DranoNo.Windows;
    using Evmenia.DranoNo.Windows.Entities;
    using System.Windows.Forms;
    using System.Data.SQLite;
    using FastReport;
    using Top.Api;
    using Top.Api.Response;
    using Top.Api.Domain;

    public class JDAlphaZYKD : JDAlphaBase
    {
        public override string CpCode
        {
            get
            {
                return "ZYKD";
            }
        }

        public override string Name
        {
            get
            {
                return "众邮快递";
            }
        }

        public override string AlphaCode
        {
            get
            {
                // AlphaCode follows CpCode, so the two stay equal.
                return CpCode;
            }
        }

        public override string GetReportFile()
        {
          // One template, whatever the user settings are.
          return "rptExpressAlphaZYKD.frx";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            // For example, ExpressCode "A1" and Extend6 "3/12" give "A1-3-12-". Extend6 must not
            // be null, or Replace throws.
            form.Extend1 = form.ExpressCode + "-" + form.Extend6.Replace("/", "-") + "-";
            return form;
        }
    }
}
