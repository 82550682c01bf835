/*
 * Edits an integer offset limited to -99999..99999; assigning VirtualNum outside that range throws
 * from NumericUpDown.
 */
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 设置同步库存时加上的虚拟底数
    /// </summary>
    public partial class DlgSetVirtualNum : Form
    {
        public DlgSetVirtualNum()
        {
            InitializeComponent();
        }

        public int VirtualNum
        {
            get { return (int)numVirtual.Value; }
            set { numVirtual.Value = value; }
        }
    }
}
