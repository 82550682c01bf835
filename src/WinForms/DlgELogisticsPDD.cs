/*
 * Lets the user pick which logistics companies get electronic waybill printing for Pinduoduo
 * shops, and whether to use a shared waybill identity bound to a chosen shop or to a no-shop
 * authorization token. On load, the saved company list and option JSON come from user settings, or
 * from cached system settings when the user value is empty, and they set the check boxes and shop
 * selection. On OK, both values are written back to user settings and saved locally, and each is
 * also sent to the server on a background worker when it is under 500 characters. The shop combo
 * always ends with a sentinel item that opens an authorization dialog, and the tokens dictionary
 * holds the credentials for each no-shop entry that dialog or the saved options add.
 */
using Jayrock.Json;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class DlgELogisticsPDD : Form
    {
        /// <summary>
        /// Display text of the last combo item; choosing it opens the no-shop authorization dialog
        /// instead of picking a shop.
        /// </summary>
        private const string NOSHOP_AUTH_ITEM = "[免开店面单授权]";

        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox grpCompany;
        private System.Windows.Forms.CheckBox chkZJS;
        private System.Windows.Forms.CheckBox chkYTO;
        private System.Windows.Forms.CheckBox chkUC;
        private System.Windows.Forms.CheckBox chkSTO;
        private System.Windows.Forms.CheckBox chkZTO;
        private System.Windows.Forms.CheckBox chkEMS;
        private System.Windows.Forms.CheckBox chkPOSTB;
        private System.Windows.Forms.CheckBox chkFAST;
        private System.Windows.Forms.CheckBox chkJDKD;
        private System.Windows.Forms.CheckBox chkUniformIdentity;
        private System.Windows.Forms.CheckBox chkLE43020550;
        private System.Windows.Forms.CheckBox chkYUNDA;
        private System.Windows.Forms.CheckBox chkLB;
        private System.Windows.Forms.CheckBox chkEYB;
        private System.Windows.Forms.CheckBox chkAne56;
        private System.Windows.Forms.CheckBox chkDBKD;
        private System.Windows.Forms.ComboBox cmbShop;
        private System.Windows.Forms.LinkLabel btnHelp;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox chkSF;
        private System.Windows.Forms.CheckBox chkHTKY;
        private System.Windows.Forms.CheckBox chkTTKDEX;
        private System.Windows.Forms.CheckBox chkKYSY;
        private System.Windows.Forms.CheckBox chkCP468398;
        private System.Windows.Forms.CheckBox chk2383545689_32;
        private System.Windows.Forms.CheckBox chk2744832184_543;
        private System.Windows.Forms.CheckBox chkFWSY;
        private System.Windows.Forms.Panel pnlLine;
        private System.Windows.Forms.CheckBox chkCN7000001021040;
        private System.Windows.Forms.CheckBox chk3108002701_1011;
        private System.Windows.Forms.CheckBox chkCN7000001000869;
        private System.Windows.Forms.CheckBox chkCN7000001009020;
        private System.Windows.Forms.CheckBox chkBESTQJT;
        private System.Windows.Forms.CheckBox chkCP449455;
        private System.Windows.Forms.CheckBox chkXFWL;
        private System.Windows.Forms.CheckBox chkCP471906;

        /// <summary>
        /// Comma-separated check box keys, each being a check box name with "chk" removed.
        /// </summary>
        private string pddELogistics = string.Empty;
        /// <summary>
        /// JSON text holding UniformIdentity, OtherShop and, for no-shop entries, SessionKey and
        /// OwnerId.
        /// </summary>
        private string pddELogisticsOption = string.Empty;
        /// <summary>
        /// Keyed by the exact combo display text of a no-shop entry, which is the "无店:" prefix plus
        /// the owner name, so lookups must use the item text unchanged.
        /// </summary>
        private Dictionary<string, PddToken> tokens = new Dictionary<string, PddToken>();

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The order of grpCompany.Controls.Add below sets the iteration order in Load and OK, and
        /// therefore the order of keys in the saved list.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpCompany = new System.Windows.Forms.GroupBox();
            this.chkXFWL = new System.Windows.Forms.CheckBox();
            this.chkCP449455 = new System.Windows.Forms.CheckBox();
            this.chkBESTQJT = new System.Windows.Forms.CheckBox();
            this.pnlLine = new System.Windows.Forms.Panel();
            this.chkCN7000001021040 = new System.Windows.Forms.CheckBox();
            this.chk3108002701_1011 = new System.Windows.Forms.CheckBox();
            this.chkCN7000001000869 = new System.Windows.Forms.CheckBox();
            this.chkCN7000001009020 = new System.Windows.Forms.CheckBox();
            this.chkFWSY = new System.Windows.Forms.CheckBox();
            this.chk2383545689_32 = new System.Windows.Forms.CheckBox();
            this.chkCP468398 = new System.Windows.Forms.CheckBox();
            this.chkYUNDA = new System.Windows.Forms.CheckBox();
            this.chkLE43020550 = new System.Windows.Forms.CheckBox();
            this.chkJDKD = new System.Windows.Forms.CheckBox();
            this.chkLB = new System.Windows.Forms.CheckBox();
            this.chkEMS = new System.Windows.Forms.CheckBox();
            this.chkAne56 = new System.Windows.Forms.CheckBox();
            this.chkEYB = new System.Windows.Forms.CheckBox();
            this.chkTTKDEX = new System.Windows.Forms.CheckBox();
            this.chkHTKY = new System.Windows.Forms.CheckBox();
            this.chkPOSTB = new System.Windows.Forms.CheckBox();
            this.chkFAST = new System.Windows.Forms.CheckBox();
            this.chkSTO = new System.Windows.Forms.CheckBox();
            this.chk2744832184_543 = new System.Windows.Forms.CheckBox();
            this.chkKYSY = new System.Windows.Forms.CheckBox();
            this.chkSF = new System.Windows.Forms.CheckBox();
            this.chkDBKD = new System.Windows.Forms.CheckBox();
            this.chkZTO = new System.Windows.Forms.CheckBox();
            this.chkUC = new System.Windows.Forms.CheckBox();
            this.chkZJS = new System.Windows.Forms.CheckBox();
            this.chkYTO = new System.Windows.Forms.CheckBox();
            this.chkUniformIdentity = new System.Windows.Forms.CheckBox();
            this.cmbShop = new System.Windows.Forms.ComboBox();
            this.btnHelp = new System.Windows.Forms.LinkLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chkCP471906 = new System.Windows.Forms.CheckBox();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.grpCompany.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(15, 534);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.Size = new System.Drawing.Size(628, 122);
            this.pnlButtonBar.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(113, 10);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(402, 102);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(18, 18);
            this.btnOK.Margin = new System.Windows.Forms.Padding(18);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(165, 66);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "确定(&A)";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(219, 18);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(18);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(165, 66);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // grpCompany
            // 
            this.grpCompany.Controls.Add(this.chkCP471906);
            this.grpCompany.Controls.Add(this.chkXFWL);
            this.grpCompany.Controls.Add(this.chkCP449455);
            this.grpCompany.Controls.Add(this.chkBESTQJT);
            this.grpCompany.Controls.Add(this.pnlLine);
            this.grpCompany.Controls.Add(this.chkCN7000001021040);
            this.grpCompany.Controls.Add(this.chk3108002701_1011);
            this.grpCompany.Controls.Add(this.chkCN7000001000869);
            this.grpCompany.Controls.Add(this.chkCN7000001009020);
            this.grpCompany.Controls.Add(this.chkFWSY);
            this.grpCompany.Controls.Add(this.chk2383545689_32);
            this.grpCompany.Controls.Add(this.chkCP468398);
            this.grpCompany.Controls.Add(this.chkYUNDA);
            this.grpCompany.Controls.Add(this.chkLE43020550);
            this.grpCompany.Controls.Add(this.chkJDKD);
            this.grpCompany.Controls.Add(this.chkLB);
            this.grpCompany.Controls.Add(this.chkEMS);
            this.grpCompany.Controls.Add(this.chkAne56);
            this.grpCompany.Controls.Add(this.chkEYB);
            this.grpCompany.Controls.Add(this.chkTTKDEX);
            this.grpCompany.Controls.Add(this.chkHTKY);
            this.grpCompany.Controls.Add(this.chkPOSTB);
            this.grpCompany.Controls.Add(this.chkFAST);
            this.grpCompany.Controls.Add(this.chkSTO);
            this.grpCompany.Controls.Add(this.chk2744832184_543);
            this.grpCompany.Controls.Add(this.chkKYSY);
            this.grpCompany.Controls.Add(this.chkSF);
            this.grpCompany.Controls.Add(this.chkDBKD);
            this.grpCompany.Controls.Add(this.chkZTO);
            this.grpCompany.Controls.Add(this.chkUC);
            this.grpCompany.Controls.Add(this.chkZJS);
            this.grpCompany.Controls.Add(this.chkYTO);
            this.grpCompany.Location = new System.Drawing.Point(20, 19);
            this.grpCompany.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.grpCompany.Name = "grpCompany";
            this.grpCompany.Padding = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.grpCompany.Size = new System.Drawing.Size(618, 467);
            this.grpCompany.TabIndex = 6;
            this.grpCompany.TabStop = false;
            this.grpCompany.Text = "请选择要开通电子面单打印的物流公司";
            // 
            // chkXFWL
            // 
            this.chkXFWL.AutoSize = true;
            this.chkXFWL.Location = new System.Drawing.Point(442, 312);
            this.chkXFWL.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkXFWL.Name = "chkXFWL";
            this.chkXFWL.Size = new System.Drawing.Size(120, 25);
            this.chkXFWL.TabIndex = 13;
            this.chkXFWL.Text = "信丰物流";
            this.chkXFWL.UseVisualStyleBackColor = true;
            // 
            // chkCP449455
            // 
            this.chkCP449455.AutoSize = true;
            this.chkCP449455.Location = new System.Drawing.Point(222, 312);
            this.chkCP449455.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCP449455.Name = "chkCP449455";
            this.chkCP449455.Size = new System.Drawing.Size(120, 25);
            this.chkCP449455.TabIndex = 13;
            this.chkCP449455.Text = "京广速递";
            this.chkCP449455.UseVisualStyleBackColor = true;
            // 
            // chkBESTQJT
            // 
            this.chkBESTQJT.AutoSize = true;
            this.chkBESTQJT.Location = new System.Drawing.Point(442, 397);
            this.chkBESTQJT.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkBESTQJT.Name = "chkBESTQJT";
            this.chkBESTQJT.Size = new System.Drawing.Size(120, 25);
            this.chkBESTQJT.TabIndex = 12;
            this.chkBESTQJT.Text = "百世快运";
            this.chkBESTQJT.UseVisualStyleBackColor = true;
            // 
            // pnlLine
            // 
            this.pnlLine.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlLine.Location = new System.Drawing.Point(20, 350);
            this.pnlLine.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.pnlLine.Name = "pnlLine";
            this.pnlLine.Size = new System.Drawing.Size(578, 2);
            this.pnlLine.TabIndex = 9;
            // 
            // chkCN7000001021040
            // 
            this.chkCN7000001021040.AutoSize = true;
            this.chkCN7000001021040.Location = new System.Drawing.Point(442, 362);
            this.chkCN7000001021040.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCN7000001021040.Name = "chkCN7000001021040";
            this.chkCN7000001021040.Size = new System.Drawing.Size(120, 25);
            this.chkCN7000001021040.TabIndex = 8;
            this.chkCN7000001021040.Text = "韵达快运";
            this.chkCN7000001021040.UseVisualStyleBackColor = true;
            // 
            // chk3108002701_1011
            // 
            this.chk3108002701_1011.AutoSize = true;
            this.chk3108002701_1011.Location = new System.Drawing.Point(222, 362);
            this.chk3108002701_1011.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chk3108002701_1011.Name = "chk3108002701_1011";
            this.chk3108002701_1011.Size = new System.Drawing.Size(120, 25);
            this.chk3108002701_1011.TabIndex = 7;
            this.chk3108002701_1011.Text = "中通快运";
            this.chk3108002701_1011.UseVisualStyleBackColor = true;
            // 
            // chkCN7000001000869
            // 
            this.chkCN7000001000869.AutoSize = true;
            this.chkCN7000001000869.Location = new System.Drawing.Point(26, 397);
            this.chkCN7000001000869.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCN7000001000869.Name = "chkCN7000001000869";
            this.chkCN7000001000869.Size = new System.Drawing.Size(120, 25);
            this.chkCN7000001000869.TabIndex = 6;
            this.chkCN7000001000869.Text = "安能快运";
            this.chkCN7000001000869.UseVisualStyleBackColor = true;
            // 
            // chkCN7000001009020
            // 
            this.chkCN7000001009020.AutoSize = true;
            this.chkCN7000001009020.Location = new System.Drawing.Point(26, 362);
            this.chkCN7000001009020.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCN7000001009020.Name = "chkCN7000001009020";
            this.chkCN7000001009020.Size = new System.Drawing.Size(120, 25);
            this.chkCN7000001009020.TabIndex = 5;
            this.chkCN7000001009020.Text = "德邦快运";
            this.chkCN7000001009020.UseVisualStyleBackColor = true;
            // 
            // chkFWSY
            // 
            this.chkFWSY.AutoSize = true;
            this.chkFWSY.Location = new System.Drawing.Point(26, 273);
            this.chkFWSY.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkFWSY.Name = "chkFWSY";
            this.chkFWSY.Size = new System.Drawing.Size(120, 25);
            this.chkFWSY.TabIndex = 4;
            this.chkFWSY.Text = "丰网速运";
            this.chkFWSY.UseVisualStyleBackColor = true;
            // 
            // chk2383545689_32
            // 
            this.chk2383545689_32.AutoSize = true;
            this.chk2383545689_32.Location = new System.Drawing.Point(442, 273);
            this.chk2383545689_32.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chk2383545689_32.Name = "chk2383545689_32";
            this.chk2383545689_32.Size = new System.Drawing.Size(120, 25);
            this.chk2383545689_32.TabIndex = 3;
            this.chk2383545689_32.Text = "九曳鲜配";
            this.chk2383545689_32.UseVisualStyleBackColor = true;
            // 
            // chkCP468398
            // 
            this.chkCP468398.AutoSize = true;
            this.chkCP468398.Location = new System.Drawing.Point(222, 273);
            this.chkCP468398.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCP468398.Name = "chkCP468398";
            this.chkCP468398.Size = new System.Drawing.Size(141, 25);
            this.chkCP468398.TabIndex = 2;
            this.chkCP468398.Text = "承诺达特快";
            this.chkCP468398.UseVisualStyleBackColor = true;
            // 
            // chkYUNDA
            // 
            this.chkYUNDA.AutoSize = true;
            this.chkYUNDA.Location = new System.Drawing.Point(26, 82);
            this.chkYUNDA.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkYUNDA.Name = "chkYUNDA";
            this.chkYUNDA.Size = new System.Drawing.Size(120, 25);
            this.chkYUNDA.TabIndex = 1;
            this.chkYUNDA.Text = "韵达快递";
            this.chkYUNDA.UseVisualStyleBackColor = true;
            // 
            // chkLE43020550
            // 
            this.chkLE43020550.AutoSize = true;
            this.chkLE43020550.Location = new System.Drawing.Point(26, 312);
            this.chkLE43020550.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkLE43020550.Name = "chkLE43020550";
            this.chkLE43020550.Size = new System.Drawing.Size(120, 25);
            this.chkLE43020550.TabIndex = 1;
            this.chkLE43020550.Text = "笨鸟速运";
            this.chkLE43020550.UseVisualStyleBackColor = true;
            // 
            // chkJDKD
            // 
            this.chkJDKD.AutoSize = true;
            this.chkJDKD.Location = new System.Drawing.Point(222, 234);
            this.chkJDKD.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkJDKD.Name = "chkJDKD";
            this.chkJDKD.Size = new System.Drawing.Size(120, 25);
            this.chkJDKD.TabIndex = 0;
            this.chkJDKD.Text = "京东快递";
            this.chkJDKD.UseVisualStyleBackColor = true;
            // 
            // chkLB
            // 
            this.chkLB.AutoSize = true;
            this.chkLB.Location = new System.Drawing.Point(442, 234);
            this.chkLB.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkLB.Name = "chkLB";
            this.chkLB.Size = new System.Drawing.Size(120, 25);
            this.chkLB.TabIndex = 0;
            this.chkLB.Text = "极兔速递";
            this.chkLB.UseVisualStyleBackColor = true;
            // 
            // chkEMS
            // 
            this.chkEMS.AutoSize = true;
            this.chkEMS.Location = new System.Drawing.Point(442, 119);
            this.chkEMS.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkEMS.Name = "chkEMS";
            this.chkEMS.Size = new System.Drawing.Size(69, 25);
            this.chkEMS.TabIndex = 0;
            this.chkEMS.Text = "EMS";
            this.chkEMS.UseVisualStyleBackColor = true;
            // 
            // chkAne56
            // 
            this.chkAne56.AutoSize = true;
            this.chkAne56.Enabled = false;
            this.chkAne56.Location = new System.Drawing.Point(222, 196);
            this.chkAne56.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkAne56.Name = "chkAne56";
            this.chkAne56.Size = new System.Drawing.Size(120, 25);
            this.chkAne56.TabIndex = 0;
            this.chkAne56.Text = "安能快递";
            this.chkAne56.UseVisualStyleBackColor = true;
            // 
            // chkEYB
            // 
            this.chkEYB.AutoSize = true;
            this.chkEYB.Location = new System.Drawing.Point(442, 196);
            this.chkEYB.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkEYB.Name = "chkEYB";
            this.chkEYB.Size = new System.Drawing.Size(162, 25);
            this.chkEYB.TabIndex = 0;
            this.chkEYB.Text = "邮政电商标快";
            this.chkEYB.UseVisualStyleBackColor = true;
            // 
            // chkTTKDEX
            // 
            this.chkTTKDEX.AutoSize = true;
            this.chkTTKDEX.Location = new System.Drawing.Point(442, 82);
            this.chkTTKDEX.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkTTKDEX.Name = "chkTTKDEX";
            this.chkTTKDEX.Size = new System.Drawing.Size(120, 25);
            this.chkTTKDEX.TabIndex = 0;
            this.chkTTKDEX.Text = "天天快递";
            this.chkTTKDEX.UseVisualStyleBackColor = true;
            // 
            // chkHTKY
            // 
            this.chkHTKY.AutoSize = true;
            this.chkHTKY.Location = new System.Drawing.Point(222, 82);
            this.chkHTKY.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkHTKY.Name = "chkHTKY";
            this.chkHTKY.Size = new System.Drawing.Size(120, 25);
            this.chkHTKY.TabIndex = 0;
            this.chkHTKY.Text = "百世快递";
            this.chkHTKY.UseVisualStyleBackColor = true;
            // 
            // chkPOSTB
            // 
            this.chkPOSTB.AutoSize = true;
            this.chkPOSTB.Location = new System.Drawing.Point(222, 119);
            this.chkPOSTB.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkPOSTB.Name = "chkPOSTB";
            this.chkPOSTB.Size = new System.Drawing.Size(162, 25);
            this.chkPOSTB.TabIndex = 0;
            this.chkPOSTB.Text = "邮政快递包裹";
            this.chkPOSTB.UseVisualStyleBackColor = true;
            // 
            // chkFAST
            // 
            this.chkFAST.AutoSize = true;
            this.chkFAST.Enabled = false;
            this.chkFAST.Location = new System.Drawing.Point(222, 158);
            this.chkFAST.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkFAST.Name = "chkFAST";
            this.chkFAST.Size = new System.Drawing.Size(120, 25);
            this.chkFAST.TabIndex = 0;
            this.chkFAST.Text = "快捷快递";
            this.chkFAST.UseVisualStyleBackColor = true;
            // 
            // chkSTO
            // 
            this.chkSTO.AutoSize = true;
            this.chkSTO.Location = new System.Drawing.Point(26, 44);
            this.chkSTO.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkSTO.Name = "chkSTO";
            this.chkSTO.Size = new System.Drawing.Size(120, 25);
            this.chkSTO.TabIndex = 0;
            this.chkSTO.Tag = "";
            this.chkSTO.Text = "申通快递";
            this.chkSTO.UseVisualStyleBackColor = true;
            // 
            // chk2744832184_543
            // 
            this.chk2744832184_543.AutoSize = true;
            this.chk2744832184_543.Location = new System.Drawing.Point(222, 397);
            this.chk2744832184_543.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chk2744832184_543.Name = "chk2744832184_543";
            this.chk2744832184_543.Size = new System.Drawing.Size(120, 25);
            this.chk2744832184_543.TabIndex = 0;
            this.chk2744832184_543.Text = "壹米滴答";
            this.chk2744832184_543.UseVisualStyleBackColor = true;
            // 
            // chkKYSY
            // 
            this.chkKYSY.AutoSize = true;
            this.chkKYSY.Location = new System.Drawing.Point(26, 235);
            this.chkKYSY.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkKYSY.Name = "chkKYSY";
            this.chkKYSY.Size = new System.Drawing.Size(120, 25);
            this.chkKYSY.TabIndex = 0;
            this.chkKYSY.Text = "跨越速运";
            this.chkKYSY.UseVisualStyleBackColor = true;
            // 
            // chkSF
            // 
            this.chkSF.AutoSize = true;
            this.chkSF.Location = new System.Drawing.Point(26, 196);
            this.chkSF.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkSF.Name = "chkSF";
            this.chkSF.Size = new System.Drawing.Size(120, 25);
            this.chkSF.TabIndex = 0;
            this.chkSF.Text = "顺丰速递";
            this.chkSF.UseVisualStyleBackColor = true;
            // 
            // chkDBKD
            // 
            this.chkDBKD.AutoSize = true;
            this.chkDBKD.Location = new System.Drawing.Point(26, 158);
            this.chkDBKD.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkDBKD.Name = "chkDBKD";
            this.chkDBKD.Size = new System.Drawing.Size(120, 25);
            this.chkDBKD.TabIndex = 0;
            this.chkDBKD.Text = "德邦快递";
            this.chkDBKD.UseVisualStyleBackColor = true;
            // 
            // chkZTO
            // 
            this.chkZTO.AutoSize = true;
            this.chkZTO.Location = new System.Drawing.Point(442, 44);
            this.chkZTO.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkZTO.Name = "chkZTO";
            this.chkZTO.Size = new System.Drawing.Size(120, 25);
            this.chkZTO.TabIndex = 0;
            this.chkZTO.Text = "中通快递";
            this.chkZTO.UseVisualStyleBackColor = true;
            // 
            // chkUC
            // 
            this.chkUC.AutoSize = true;
            this.chkUC.Location = new System.Drawing.Point(26, 119);
            this.chkUC.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkUC.Name = "chkUC";
            this.chkUC.Size = new System.Drawing.Size(120, 25);
            this.chkUC.TabIndex = 0;
            this.chkUC.Text = "优速快递";
            this.chkUC.UseVisualStyleBackColor = true;
            // 
            // chkZJS
            // 
            this.chkZJS.AutoSize = true;
            this.chkZJS.Location = new System.Drawing.Point(442, 158);
            this.chkZJS.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkZJS.Name = "chkZJS";
            this.chkZJS.Size = new System.Drawing.Size(99, 25);
            this.chkZJS.TabIndex = 0;
            this.chkZJS.Text = "宅急送";
            this.chkZJS.UseVisualStyleBackColor = true;
            // 
            // chkYTO
            // 
            this.chkYTO.AutoSize = true;
            this.chkYTO.Location = new System.Drawing.Point(222, 44);
            this.chkYTO.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkYTO.Name = "chkYTO";
            this.chkYTO.Size = new System.Drawing.Size(120, 25);
            this.chkYTO.TabIndex = 0;
            this.chkYTO.Text = "圆通速递";
            this.chkYTO.UseVisualStyleBackColor = true;
            // 
            // chkUniformIdentity
            // 
            this.chkUniformIdentity.AutoSize = true;
            this.chkUniformIdentity.Checked = true;
            this.chkUniformIdentity.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUniformIdentity.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chkUniformIdentity.Location = new System.Drawing.Point(28, 502);
            this.chkUniformIdentity.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkUniformIdentity.Name = "chkUniformIdentity";
            this.chkUniformIdentity.Size = new System.Drawing.Size(168, 25);
            this.chkUniformIdentity.TabIndex = 0;
            this.chkUniformIdentity.Text = "共享电子面单";
            this.chkUniformIdentity.UseVisualStyleBackColor = true;
            // 
            // cmbShop
            // 
            this.cmbShop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbShop.FormattingEnabled = true;
            this.cmbShop.Location = new System.Drawing.Point(211, 495);
            this.cmbShop.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbShop.Name = "cmbShop";
            this.cmbShop.Size = new System.Drawing.Size(301, 29);
            this.cmbShop.TabIndex = 10;
            this.cmbShop.SelectedIndexChanged += new System.EventHandler(this.cmbShop_SelectedIndexChanged);
            // 
            // btnHelp
            // 
            this.btnHelp.AutoSize = true;
            this.btnHelp.Location = new System.Drawing.Point(526, 500);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(105, 21);
            this.btnHelp.TabIndex = 11;
            this.btnHelp.TabStop = true;
            this.btnHelp.Text = "如何开通?";
            this.toolTip1.SetToolTip(this.btnHelp, "前往开通京东版电子面单");
            this.btnHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnHelp_LinkClicked);
            // 
            // chkCP471906
            // 
            this.chkCP471906.AutoSize = true;
            this.chkCP471906.Location = new System.Drawing.Point(26, 432);
            this.chkCP471906.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCP471906.Name = "chkCP471906";
            this.chkCP471906.Size = new System.Drawing.Size(120, 25);
            this.chkCP471906.TabIndex = 14;
            this.chkCP471906.Text = "顺心捷达";
            this.chkCP471906.UseVisualStyleBackColor = true;
            // 
            // DlgELogisticsPDD
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(658, 670);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.cmbShop);
            this.Controls.Add(this.chkUniformIdentity);
            this.Controls.Add(this.pnlButtonBar);
            this.Controls.Add(this.grpCompany);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgELogisticsPDD";
            this.Padding = new System.Windows.Forms.Padding(15, 14, 15, 14);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "拼多多电子面单配置";
            this.Load += new System.EventHandler(this.DlgELogisticsPDD_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.grpCompany.ResumeLayout(false);
            this.grpCompany.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Fills the combo with the nicks of cached Pinduoduo shops only; the sentinel item is not
        /// added until Load.
        /// </summary>
        public DlgELogisticsPDD()
        {
            InitializeComponent();

            foreach (TaobaoStatus ts in AppCache.TaobaoStatusList)
            {
                if (ts.Platform == PlatformType.Pinduoduo)
                {
                    cmbShop.Items.Add(ts.Nick);
                }
            }
            // Selecting index 0 here raises SelectedIndexChanged, but the sentinel is not in the
            // list yet, so the authorization dialog cannot open.
            if (cmbShop.Items.Count > 0)
            {
                cmbShop.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Restores saved choices, then appends the sentinel, so every index set in this method is
        /// set while the sentinel is absent.
        /// </summary>
        private void DlgELogisticsPDD_Load(object sender, EventArgs e)
        {
            //从应用程序设置中读取
            pddELogistics = UserSetting.PDDELogistics;
            pddELogisticsOption = UserSetting.PDDELogisticsOption;

            // The cached system settings are used only when the user's own company list is empty;
            // the option JSON is then replaced too, even if the user had one.
            if (string.IsNullOrEmpty(pddELogistics))
            {
                //从远程读取
                pddELogistics = AppCache.GetSystemSettingValue("PDDELogistics", string.Empty);
                pddELogisticsOption = AppCache.GetSystemSettingValue("PDDELogisticsOption", string.Empty);
            }
            // Non-CheckBox children such as pnlLine are skipped, and boxes whose key is not
            // reported by Utility.ExistsString keep their designer state.
            for (int i = 0; i < this.grpCompany.Controls.Count; i++)
            {
                if (this.grpCompany.Controls[i] is CheckBox)
                {
                    CheckBox chk = this.grpCompany.Controls[i] as CheckBox;
                    string key = chk.Name.Replace("chk", string.Empty);

                    if (Utility.ExistsString(pddELogistics, key))
                    {
                        chk.Checked = true;
                    }
                }
            }

            //统单发货
            if (!string.IsNullOrEmpty(pddELogisticsOption))
            {
                // Any parse failure, missing SessionKey or bad boolean below is caught and logged,
                // and the dialog still opens with whatever was applied before the failure.
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(pddELogisticsOption)));
                    if (json.Contains("UniformIdentity"))
                    {
                        // bool.Parse accepts only "true" or "false", ignoring case and surrounding
                        // spaces; any other value throws into the catch.
                        chkUniformIdentity.Checked = bool.Parse(json["UniformIdentity"].ToString());
                        if (chkUniformIdentity.Checked)
                        {
                            if (json.Contains("OtherShop"))
                            {
                                string otherShop = json["OtherShop"].ToString();

                                if (string.IsNullOrEmpty(otherShop))
                                {
                                    cmbShop.SelectedIndex = 0;
                                }
                                else
                                {
                                    // A saved no-shop entry is not among the shop nicks, so it is
                                    // re-added and its token is rebuilt from the JSON before the
                                    // search below can find it.
                                    if (otherShop.StartsWith("无店:"))
                                    {
                                        cmbShop.Items.Add(otherShop);
                                        var token = new PddToken();
                                        token.access_token = json["SessionKey"].ToString();
                                        if (json.Contains("OwnerId"))
                                        {
                                            token.owner_id = json["OwnerId"].ToString();
                                        }
                                        // Substring(3) drops the three-character prefix "无店:", so
                                        // "无店:abc" gives the owner name "abc".
                                        token.owner_name = otherShop.Substring(3);
                                        tokens[otherShop] = token;
                                    }

                                    // Falls back to the first item when the saved shop is no
                                    // longer listed.
                                    bool find = false;
                                    for (int i = 0; i < cmbShop.Items.Count; i++)
                                    {
                                        if (otherShop.Equals(cmbShop.Items[i]))
                                        {
                                            cmbShop.SelectedIndex = i;
                                            find = true;
                                            break;
                                        }
                                    }
                                    if (!find)
                                    {
                                        cmbShop.SelectedIndex = 0;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        chkUniformIdentity.Checked = false;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
            // The sentinel must stay last, because checkData and cmbShop_SelectedIndexChanged
            // recognise it by its index being Count - 1.
            cmbShop.Items.Add(NOSHOP_AUTH_ITEM);
        }

        /// <summary>
        /// Nothing is saved unless checkData passes; on success the dialog closes with OK.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (checkData())
            {
                StringBuilder sb = new StringBuilder();

                var logisticCompanyList = new List<string>();

                for (int i = 0; i < this.grpCompany.Controls.Count; i++)
                {
                    if (this.grpCompany.Controls[i] is CheckBox)
                    {
                        CheckBox chk = this.grpCompany.Controls[i] as CheckBox;
                        if (chk.Checked)
                        {
                            // Each checked key is followed by a comma, so two checked boxes give a
                            // string such as "ZTO,YTO," with a trailing comma.
                            string key = chk.Name.Replace("chk", string.Empty);
                            sb.Append(key);
                            sb.Append(",");

                            string stdName = AppCache.ToStdTopCompanyName(chk.Text);
                            logisticCompanyList.Add(stdName);
                        }
                    }
                }
                // The local save always happens, whatever the length of the list.
                UserSetting.PDDELogistics = sb.ToString();
                UserSetting.SaveSettingValue("PDDELogistics", UserSetting.PDDELogistics);

                //保存到云端
                if (UserSetting.PDDELogistics.Length < 500)
                {
                    // Only strings shorter than 500 characters are sent to the server; longer ones
                    // stay local.
                    SetSetting("PDDELogistics", UserSetting.PDDELogistics);
                }

                // Importing the previous JSON keeps any keys this dialog does not touch.
                JsonObject pddELogisticsOptionJson = new JsonObject();

                try
                {
                    if (!string.IsNullOrEmpty(pddELogisticsOption))
                    {
                        pddELogisticsOptionJson.Import(new JsonTextReader(new StringReader(pddELogisticsOption)));
                    }

                    //统单发货
                    pddELogisticsOptionJson.Put("UniformIdentity", chkUniformIdentity.Checked);
                    // When the option is unchecked, any stored OtherShop, SessionKey and OwnerId
                    // are left as they were.
                    if (chkUniformIdentity.Checked)
                    {
                        string otherShop = this.cmbShop.SelectedItem.ToString();
                        pddELogisticsOptionJson.Put("OtherShop", otherShop);
                        if (otherShop.StartsWith("无店:"))
                        {
                            // checkData has already rejected a no-shop item without a token, so
                            // this lookup finds its key.
                            pddELogisticsOptionJson.Put("SessionKey", tokens[otherShop].access_token);
                            pddELogisticsOptionJson.Put("OwnerId", tokens[otherShop].owner_id);
                        }
                        else
                        {
                            // Choosing a regular shop clears credentials left over from an earlier
                            // no-shop choice.
                            pddELogisticsOptionJson.Remove("SessionKey");
                            pddELogisticsOptionJson.Remove("OwnerId");
                        }
                    }

                    UserSetting.PDDELogisticsOption = pddELogisticsOptionJson.ToString();
                    UserSetting.SaveSettingValue("PDDELogisticsOption", UserSetting.PDDELogisticsOption);

                    //保存到云端
                    if (UserSetting.PDDELogisticsOption.Length < 500)
                    {
                        SetSetting("PDDELogisticsOption", UserSetting.PDDELogisticsOption);
                    }

                    // Appends standard company names that UserSetting.EnableLogisticeCompany does
                    // not report as enabled, so existing entries are not repeated.
                    if (logisticCompanyList.Count > 0)
                    {

                        foreach (string stdName in logisticCompanyList)
                        {
                            if (!UserSetting.EnableLogisticeCompany(stdName))
                            {
                                // Adds a separator only when the list is non-empty and lacks a
                                // trailing comma, so "A" plus "B" gives "A,B" and "A," plus "B"
                                // gives "A,B".
                                if (UserSetting.EnableLogisticeCompanyList.Length > 0 && !UserSetting.EnableLogisticeCompanyList.EndsWith(","))
                                {
                                    UserSetting.EnableLogisticeCompanyList += ",";
                                }

                                UserSetting.EnableLogisticeCompanyList += stdName;
                            }
                        }
                        //保存到本地
                        UserSetting.SaveSettingValue("EnableLogisticeCompanyList", UserSetting.EnableLogisticeCompanyList);
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }

                // Runs after the try block whether or not it logged an exception, so the dialog
                // reports success and returns OK in both cases.
                MessageBox.Show("设置成功，需重启【订单管理】窗口后生效\n\n使用说明：\n在订单管理窗口，点击【批量打单】按钮，\n将出现所钩选的物流公司电子面单");
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Returns false and focuses the shop combo after showing a message for the first rule that
        /// fails.
        /// </summary>
        private bool checkData()
        {
            // With no shops the combo holds only the sentinel, which Load appends; SelectedItem is
            // null until something is selected.
            if (cmbShop.SelectedItem == null)
            {
                MessageBox.Show("请先进行免开店授权");

                this.ActiveControl = cmbShop;

                return false;
            }
            // The remaining rules apply only when the shared option is on, so the sentinel may
            // stay selected while it is off.
            if (chkUniformIdentity.Checked)
            {
                string otherShop = cmbShop.SelectedItem.ToString();
                // A no-shop entry is usable only if it has a token in the dictionary.
                if (otherShop.StartsWith("无店:") && !tokens.ContainsKey(otherShop))
                {
                    MessageBox.Show("请先进行免开店授权");

                    this.ActiveControl = cmbShop;

                    return false;
                }
                // Covers the case where the authorization dialog was cancelled and the sentinel
                // stayed selected.
                if ((cmbShop.SelectedIndex == cmbShop.Items.Count - 1) && NOSHOP_AUTH_ITEM.Equals(cmbShop.SelectedItem.ToString()))
                {
                    MessageBox.Show("请选择对应的店铺");

                    this.ActiveControl = cmbShop;

                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 设置指定键的配置值
        /// </summary>
        private void SetSetting(string key, string value)
        {
            // Each call shows its own wait indicator, and OK may call this twice, starting two
            // workers that run at the same time.
            Utility.ShowWait(this, null);
            // Request and response handling run on a worker thread, and the completion handler
            // runs back on the UI thread.
            BackgroundWorker requestWorker = new BackgroundWorker();
            requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            requestWorker.RunWorkerAsync(new string[] { key, value });
        }

        /// <summary>
        /// Runs off the UI thread, so it touches no controls; any exception ends up in e.Error for
        /// the completion handler.
        /// </summary>
        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();

            client.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection nameValues = new System.Collections.Specialized.NameValueCollection();
            nameValues.Add("service", "SecurityService");
            nameValues.Add("action", "SetSettingValue");

            // The argument is the two-element array built in SetSetting, holding the key first and
            // the value second.
            string[] args = e.Argument as string[];
            nameValues.Add("param1", args[0]);
            nameValues.Add("param2", args[1]);

            ResponseResult result = new ResponseResult();
            // The reply body and HTTP status are packed into e.Result for the completion handler.
            result.Text = client.Post(Utility.GetHttpServerAddress(), nameValues);
            result.Status = client.StatusCode;
            client = null;

            e.Result = result;
        }

        /// <summary>
        /// Applies a successful server reply to the cached system settings, and logs or ignores
        /// everything else.
        /// </summary>
        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // OK closes the dialog right after starting the workers, so a late completion may find
            // the form disposed and returns before CancelWait.
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            if (e.Error != null)
            {
                Utility.WriteLine(e.Error.ToString());
                return;
            }
            ResponseResult result = e.Result as ResponseResult;

            ResponseError error = null;

            // Non-OK statuses, and replies that Utility.ParseError turns into an error, leave the
            // cache unchanged with no message to the user.
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    var item = SystemSetting.ParseJSON(result.Text);
                    if (item != null)
                    {
                        // Removing before adding keeps a single cached entry per setting key.
                        AppCache.RemoveSystemSetting(item.SettingKey);
                        AppCache.SystemSettingList.Add(item);
                    }
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Opens a fixed web page through Utility.OpenWebUrl.
        /// </summary>
        private void btnHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Utility.OpenWebUrl("https://mms.pinduoduo.com/logistics/open");
        }

        /// <summary>
        /// Fires on every selection change, including ones made in code, and acts only when the
        /// sentinel at the last index is chosen.
        /// </summary>
        private void cmbShop_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((cmbShop.SelectedIndex == cmbShop.Items.Count - 1) && NOSHOP_AUTH_ITEM.Equals(cmbShop.SelectedItem.ToString()))
            {
                var frm = new DlgPDAuthorizeNoShop();
                frm.ShowDialog(this);
                // The new entry is added only on OK with a non-null token; otherwise the sentinel
                // stays selected.
                if (frm.DialogResult.Equals(DialogResult.OK) && frm.Token != null)
                {
                    var otherShop = "无店:" + frm.Token.owner_name;
                    // Inserting at Count - 1 keeps the sentinel last.
                    cmbShop.Items.Insert(cmbShop.Items.Count - 1, otherShop);
                    tokens[otherShop] = frm.Token;
                    // After the insert the new entry sits at Count - 2: [A, sentinel] becomes [A,
                    // new, sentinel], so index 1 is selected, which raises this handler again
                    // without matching the sentinel.
                    cmbShop.SelectedIndex = cmbShop.Items.Count - 2;
                    chkUniformIdentity.Checked = true;
                }
            }
        }
    }
}
