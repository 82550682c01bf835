/*
 * Abstract base form for list windows that sets the shared icon; each subclass supplies its own
 * LoadData.
 */
using System.Windows.Forms;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.DataProviders.Entities;
using System.Xml.XPath;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public abstract partial class FrmListBasic : Form
    {
        public FrmListBasic()
        {
            InitializeComponent();
        }

        public abstract void LoadData();
    }
}
