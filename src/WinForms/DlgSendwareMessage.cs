/*
 * Shows a result dialog with a title line, a scrollable multiline error text and two buttons. The
 * text offered for copying is kept separately in the text box's Tag, so Copy puts that text on the
 * clipboard rather than the displayed error. OK sets DialogResult to close the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class DlgSendwareMessage : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labMessage;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.TextBox txtError;
        protected System.Windows.Forms.Button btnCopy;
        private Panel panel1;


        public DlgSendwareMessage(string title,string error,string copyMessage)
        {
            InitializeComponent();
            this.labMessage.Text = title;
            this.txtError.Text = error;
            // The copy text rides on Tag, so the visible error text and the copied text can
            // differ.
            this.txtError.Tag = copyMessage;
        }
        private void btnOK_Click(object sender, System.EventArgs e) {
            // Setting DialogResult on a form shown with ShowDialog closes it and returns OK to the
            // caller.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }



        private void btnCopy_Click(object sender, EventArgs e)
        {
            // A null or empty copy text makes the button do nothing.
            if(txtError.Tag != null && !string.IsNullOrEmpty((string)txtError.Tag))
            {
                try
                {
                    // Clipboard.SetText throws ExternalException when the clipboard cannot be
                    // opened; that case is caught and reported in a message box.
                    Clipboard.SetText((string)txtError.Tag);
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    MessageBox.Show("复制失败，粘贴板操作被拦截");
                }
                
            }
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The label is docked at the top, the button bar at the bottom, and the text box panel
        /// fills what remains; the label's design-time text is replaced by the title in the
        /// constructor.
        /// </summary>
        private void InitializeComponent() {
            labMessage = new Label();
            flowLayoutPanel1 = new FlowLayoutPanel();
            btnCopy = new Button();
            btnOK = new Button();
            pnlButtonBar = new TableLayoutPanel();
            txtError = new TextBox();
            panel1 = new Panel();
            flowLayoutPanel1.SuspendLayout();
            pnlButtonBar.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // labMessage
            // 
            labMessage.Dock = DockStyle.Top;
            labMessage.Font = new Font("宋体", 9F);
            labMessage.Location = new Point(0, 0);
            labMessage.Margin = new Padding(6, 0, 6, 0);
            labMessage.Name = "labMessage";
            labMessage.Size = new Size(632, 55);
            labMessage.TabIndex = 5;
            labMessage.Text = "发货完毕，成功1098个，失败39个";
            labMessage.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Anchor = AnchorStyles.None;
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.Controls.Add(btnCopy);
            flowLayoutPanel1.Controls.Add(btnOK);
            flowLayoutPanel1.Location = new Point(147, 18);
            flowLayoutPanel1.Margin = new Padding(6);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(338, 53);
            flowLayoutPanel1.TabIndex = 0;
            // 
            // btnCopy
            // 
            btnCopy.Anchor = AnchorStyles.None;
            btnCopy.AutoSize = true;
            btnCopy.ImageAlign = ContentAlignment.MiddleLeft;
            btnCopy.Location = new Point(0, 0);
            btnCopy.Margin = new Padding(0, 0, 20, 0);
            btnCopy.Name = "btnCopy";
            btnCopy.Size = new Size(170, 53);
            btnCopy.TabIndex = 12;
            btnCopy.Text = "复制信息(&C)";
            btnCopy.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnCopy.UseVisualStyleBackColor = true;
            btnCopy.Click += btnCopy_Click;
            // 
            // btnOK
            // 
            btnOK.Anchor = AnchorStyles.None;
            btnOK.AutoSize = true;
            btnOK.ImageAlign = ContentAlignment.MiddleLeft;
            btnOK.Location = new Point(190, 0);
            btnOK.Margin = new Padding(0);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(148, 53);
            btnOK.TabIndex = 11;
            btnOK.Text = "确定(&A)";
            btnOK.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            // 
            // pnlButtonBar
            // 
            pnlButtonBar.BackColor = SystemColors.Control;
            pnlButtonBar.ColumnCount = 1;
            pnlButtonBar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            pnlButtonBar.Controls.Add(flowLayoutPanel1, 0, 0);
            pnlButtonBar.Dock = DockStyle.Bottom;
            pnlButtonBar.Location = new Point(0, 197);
            pnlButtonBar.Margin = new Padding(6);
            pnlButtonBar.Name = "pnlButtonBar";
            pnlButtonBar.RightToLeft = RightToLeft.No;
            pnlButtonBar.RowCount = 1;
            pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 89F));
            pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 89F));
            pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 89F));
            pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 89F));
            pnlButtonBar.Size = new Size(632, 89);
            pnlButtonBar.TabIndex = 4;
            // 
            // txtError
            // 
            txtError.Dock = DockStyle.Fill;
            txtError.Location = new Point(20, 10);
            txtError.Multiline = true;
            txtError.Name = "txtError";
            txtError.ScrollBars = ScrollBars.Vertical;
            txtError.Size = new Size(592, 122);
            txtError.TabIndex = 6;
            // 
            // panel1
            // 
            panel1.Controls.Add(txtError);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(0, 55);
            panel1.Name = "panel1";
            panel1.Padding = new Padding(20, 10, 20, 10);
            panel1.Size = new Size(632, 142);
            panel1.TabIndex = 7;
            // 
            // DlgSendwareMessage
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(12F, 24F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            ClientSize = new Size(632, 286);
            Controls.Add(panel1);
            Controls.Add(labMessage);
            Controls.Add(pnlButtonBar);
            Margin = new Padding(6);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DlgSendwareMessage";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "操作提示";
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            pnlButtonBar.ResumeLayout(false);
            pnlButtonBar.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
