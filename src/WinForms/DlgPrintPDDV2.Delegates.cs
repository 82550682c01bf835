/*
 * Declares two delegate types for DlgPrintPDDV2: one reports an auto-fill checked state, and one
 * reports the result for a form as waybill and error strings.
 */
using System;
using System.Windows.Forms;


using Evmenia.DranoNo.Windows.Reports.PDD;
using System.Drawing.Printing;
using Evmenia.DranoNo.Windows.Entities;
using Newtonsoft.Json;
using Evmenia.DranoNo.Windows.Reports;
using FastReport;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPrintPDDV2 : BasicForm
    {
        internal delegate void OnAutoFillChanged(object sender, Boolean isChecked);
        private delegate void OnWaybillCreated(ExpressMessage form, String waybill, String error);
    }
}
