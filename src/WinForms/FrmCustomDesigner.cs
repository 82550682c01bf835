using System;
using System.Windows.Forms;
using FastReport;
using FastReport.Design;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// FastReport 模板设计窗口（发货单、标签、库存单据、快递面单模板），保存写回原文件
    /// </summary>
    public partial class FrmCustomDesigner : Form
    {
        private readonly string reportFile;
        private readonly Report report = new Report();
        private DesignerControl designer;

        public FrmCustomDesigner(string reportFile)
        {
            InitializeComponent();
            this.reportFile = reportFile;
            report.Load(reportFile);
            designer = new DesignerControl(report);
            designer.Dock = DockStyle.Fill;
            Controls.Add(designer);
            designer.BringToFront();
            Text = "模板设计 - " + System.IO.Path.GetFileName(reportFile);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            report.Save(reportFile);
            designer.Modified = false;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void FrmCustomDesigner_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (designer.Modified)
            {
                DialogResult r = MessageBox.Show("模板已修改，是否保存？", "模板设计", MessageBoxButtons.YesNoCancel);
                if (r == DialogResult.Yes)
                {
                    report.Save(reportFile);
                }
                else if (r == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        private void FrmCustomDesigner_FormClosed(object sender, FormClosedEventArgs e)
        {
            report.Dispose();
        }
    }
}
