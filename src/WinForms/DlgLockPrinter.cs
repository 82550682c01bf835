/*
 * Lets the user pick one installed printer and lock it as the printer for courier slips, stored in
 * UserSetting.DefaultPrinter. The constructor builds the form, then init lists every installed
 * printer, marks the locked one with a suffix and selects it. The lock button strips that suffix,
 * saves the choice, rebuilds the list and closes the dialog.
 */
namespace Evmenia.DranoNo.Windows.WinForms
{
    using Evmenia.DranoNo.Windows.Properties;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class DlgLockPrinter : Form
    {
        private IContainer components;
        protected TableLayoutPanel pnlButtonBar;
        private FlowLayoutPanel flowLayoutPanel1;
        protected Button btnOK;
        protected Button btnCancel;
        private ListBox lstPrinter;
        private Label label1;

        public DlgLockPrinter()
        {
            this.InitializeComponent();
            this.init();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void DlgLockPrinter_Load(object sender, EventArgs e)
        {
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.lstPrinter.SelectedItem == null)
            {
                MessageBox.Show("请选择打印机，该打印机将用于专门打印快递单");
            }
            else
            {
                // Items carry the marker suffix added by init, so it must be stripped before
                // saving, or the saved name would never equal an installed printer name again.
                UserSetting.DefaultPrinter = this.lstPrinter.SelectedItem.ToString().Replace(" - [默认]", "");
                UserSetting.Save();
                // Rebuilding the list moves the marker onto the newly locked printer.
                this.init();
                MessageBox.Show("成功锁定“" + UserSetting.DefaultPrinter + "”");
                // Setting DialogResult on a modal form closes it, so the success message is shown
                // before the dialog goes away.
                base.DialogResult = DialogResult.OK;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.OK;
        }

        private void init()
        {
            System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
            string name = UserSetting.DefaultPrinter;
            // With no saved printer, a fresh PrintDocument supplies the system's default printer
            // name.
            if (name.Length <= 0)
            {
                name = pd.PrinterSettings.PrinterName;
            }
            this.lstPrinter.Items.Clear();
            for (int i = 0; i < System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count; i++)
            {
                string strLine = System.Drawing.Printing.PrinterSettings.InstalledPrinters[i];
                // Only an exact match gets the suffix and the selection; index i matches the list
                // position because the list was just cleared and filled in the same order.
                if (name.Equals(strLine))
                {
                    this.lstPrinter.Items.Add(strLine + " - [默认]");
                    this.lstPrinter.SelectedIndex = i;
                }
                else
                {
                    this.lstPrinter.Items.Add(strLine);
                }
            }
        }

        private void InitializeComponent()
        {
            this.pnlButtonBar = new TableLayoutPanel();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.lstPrinter = new ListBox();
            this.label1 = new Label();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            base.SuspendLayout();
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = DockStyle.Bottom;
            this.pnlButtonBar.Location = new Point(12, 0xb8);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 70f));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 70f));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 70f));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 70f));
            this.pnlButtonBar.Size = new Size(0x130, 0x32);
            this.pnlButtonBar.TabIndex = 5;
            this.flowLayoutPanel1.Anchor = AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new Point(0x2a, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(220, 0x2c);
            this.flowLayoutPanel1.TabIndex = 0;
            this.btnOK.Anchor = AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnOK.Location = new Point(10, 10);
            this.btnOK.Margin = new System.Windows.Forms.Padding(10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(0x5a, 30);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "锁定(&L)";
            this.btnOK.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Anchor = AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new Point(120, 10);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(0x5a, 30);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "关闭(&C)";
            this.btnCancel.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.lstPrinter.FormattingEnabled = true;
            this.lstPrinter.ItemHeight = 12;
            this.lstPrinter.Location = new Point(9, 0x1b);
            this.lstPrinter.Name = "lstPrinter";
            this.lstPrinter.Size = new Size(0x139, 160);
            this.lstPrinter.TabIndex = 6;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(9, 7);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x101, 12);
            this.label1.TabIndex = 7;
            this.label1.Text = "请选择一台针式打印机，将用于专门打印快递单";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new Size(0x148, 0xef);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.lstPrinter);
            base.Controls.Add(this.pnlButtonBar);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "DlgLockPrinter";
            base.Icon = Resources.app;
            base.Padding = new System.Windows.Forms.Padding(12, 12, 12, 5);
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "锁定打印机";
            base.Load += new EventHandler(this.DlgLockPrinter_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
