/*
 * Edits one label of a shipping form template. The caller sets the text, font, barcode flag,
 * optional single-line flag and size through properties, shows the dialog, then reads the same
 * properties back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 快递单模板标签属性：文字（系统标签只读）、字体、条码、单行显示（仅商品清单）、宽高（毫米，0 为自动大小）
    /// </summary>
    public partial class DlgLabelAttr : Form
    {
        private Font font;

        public DlgLabelAttr()
        {
            // Assigning Font here goes through the hiding property below, so only the stored font
            // and its caption change, not the form's own font.
            InitializeComponent();
            // A new label's font, as labels dropped from the field lists get.
            Font = new Font("宋体", 12, FontStyle.Regular);
        }

        public new Font Font
        {
            get { return font; }
            set
            {
                font = value;
                // Builds the caption shown beside the font button, e.g. a bold 12-point 宋体 reads
                // "宋体 12 粗体"; null gives an empty caption.
                labFont.Text = value == null ? string.Empty : value.Name + " " + value.Size + (value.Bold ? " 粗体" : "") + (value.Italic ? " 斜体" : "");
            }
        }

        public string Value
        {
            get { return txtValue.Text; }
            set { txtValue.Text = value; }
        }

        public bool ReadOnly
        {
            set { txtValue.ReadOnly = value; }
        }

        public bool IsCodebar
        {
            get { return chkCodebar.Checked; }
            set { chkCodebar.Checked = value; }
        }

        /// <summary>
        /// 未设置（非商品清单标签）时为 null，此时不显示该选项
        /// </summary>
        public bool? IsSingleLine
        {
            get { return chkSingleLine.Visible ? chkSingleLine.Checked : (bool?)null; }
            // The checkbox's visibility marks whether the option applies: null hides it and clears
            // it, true or false shows it with that state.
            set
            {
                chkSingleLine.Visible = value != null;
                chkSingleLine.Checked = value == true;
            }
        }

        public int LabelWidth
        {
            get { return (int)numWidth.Value; }
            // The control allows 0 to 1000 with no decimals, so values outside that range are
            // rejected with an exception; 0 means automatic size.
            set { numWidth.Value = value; }
        }

        public int LabelHeight
        {
            get { return (int)numHeight.Value; }
            set { numHeight.Value = value; }
        }

        private void btnFont_Click(object sender, EventArgs e)
        {
            // The dialog is seeded with the current font, and an OK result goes through the Font
            // setter so the caption is refreshed too.
            FontDialog dlg = new FontDialog();
            if (font != null)
            {
                dlg.Font = font;
            }
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                Font = dlg.Font;
            }
        }
    }
}
