/*
 * Collects the settings for a new pin-printed waybill template: a name, the paper width and
 * height, a background image path, and a comma-separated list of courier company codes. Each
 * property except ApplyTo reads or writes its control directly, so callers see whatever is in the
 * form at that moment. ApplyTo changes only through the picker dialog opened by btnApplyTo_Click.
 * Callers read the properties after ShowDialog returns OK, and OK is only set once the name is
 * non-empty.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 新建针式快递单模板：名称、纸张大小（厘米）、底图（本地文件或网址）、适用的快递公司
    /// </summary>
    public partial class DlgEMSAttr : Form
    {
        public DlgEMSAttr()
        {
            InitializeComponent();
        }

        public string TemplateName
        {
            get { return txtName.Text.Trim(); }
        }

        public float TemplateWidth
        {
            get { return (float)numWidth.Value; }
            // NumericUpDown rejects a value outside its Minimum and Maximum, so callers must keep
            // the float within that range.
            set { numWidth.Value = (decimal)value; }
        }

        public float TemplateHeight
        {
            get { return (float)numHeight.Value; }
            set { numHeight.Value = (decimal)value; }
        }

        public string PicPath
        {
            get { return txtPicPath.Text.Trim(); }
        }

        /// <summary>
        /// 适用的快递公司编码，逗号分隔
        /// </summary>
        public string ApplyTo { get; private set; } = string.Empty;

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "图片文件|*.jpg;*.jpeg;*.png;*.bmp;*.gif";
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                txtPicPath.Text = dlg.FileName;
            }
        }

        private void btnApplyTo_Click(object sender, EventArgs e)
        {
            DlgApplyToLogistics dlg = new DlgApplyToLogistics();
            dlg.AllowEmpty = true;
            // This guard is needed because "".Split(',') gives one empty string, which the picker
            // would treat as a selected code.
            if (ApplyTo.Length > 0)
            {
                dlg.LogisticsCompanyList = new List<string>(ApplyTo.Split(','));
            }
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                // A selection of "A" and "B" becomes "A,B". Because AllowEmpty is true, an empty
                // selection gives "" and clears ApplyTo.
                ApplyTo = string.Join(",", dlg.LogisticsCompanyList);
                txtApplyTo.Text = ApplyTo;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The name is trimmed before this check, so input made only of spaces counts as empty.
            if (TemplateName.Length == 0)
            {
                MessageBox.Show("请输入模板名称");
                txtName.Focus();
                return;
            }
            // Setting DialogResult on a modal form closes it and returns OK to the caller.
            DialogResult = DialogResult.OK;
        }
    }
}
