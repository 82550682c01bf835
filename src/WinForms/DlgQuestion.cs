/*
 * Asks a yes/no question with a checkbox for handling the remaining items the same way. The window
 * grows to fit the message, and either button copies the checkbox into SoOn before setting the
 * result, so callers read SoOn after ShowDialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
	public class DlgQuestion : Form
	{
		protected System.Windows.Forms.TableLayoutPanel pnlBottomBar;
		private System.Windows.Forms.FlowLayoutPanel pnlButtons;
		protected System.Windows.Forms.Button btnYes;
		private System.Windows.Forms.Label labMessage;
		protected System.Windows.Forms.Button btnNo;
		private System.Windows.Forms.CheckBox chkSoOn;

		private bool soOn;

		public bool SoOn
		{
			get
			{
				return soOn;
			}
			set
			{
				// Keeps the checkbox in step, so setting SoOn before showing the dialog pre-ticks
				// it.
				soOn = value;
				chkSoOn.Checked = value;
			}
		}

		private string soOnMessage;

		public string SoOnMessage
		{
			get
			{
				return soOnMessage;
			}
			set
			{
				soOnMessage = value;
				// A null or empty value keeps the designer's default caption.
				if (!String.IsNullOrEmpty(value))
					chkSoOn.Text = value;
			}
		}

		private System.ComponentModel.IContainer components;
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.pnlBottomBar = new System.Windows.Forms.TableLayoutPanel();
			this.chkSoOn = new System.Windows.Forms.CheckBox();
			this.pnlButtons = new System.Windows.Forms.FlowLayoutPanel();
			this.btnYes = new System.Windows.Forms.Button();
			this.btnNo = new System.Windows.Forms.Button();
			this.labMessage = new System.Windows.Forms.Label();
			this.pnlBottomBar.SuspendLayout();
			this.pnlButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlBottomBar
			// 
			this.pnlBottomBar.ColumnCount = 1;
			this.pnlBottomBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.pnlBottomBar.Controls.Add(this.chkSoOn, 0, 0);
			this.pnlBottomBar.Controls.Add(this.pnlButtons, 0, 1);
			this.pnlBottomBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlBottomBar.Location = new System.Drawing.Point(0, 43);
			this.pnlBottomBar.Name = "pnlBottomBar";
			this.pnlBottomBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.pnlBottomBar.RowCount = 2;
			this.pnlBottomBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this.pnlBottomBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.pnlBottomBar.Size = new System.Drawing.Size(229, 68);
			this.pnlBottomBar.TabIndex = 4;
			// 
			// chkSoOn
			// 
			this.chkSoOn.Anchor = AnchorStyles.None;
			this.chkSoOn.AutoSize = true;
			this.chkSoOn.Location = new System.Drawing.Point(24, 4);
			this.chkSoOn.Name = "chkSoOn";
			this.chkSoOn.Size = new System.Drawing.Size(180, 16);
			this.chkSoOn.TabIndex = 6;
			this.chkSoOn.Text = "余下对象按此处理，不再提示";
			this.chkSoOn.UseVisualStyleBackColor = true;
			// 
			// pnlButtons
			// 
			this.pnlButtons.Anchor = AnchorStyles.None;
			this.pnlButtons.AutoSize = true;
			this.pnlButtons.Controls.Add(this.btnYes);
			this.pnlButtons.Controls.Add(this.btnNo);
			this.pnlButtons.Location = new System.Drawing.Point(20, 30);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Size = new System.Drawing.Size(188, 32);
			this.pnlButtons.TabIndex = 0;
			// 
			// btnYes
			// 
			this.btnYes.Anchor = AnchorStyles.None;
			this.btnYes.AutoSize = true;
			this.btnYes.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnYes.Location = new System.Drawing.Point(0, 0);
			this.btnYes.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
			this.btnYes.Name = "btnYes";
			this.btnYes.Size = new System.Drawing.Size(89, 32);
			this.btnYes.TabIndex = 11;
			this.btnYes.Text = "是(&Y)";
			this.btnYes.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnYes.UseVisualStyleBackColor = true;
			this.btnYes.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnNo
			// 
			this.btnNo.Anchor = AnchorStyles.None;
			this.btnNo.AutoSize = true;
			this.btnNo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnNo.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnNo.Location = new System.Drawing.Point(99, 0);
			this.btnNo.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.btnNo.Name = "btnNo";
			this.btnNo.Size = new System.Drawing.Size(89, 32);
			this.btnNo.TabIndex = 12;
			this.btnNo.Text = "否(&N)";
			this.btnNo.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnNo.UseVisualStyleBackColor = true;
			this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
			// 
			// labMessage
			// 
			this.labMessage.AutoSize = true;
			this.labMessage.Font = new System.Drawing.Font("宋体", 9F);
			this.labMessage.Location = new System.Drawing.Point(0, 0);
			this.labMessage.Name = "labMessage";
			this.labMessage.Padding = new System.Windows.Forms.Padding(15, 15, 15, 0);
			this.labMessage.Size = new System.Drawing.Size(119, 27);
			this.labMessage.TabIndex = 5;
			this.labMessage.Text = "提示的消息内容";
			this.labMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// DlgQuestion
			// 
			this.AcceptButton = this.btnYes;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnNo;
			this.ClientSize = new System.Drawing.Size(229, 111);
			this.Controls.Add(this.labMessage);
			this.Controls.Add(this.pnlBottomBar);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgQuestion";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "操作提示";
			this.pnlBottomBar.ResumeLayout(false);
			this.pnlBottomBar.PerformLayout();
			this.pnlButtons.ResumeLayout(false);
			this.pnlButtons.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		public DlgQuestion(string message)
		{
			InitializeComponent();

			labMessage.Text = message;
			// Widens only when needed: a 300-pixel label in a narrower form gives a width of 315.
			if (labMessage.Width + 15 >= this.Width)
				this.Width = labMessage.Width + 15;

			if (labMessage.Height + 40 + pnlBottomBar.Height >= this.Height)
				this.Height = labMessage.Height + pnlBottomBar.Height + 40;

			chkSoOn.Checked = this.SoOn;
			if (!String.IsNullOrEmpty(this.SoOnMessage))
				chkSoOn.Text = this.SoOnMessage;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			this.SoOn = chkSoOn.Checked;
			this.DialogResult = DialogResult.Yes;
		}

		private void btnNo_Click(object sender, EventArgs e)
		{
			this.SoOn = chkSoOn.Checked;
			this.DialogResult = DialogResult.No;
		}
	}
}
