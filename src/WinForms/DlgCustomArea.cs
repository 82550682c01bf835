/*
 * Edits one CustomArea record. The CustomArea setter copies the title and the comma-separated area
 * names into the two text boxes. btnOK_Click checks that both are filled and that no other record
 * already uses the title. It then writes the trimmed values back into the same object and creates
 * or updates it through CustomAreaDBManager, closing with OK only when that succeeds.
 */
using System;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 新增或编辑自定义地区（名称和逗号分隔的地区名），保存到本地库 CustomArea
    /// </summary>
    public partial class DlgCustomArea : Form
    {
        /// <summary>
        /// Must be set before OK is clicked, since btnOK_Click reads its RecordId and edits it in
        /// place.
        /// </summary>
        private CustomArea customArea;

        public DlgCustomArea()
        {
            InitializeComponent();
        }

        public CustomArea CustomArea
        {
            get { return customArea; }
            // Reads value.AreaTitle directly, so a null value throws here.
            set
            {
                customArea = value;
                txtTitle.Text = value.AreaTitle;
                txtAreaNames.Text = value.AreaNameSet;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string title = txtTitle.Text.Trim();
            if (title.Length <= 0)
            {
                Utility.ShowToolTip(txtTitle, "请输入地区名称", true);
                return;
            }
            if (txtAreaNames.Text.Trim().Length <= 0)
            {
                Utility.ShowToolTip(txtAreaNames, "请输入包含的地区", true);
                return;
            }
            // Compares exactly against the trimmed title and skips the record being edited, so
            // keeping record 5's own title passes.
            foreach (CustomArea area in CustomAreaDBManager.GetList())
            {
                if (area.AreaTitle.Equals(title) && area.RecordId != customArea.RecordId)
                {
                    Utility.ShowToolTip(txtTitle, "已有同名的自定义地区", true);
                    return;
                }
            }
            customArea.AreaTitle = title;
            customArea.AreaNameSet = txtAreaNames.Text.Trim();
            // A RecordId above zero marks an existing row to update; zero or less creates a new
            // one.
            if (customArea.RecordId > 0 ? CustomAreaDBManager.Update(customArea) : CustomAreaDBManager.Create(customArea))
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                // DialogResult stays unset here, so the dialog stays open for another try.
                MessageBox.Show("保存自定义地区失败");
            }
        }
    }
}
