/*
 * Loads the given .frx file into a FastReport Report when constructed and hosts it in a
 * DesignerControl that fills the form, below a toolbar. Saving writes the report back to the same
 * path and clears the designer's Modified flag. Closing with changes not yet saved asks whether to
 * save, and Cancel keeps the form open.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FastReport;
using FastReport.Design;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// Edits a report template (.frx): its objects can be dragged to a new place and their text changed by a
    /// double click; 保存 writes the template back to the file it was opened from.
    /// </summary>
    public class FrmCustomDesigner : Form
    {
        private readonly string reportFile;
        private readonly Report report = new Report();
        private readonly DesignerControl designer;

        public FrmCustomDesigner(string reportFile)
        {
            this.reportFile = reportFile;
            report.Load(reportFile);
            designer = new DesignerControl(report) { Dock = DockStyle.Fill };

            ToolStrip toolStrip = new ToolStrip();
            toolStrip.Items.Add("保存", null, (s, e) => SaveTemplate());
            toolStrip.Items.Add(new ToolStripLabel("拖动对象调整位置，双击对象修改文字"));

            Text = "报表模板设计 - " + Path.GetFileName(reportFile);
            Size = new Size(1000, 750);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(designer);
            Controls.Add(toolStrip);
        }

        private void SaveTemplate()
        {
            report.Save(reportFile);
            // Cleared so that closing right after a save does not prompt again.
            designer.Modified = false;
            MessageBox.Show("保存成功！");
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The base call runs the FormClosing handlers first; if one has already cancelled, no
            // prompt is shown.
            base.OnFormClosing(e);
            if (designer.Modified && !e.Cancel)
            {
                DialogResult result = MessageBox.Show("模板已修改，是否保存？", "提示", MessageBoxButtons.YesNoCancel);
                if (result == DialogResult.Yes)
                {
                    report.Save(reportFile);
                }
                // No closes without saving; Cancel keeps the form open.
                e.Cancel = result == DialogResult.Cancel;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The form created the Report, so it disposes it.
                report.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
