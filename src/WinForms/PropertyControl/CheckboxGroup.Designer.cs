namespace Evmenia.DranoNo.Windows.WinForms.PropertyControl
{
    partial class CheckboxGroup
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBox = new System.Windows.Forms.FlowLayoutPanel();
            this.btnAdd = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // pnlBox
            // 
            this.pnlBox.BackColor = System.Drawing.Color.Transparent;
            this.pnlBox.Location = new System.Drawing.Point(0, 0);
            this.pnlBox.Name = "pnlBox";
            this.pnlBox.Size = new System.Drawing.Size(158, 40);
            this.pnlBox.TabIndex = 0;
            this.pnlBox.MouseLeave += new System.EventHandler(this.pnlBox_MouseLeave);
            this.pnlBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlBox_MouseMove);
            this.pnlBox.MouseEnter += new System.EventHandler(this.pnlBox_MouseHover);
            // 
            // btnAdd
            // 
            this.btnAdd.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_add16;
            this.btnAdd.Location = new System.Drawing.Point(0, 0);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(23, 23);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Visible = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // CheckboxGroup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.pnlBox);
            this.Name = "CheckboxGroup";
            this.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
            this.Size = new System.Drawing.Size(161, 44);
            this.MouseLeave += new System.EventHandler(this.CheckboxGroup_MouseLeave);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel pnlBox;
        private System.Windows.Forms.Button btnAdd;
    }
}
