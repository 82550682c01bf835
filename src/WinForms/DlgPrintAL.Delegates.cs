/*
 * Declares two delegate types for DlgPrintAL: one passes a sender and a checked flag, the other
 * passes an ExpressMessage with a waybill string and an error string.
 */
using System.Windows.Forms;
using System.Net.Sockets;
using System.Web;
using System.Security.Cryptography;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Entities;


namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPrintAL : BasicForm
    {
        internal delegate void OnAutoFillChanged(object sender, bool isChecked);
        private delegate void OnWaybillCreated(ExpressMessage form, string waybill, string error);
    }
}
