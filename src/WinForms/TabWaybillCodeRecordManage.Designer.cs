namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class TabWaybillCodeRecordManage
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnRecycle;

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
            this.label1 = new System.Windows.Forms.Label();
            this.btnRecycle = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // label1
            this.label1.Text = "分享给别人的网点，对方取号后没有使用的面单号，可以在这里回收，回收后的余额退回网点。";
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Size = new System.Drawing.Size(600, 20);
            this.label1.Name = "label1";
            // btnRecycle
            this.btnRecycle.Text = "回收面单(&R)";
            this.btnRecycle.Location = new System.Drawing.Point(12, 40);
            this.btnRecycle.Size = new System.Drawing.Size(110, 30);
            this.btnRecycle.Name = "btnRecycle";
            this.btnRecycle.Click += new System.EventHandler(this.btnRecycle_Click);
            // TabWaybillCodeRecordManage
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Size = new System.Drawing.Size(760, 420);
            this.Controls.Add(this.btnRecycle);
            this.Controls.Add(this.label1);
            this.Name = "TabWaybillCodeRecordManage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
