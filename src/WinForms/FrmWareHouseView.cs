/*
 * Shows one warehouse read-only, reusing the inherited edit layout. On load it fills the text
 * boxes from the WareHouse passed in and locks the editable ones. It hides OK and relabels Cancel
 * as 返回; since Cancel is also the AcceptButton, Enter leaves the form.
 */
using System;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class FrmWareHouseView : FrmWareHouseBasic
    {
        private FrmWareHouse parent;
        private WareHouse wareHouse;
        private System.ComponentModel.IContainer components;

        public FrmWareHouseView(FrmWareHouse parentForm, WareHouse wareHouse)
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            parent = parentForm;
            this.wareHouse = wareHouse;
            InitializeComponent();
        }

        /// <summary>
        /// Closes the form, though bindData hides this button so it is normally not reachable.
        /// </summary>
        protected override void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FrmWareHouseView_Load(object sender, EventArgs e)
        {
            bindData();
        }

        private void bindData()
        {
            this.Text = this.wareHouse.Name + " - 查看";

            txtCode.Text = this.wareHouse.Code;
            // Each editable box is locked one by one; txtTotal is filled but not set read-only
            // here.
            txtCode.ReadOnly = true;
            txtName.Text = this.wareHouse.Name;
            txtName.ReadOnly = true;
            txtAddress.Text = this.wareHouse.Address;
            txtAddress.ReadOnly = true;
            txtTelphone.Text = this.wareHouse.Telphone;
            txtTelphone.ReadOnly = true;
            txtTotal.Text = this.wareHouse.Total.ToString();

            btnOK.Visible = false;
            btnCancel.Text = "返回";
        }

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
            this.SuspendLayout();
            // 
            // FrmWareHouseView
            // 
            this.AcceptButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.ClientSize = new System.Drawing.Size(369, 245);
            this.Name = "FrmWareHouseView";
            this.Icon = Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Text = "查看仓库";
            this.Load += new System.EventHandler(this.FrmWareHouseView_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
