namespace Evmenia.DranoNo.Windows.WinForms
{
	partial class FrmWaybillCodeRecordHolder
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TabControl tabHolder;
		private System.Windows.Forms.TabPage tabUsedRecord;
		
		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabHolder = new System.Windows.Forms.TabControl();
			this.tabUsedRecord = new System.Windows.Forms.TabPage();
			this.tabDistributeRecord = new System.Windows.Forms.TabPage();
			this.tabHolder.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabHolder
			// 
			this.tabHolder.Controls.Add(this.tabUsedRecord);
			this.tabHolder.Controls.Add(this.tabDistributeRecord);
			this.tabHolder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabHolder.Location = new System.Drawing.Point(6, 6);
			this.tabHolder.Name = "tabHolder";
			this.tabHolder.SelectedIndex = 0;
			this.tabHolder.Size = new System.Drawing.Size(1032, 575);
			this.tabHolder.TabIndex = 0;
			this.tabHolder.SelectedIndexChanged += new System.EventHandler(this.tabHolder_SelectedIndexChanged);
			// 
			// tabUsedRecord
			// 
			this.tabUsedRecord.Location = new System.Drawing.Point(4, 22);
			this.tabUsedRecord.Name = "tabUsedRecord";
			this.tabUsedRecord.Size = new System.Drawing.Size(1024, 549);
			this.tabUsedRecord.TabIndex = 1;
			this.tabUsedRecord.Text = "使用的单号";
			this.tabUsedRecord.UseVisualStyleBackColor = true;
			// 
			// tabDistributeRecord
			// 
			this.tabDistributeRecord.Location = new System.Drawing.Point(4, 22);
			this.tabDistributeRecord.Name = "tabDistributeRecord";
			this.tabDistributeRecord.Size = new System.Drawing.Size(962, 642);
			this.tabDistributeRecord.TabIndex = 3;
			this.tabDistributeRecord.Text = "派发的单号";
			this.tabDistributeRecord.UseVisualStyleBackColor = true;
			// 
			// FrmWaybillCodeRecordHolder
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1044, 587);
			this.Controls.Add(this.tabHolder);
			this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
			this.Name = "FrmWaybillCodeRecordHolder";
			this.Padding = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.Text = "FrmWaybillCodeRecordHolder";
			this.Load += new System.EventHandler(this.FrmWaybillCodeRecordHolder_Load);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmWaybillCodeRecordHolder_FormClosed);
			this.tabHolder.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		private System.Windows.Forms.TabPage tabDistributeRecord;
	}
}
