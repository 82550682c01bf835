/*
 * Runs a ship-by-barcode dialog. Each scanned waybill code is posted to the HTTP server, which
 * returns the trade IDs tied to it. Those trades are then fetched from the platform picked by the
 * seller nick prefix and listed in the grid, one row per trade not already listed. Trades from a
 * scan with no pending refund pass through PushToQueue into a queue of [tid, company, waybill]
 * items. A single long-lived BackgroundWorker drains that queue, calls the matching ship API and
 * reports each result to the UI thread, which marks the row and updates local trade status and the
 * owner form. A scan that parses as a scale reading is saved as parcel weight instead, and with
 * rear printing on, the waybill label is sent to a cloud-print component before any row is added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Top.Api;
using System.Text.RegularExpressions;
using Evmenia.DranoNo.Windows.Dbase;
using Top.Api.Request;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;
using System.Net;
using Evmenia.DranoNo.Windows.Trans;
using System.IO;
using System.Collections.Specialized;
using Jayrock.Json.Conversion;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Evmenia.DranoNo.Windows.Reports.PDD;
using Evmenia.DranoNo.Windows.Reports.DY;
using System.Threading;
using System.Security.Cryptography;
using Evmenia.DranoNo.Windows.Reports;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class DlgScanSendGoods : BasicForm
    {
        /// <summary>
        /// Designer container for components that need disposal (timer1 here); Dispose releases it
        /// only when called with disposing set to true.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout. The top group box holds the scanner text box, the status label,
        /// the restart button, the weigh-first and rear-print options and the settings link. Below
        /// it is a fill-docked grid of sixteen read-only columns, and at the bottom a hidden
        /// OK/Cancel bar. Rows are added positionally, so the column order here has to match the
        /// object array built by BuildListItem. Other methods use the column Name values as cell
        /// keys. The method also enables timer1 at 200 ms and wires the scanner, grid and form
        /// events.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnPrintSetting = new System.Windows.Forms.LinkLabel();
            this.chkPrintRear = new System.Windows.Forms.CheckBox();
            this.chkWeighFirst = new System.Windows.Forms.CheckBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnRestart = new System.Windows.Forms.Button();
            this.labMessage = new System.Windows.Forms.Label();
            this.txtBarcode = new System.Windows.Forms.TextBox();
            this.lvWaitSended = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCompany1 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column14 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column15 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colExplain1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn29 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn14 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn44 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn54 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn55 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colShipping1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lvWaitSended)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(18, 608);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.Size = new System.Drawing.Size(1691, 122);
            this.pnlButtonBar.TabIndex = 2;
            this.pnlButtonBar.Visible = false;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(576, 10);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(538, 102);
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
            this.btnOK.Size = new System.Drawing.Size(233, 66);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "发货(&S)";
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
            this.btnCancel.Location = new System.Drawing.Point(287, 18);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(18);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(233, 66);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "返回(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnPrintSetting);
            this.groupBox1.Controls.Add(this.chkPrintRear);
            this.groupBox1.Controls.Add(this.chkWeighFirst);
            this.groupBox1.Controls.Add(this.pictureBox1);
            this.groupBox1.Controls.Add(this.btnRestart);
            this.groupBox1.Controls.Add(this.labMessage);
            this.groupBox1.Controls.Add(this.txtBarcode);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(18, 18);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.groupBox1.Size = new System.Drawing.Size(1691, 124);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "准备好条码扫描枪";
            // 
            // btnPrintSetting
            // 
            this.btnPrintSetting.AutoSize = true;
            this.btnPrintSetting.Location = new System.Drawing.Point(1616, 66);
            this.btnPrintSetting.Name = "btnPrintSetting";
            this.btnPrintSetting.Size = new System.Drawing.Size(52, 21);
            this.btnPrintSetting.TabIndex = 12;
            this.btnPrintSetting.TabStop = true;
            this.btnPrintSetting.Text = "设置";
            this.btnPrintSetting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnPrintSetting_LinkClicked);
            // 
            // chkPrintRear
            // 
            this.chkPrintRear.AutoSize = true;
            this.chkPrintRear.Location = new System.Drawing.Point(1494, 65);
            this.chkPrintRear.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkPrintRear.Name = "chkPrintRear";
            this.chkPrintRear.Size = new System.Drawing.Size(120, 25);
            this.chkPrintRear.TabIndex = 11;
            this.chkPrintRear.Text = "后置打单";
            this.chkPrintRear.UseVisualStyleBackColor = true;
            // 
            // chkWeighFirst
            // 
            this.chkWeighFirst.AutoSize = true;
            this.chkWeighFirst.Location = new System.Drawing.Point(1494, 32);
            this.chkWeighFirst.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkWeighFirst.Name = "chkWeighFirst";
            this.chkWeighFirst.Size = new System.Drawing.Size(162, 25);
            this.chkWeighFirst.TabIndex = 3;
            this.chkWeighFirst.Text = "先称重再发货";
            this.chkWeighFirst.UseVisualStyleBackColor = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_scanner;
            this.pictureBox1.Location = new System.Drawing.Point(29, 32);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(35, 48);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 10;
            this.pictureBox1.TabStop = false;
            // 
            // btnRestart
            // 
            this.btnRestart.Location = new System.Drawing.Point(1272, 30);
            this.btnRestart.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.btnRestart.Name = "btnRestart";
            this.btnRestart.Size = new System.Drawing.Size(193, 60);
            this.btnRestart.TabIndex = 9;
            this.btnRestart.Text = "清空重新开始(&R)";
            this.btnRestart.UseVisualStyleBackColor = true;
            this.btnRestart.Click += new System.EventHandler(this.btnRestart_Click);
            // 
            // labMessage
            // 
            this.labMessage.BackColor = System.Drawing.Color.WhiteSmoke;
            this.labMessage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labMessage.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labMessage.ForeColor = System.Drawing.Color.SaddleBrown;
            this.labMessage.Location = new System.Drawing.Point(475, 37);
            this.labMessage.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labMessage.Name = "labMessage";
            this.labMessage.Size = new System.Drawing.Size(774, 51);
            this.labMessage.TabIndex = 8;
            this.labMessage.Text = "请开始扫描运单条码...";
            this.labMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtBarcode
            // 
            this.txtBarcode.Font = new System.Drawing.Font("宋体", 18F);
            this.txtBarcode.Location = new System.Drawing.Point(116, 35);
            this.txtBarcode.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.txtBarcode.Multiline = true;
            this.txtBarcode.Name = "txtBarcode";
            this.txtBarcode.Size = new System.Drawing.Size(345, 50);
            this.txtBarcode.TabIndex = 0;
            this.txtBarcode.Leave += new System.EventHandler(this.txtBarcode_Leave);
            this.txtBarcode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBarcode_KeyPress);
            // 
            // lvWaitSended
            // 
            this.lvWaitSended.AllowUserToAddRows = false;
            this.lvWaitSended.AllowUserToDeleteRows = false;
            this.lvWaitSended.AllowUserToOrderColumns = true;
            this.lvWaitSended.BackgroundColor = System.Drawing.Color.White;
            this.lvWaitSended.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.lvWaitSended.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.colCompany1,
            this.dataGridViewTextBoxColumn6,
            this.dataGridViewTextBoxColumn5,
            this.Column14,
            this.Column15,
            this.dataGridViewTextBoxColumn8,
            this.colExplain1,
            this.dataGridViewTextBoxColumn29,
            this.dataGridViewTextBoxColumn14,
            this.Column10,
            this.dataGridViewTextBoxColumn44,
            this.dataGridViewTextBoxColumn54,
            this.dataGridViewTextBoxColumn55,
            this.colShipping1});
            this.lvWaitSended.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvWaitSended.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.lvWaitSended.Location = new System.Drawing.Point(18, 142);
            this.lvWaitSended.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.lvWaitSended.Name = "lvWaitSended";
            this.lvWaitSended.RowHeadersWidth = 42;
            this.lvWaitSended.RowTemplate.Height = 23;
            this.lvWaitSended.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.lvWaitSended.Size = new System.Drawing.Size(1691, 466);
            this.lvWaitSended.TabIndex = 1;
            this.lvWaitSended.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.lvWaitSended_RowPostPaint);
            this.lvWaitSended.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.lvWaitSended_DataError);
            this.lvWaitSended.RowStateChanged += new System.Windows.Forms.DataGridViewRowStateChangedEventHandler(this.lvWaitSended_RowStateChanged);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "宝贝标题";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 290;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "买家会员名";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // colCompany1
            // 
            this.colCompany1.HeaderText = "物流公司";
            this.colCompany1.Name = "colCompany1";
            this.colCompany1.ReadOnly = true;
            this.colCompany1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colCompany1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.colCompany1.Width = 80;
            // 
            // dataGridViewTextBoxColumn6
            // 
            this.dataGridViewTextBoxColumn6.HeaderText = "运单号";
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.HeaderText = "发货状态";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            this.dataGridViewTextBoxColumn5.Width = 160;
            // 
            // Column14
            // 
            this.Column14.HeaderText = "买家留言";
            this.Column14.Name = "Column14";
            this.Column14.ReadOnly = true;
            this.Column14.Width = 80;
            // 
            // Column15
            // 
            this.Column15.HeaderText = "备注";
            this.Column15.Name = "Column15";
            this.Column15.ReadOnly = true;
            this.Column15.Width = 60;
            // 
            // dataGridViewTextBoxColumn8
            // 
            this.dataGridViewTextBoxColumn8.HeaderText = "收货人";
            this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            this.dataGridViewTextBoxColumn8.ReadOnly = true;
            this.dataGridViewTextBoxColumn8.Width = 80;
            // 
            // colExplain1
            // 
            this.colExplain1.HeaderText = "商品清单";
            this.colExplain1.Name = "colExplain1";
            this.colExplain1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn29
            // 
            this.dataGridViewTextBoxColumn29.HeaderText = "数量";
            this.dataGridViewTextBoxColumn29.Name = "dataGridViewTextBoxColumn29";
            this.dataGridViewTextBoxColumn29.ReadOnly = true;
            this.dataGridViewTextBoxColumn29.Width = 60;
            // 
            // dataGridViewTextBoxColumn14
            // 
            this.dataGridViewTextBoxColumn14.HeaderText = "付款时间";
            this.dataGridViewTextBoxColumn14.Name = "dataGridViewTextBoxColumn14";
            this.dataGridViewTextBoxColumn14.ReadOnly = true;
            // 
            // Column10
            // 
            this.Column10.HeaderText = "退款状态";
            this.Column10.Name = "Column10";
            this.Column10.ReadOnly = true;
            this.Column10.Width = 80;
            // 
            // dataGridViewTextBoxColumn44
            // 
            this.dataGridViewTextBoxColumn44.HeaderText = "交易金额";
            this.dataGridViewTextBoxColumn44.Name = "dataGridViewTextBoxColumn44";
            this.dataGridViewTextBoxColumn44.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn54
            // 
            this.dataGridViewTextBoxColumn54.HeaderText = "邮费";
            this.dataGridViewTextBoxColumn54.Name = "dataGridViewTextBoxColumn54";
            this.dataGridViewTextBoxColumn54.ReadOnly = true;
            this.dataGridViewTextBoxColumn54.Width = 60;
            // 
            // dataGridViewTextBoxColumn55
            // 
            this.dataGridViewTextBoxColumn55.HeaderText = "收货地址";
            this.dataGridViewTextBoxColumn55.Name = "dataGridViewTextBoxColumn55";
            this.dataGridViewTextBoxColumn55.ReadOnly = true;
            this.dataGridViewTextBoxColumn55.Width = 200;
            // 
            // colShipping1
            // 
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colShipping1.DefaultCellStyle = dataGridViewCellStyle8;
            this.colShipping1.HeaderText = "物流方式";
            this.colShipping1.Name = "colShipping1";
            this.colShipping1.ReadOnly = true;
            this.colShipping1.Width = 80;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 200;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // DlgScanSendGoods
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(1727, 730);
            this.Controls.Add(this.lvWaitSended);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.pnlButtonBar);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.MinimizeBox = false;
            this.Name = "DlgScanSendGoods";
            this.Padding = new System.Windows.Forms.Padding(18, 18, 18, 0);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "扫描发货";
            this.Load += new System.EventHandler(this.DlgScanSendGoods_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgScanSendGoods_FormClosing);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lvWaitSended)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Docked at the bottom but set invisible in the designer, so its OK and Cancel buttons are
        /// not shown; btnCancel is still assigned as the form's CancelButton.
        /// </summary>
        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labMessage;
        /// <summary>
        /// Each row's Tag holds the Top.Api.Domain.Trade it displays. FindRow, FindTrade,
        /// SaveWeight and the send progress handler all locate rows through that Tag's Tid, and
        /// they read cells by column Name rather than by index.
        /// </summary>
        private System.Windows.Forms.DataGridView lvWaitSended;
        /// <summary>
        /// Besides the typed text, Tag keeps the last code handed to ScanTrades, so the completion
        /// handler can still name the waybill after the box has been cleared.
        /// </summary>
        private System.Windows.Forms.TextBox txtBarcode;
        private System.Windows.Forms.Button btnRestart;
        private System.Windows.Forms.PictureBox pictureBox1;
        /// <summary>
        /// Ticks every 200 ms from form creation. timer1_Tick uses it to submit a code that arrived
        /// without an Enter key once typing has paused.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        /// <summary>
        /// Besides its checked state, Tag holds a weight read before its waybill was scanned. The
        /// weight stays there until the next successful trade lookup consumes it, or until restart
        /// clears it.
        /// </summary>
        private System.Windows.Forms.CheckBox chkWeighFirst;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        /// <summary>
        /// Bound in the Load handler to the enabled company list with ValueMember "code", so a
        /// cell's value is a company code and the combo only shows its name. PushToQueue and
        /// SaveWeight read it under the name colCompany1.
        /// </summary>
        private System.Windows.Forms.DataGridViewComboBoxColumn colCompany1;
        /// <summary>
        /// Waybill number column. SaveWeight compares it with waybillCode to find a parcel's
        /// trades, and PushToQueue reads it as the out-sid to ship with.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        /// <summary>
        /// Send status column. BuildListItem fills it with a pending text, PushToQueue writes
        /// validation failures into it, and the send progress handler writes the final success or
        /// error.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column14;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column15;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private System.Windows.Forms.DataGridViewTextBoxColumn colExplain1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn29;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn14;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column10;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn44;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn54;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn55;
        private System.Windows.Forms.DataGridViewTextBoxColumn colShipping1;
        private System.Windows.Forms.LinkLabel btnPrintSetting;
        private System.Windows.Forms.CheckBox chkPrintRear;

        private FrmImportTaobaoOrder parentForm;
        /// <summary>
        /// Owner form. After a successful send, the progress handler writes into its
        /// tradeStatusList and into the trade objects in its own grid. The parameterless
        /// constructor leaves it unset.
        /// </summary>
        public FrmImportTaobaoOrder TBOrderForm
        {
            get
            {
                return parentForm;
            }
            set
            {
                parentForm = value;
            }
        }

        private int success;
        /// <summary>
        /// Incremented once for each send report that comes back with a null (success) result,
        /// whether or not the local status update that follows succeeds.
        /// </summary>
        public int Success
        {
            get
            {
                return success;
            }
            set
            {
                success = value;
            }
        }

        /// <summary>
        /// Last waybill whose lookup succeeded without refunds, or whose pre-read weight was just
        /// applied. SaveWeight uses it both to find the matching grid rows and as the waybill
        /// passed to UpdateWeight, so it has to match the rows currently in the grid.
        /// </summary>
        private string waybillCode;

        /// <summary>
        /// Status records returned by the server, keyed by trade ID. The lookup worker fills it on
        /// a background thread, and FindTradeStatus reads it on the UI thread after that worker has
        /// completed. It is never cleared, including on restart, so entries from earlier scans stay
        /// available.
        /// </summary>
        Dictionary<long, Evmenia.DranoNo.DataProviders.Entities.TopTradeStatus> statusListMap = new Dictionary<long,Evmenia.DranoNo.DataProviders.Entities.TopTradeStatus>();
        /// <summary>
        /// Work items of the form { long tid, string companyCode, string outSid }. PushToQueue
        /// enqueues them in that order and requestSendWorker_DoWork casts them back by position, so
        /// the two must stay in step. FormClosing may set this field to null to stop the worker
        /// loop.
        /// </summary>
        private ThreadSafeQueue<object[]> sendGoodsQueue = new ThreadSafeQueue<object[]>();
        /// <summary>
        /// Created once by startSendGoodsThread. Its DoWork loop runs until the form is disposed or
        /// the queue is set to null, so it is never restarted.
        /// </summary>
        private BackgroundWorker requestSendWorker;
        private BackgroundWorker requestCompanyWorker;
        private BackgroundWorker requestAreasWorker;
        /// <summary>
        /// Send permission, read once in the Load handler. It starts as true, so items queued
        /// before Load would not be blocked, and later permission changes are not seen while the
        /// dialog is open.
        /// </summary>
        private bool checkOperation = true;
        /// <summary>
        /// Starts at MaxValue so that "now minus last key" is negative, and timer1_Tick cannot
        /// auto-submit anything before the first key press.
        /// </summary>
        private DateTime lastKeyPressTime = DateTime.MaxValue;

        /// <summary>
        /// TQL query template for one trade's full details; {0} receives the trade ID. The default
        /// lookup branch wraps one copy per ID in braces and sends them all together.
        /// </summary>
        private static string tradeFullInfoTql = "select tid,seller_nick,buyer_nick,type,pay_time,status,post_fee,payment,shipping_type,is_lgtype,seller_flag,seller_memo,buyer_message,receiver_name,receiver_state,receiver_city,receiver_district,receiver_town,receiver_address,receiver_zip,receiver_mobile,receiver_phone,oaid,orders.title,orders.num,orders.iid,orders.num_iid,orders.sku_id,orders.oid,orders.outer_iid,orders.outer_sku_id,orders.sku_properties_name,orders.refund_status,orders.status from trade.fullinfo where tid={0}";

        /// <summary>
        /// Sets the owner before building the controls. It then fixes the width at 960 and calls
        /// InitializeLastSize afterwards, so whatever that call applies comes after the fixed
        /// width.
        /// </summary>
        public DlgScanSendGoods(FrmImportTaobaoOrder parentForm)
            : base()
        {
            TBOrderForm = parentForm;
            InitializeComponent();
            this.Width = 960;
            InitializeLastSize();
        }

        /// <summary>
        /// Builds the controls only. TBOrderForm stays null and the width and last-size steps of
        /// the other constructor are skipped.
        /// </summary>
        public DlgScanSendGoods()
            : base()
        {
            InitializeComponent();
        }

        private void DlgScanSendGoods_Load(object sender, EventArgs e)
        {
            // Checks the send permission once and caches it for the send worker, which tests the
            // flag for every dequeued item.
            checkOperation = Utility.CheckOperation(1402);

            // The combo column is bound before any row exists, so a company code placed in a new
            // row can display as a name. Codes missing from this list reach lvWaitSended_DataError
            // instead.
            colCompany1.DataSource = AppCache.EnableLogisticsCompanyList;
            colCompany1.DisplayMember = "name";
            colCompany1.ValueMember = "code";

            this.ActiveControl = txtBarcode;
            txtBarcode.Focus();

            // The saved options are applied before the CheckedChanged handlers are attached, so
            // restoring them does not write the same values straight back to the settings.
            chkWeighFirst.Checked = UserSetting.ScanWeighFirst;
            chkPrintRear.Checked = UserSetting.ScanPrintRear;

            chkWeighFirst.CheckedChanged += new EventHandler(chkWeighFirst_CheckedChanged);
            chkPrintRear.CheckedChanged += new EventHandler(chkPrintRear_CheckedChanged);

            // The company list is fetched in the background when it is not cached. Until it
            // arrives, BuildListItem leaves the company cell empty, which PushToQueue rejects as
            // "no company".
            if (AppCache.LogisticsCompanyList == null)
            {
                LoadCompanyData();
            }

            // The area map is loaded only once per application. A cached file is tried first, and
            // a missing file or any read or deserialization exception falls back to an online
            // request through LoadAreaMapData.
            if (AppCache.AreaMap == null)
            {
                if (File.Exists(FrmImportTaobaoOrder.AreaMapDatPath))
                {
                    try
                    {
                        using (FileStream fs = new FileStream(FrmImportTaobaoOrder.AreaMapDatPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                            // The as-cast yields null when the file holds a different type.
                            // AreaMap then stays null without an exception, so no online request
                            // is made on this path.
                            AppCache.AreaMap = bf.Deserialize(fs) as List<Top.Api.Domain.Area>;
                        }

                        Utility.WriteLine("loaded AreaMap from File.");
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                        LoadAreaMapData();
                    }
                }
                else
                {
                    LoadAreaMapData();
                }
            }

            // Started last, after the permission flag has been read, so the first dequeued item
            // already sees the real permission.
            startSendGoodsThread();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void txtBarcode_TextChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Every key press resets the pause clock used by timer1_Tick. An Enter with non-blank text
        /// submits at once, while scanners that send no Enter are picked up by the timer after a
        /// pause.
        /// </summary>
        private void txtBarcode_KeyPress(object sender, KeyPressEventArgs e)
        {
            lastKeyPressTime = DateTime.Now;

            if (e.KeyChar == '\r' && txtBarcode.Text.Trim().Length > 0)
            {
                CatchBarcode();
            }
        }

        /// <summary>
        /// Dispatches one scanned code. A JD label is first cut down to its base code. A code that
        /// ReadWeight accepts as a positive weight is stored as parcel weight. Anything else is
        /// looked up as a waybill through ScanTrades. Both paths clear and refocus the text box so
        /// the next scan starts empty.
        /// </summary>
        private void CatchBarcode()
        {
            string code = txtBarcode.Text.Trim();
            // JD labels carry suffixes after the base code. For example, "JDAB1234567890-1-1-"
            // matches, and group 1 keeps "JDAB1234567890". Codes that start with JD but do not
            // match the pattern are used unchanged.
            if (code.StartsWith("JD"))
            {
                Regex reg = new Regex("(JD[A-Z,0-9]{10,})\\-(\\d)+\\-(\\d)+\\-");
                Match m = reg.Match(code);
                if (m.Success)
                {
                    code = m.Groups[1].Value;
                }
            }

            labMessage.Text = "扫描 " + code;
            labMessage.BackColor = Color.WhiteSmoke;

            // ReadWeight returns 0 for anything that is not a weight. A reading of "0.0" therefore
            // also falls through to the waybill lookup, because only values above zero count as
            // weight.
            double weight = ReadWeight(code);
            if (weight > 0)
            {
                labMessage.Text = "电子称读数：" + weight + "kg";

                txtBarcode.Clear();
                txtBarcode.Focus();

                Utility.PlayWeightSound();
                
                // In weigh-first mode the weight is parked in the checkbox Tag, replacing any
                // earlier unused reading, and applied when the next waybill lookup succeeds.
                // Otherwise it is applied now to the rows of the last successful waybill, and only
                // if the grid has rows.
                if (chkWeighFirst.Checked)
                {
                    chkWeighFirst.Tag = weight;
                }
                else
                {
                    if (lvWaitSended.Rows.Count > 0)
                    {
                        SaveWeight(weight, null);
                    }
                }
            }
            else
            {
                // ScanTrades only starts the background lookup. Its completion handler runs later
                // on the UI thread, so Tag is already set to this code when the handler reads it
                // for its messages.
                ScanTrades(code);
                txtBarcode.Clear();
                txtBarcode.Focus();
                txtBarcode.Tag = code;
            }
        }

        /// <summary>
        /// Auto-submit for input without Enter. For example, after "1234567890" is typed and no key
        /// follows for 2000 ms, the next tick calls CatchBarcode. Input shorter than 3 characters
        /// is never auto-submitted, and because CatchBarcode clears the box, the same text is not
        /// submitted twice.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if ((DateTime.Now - lastKeyPressTime).TotalMilliseconds >= 2000 && txtBarcode.Text.Trim().Length >= 3)
            {
                CatchBarcode();
            }
        }

        /// <summary>
        /// Starts an asynchronous waybill lookup. The text box is disabled and a wait indicator is
        /// shown until requestTradeWorker_RunWorkerCompleted re-enables it, so only one lookup from
        /// this box runs at a time. A new worker is created per scan.
        /// </summary>
        private void ScanTrades(string barcode)
        {
            if (string.IsNullOrEmpty(barcode))
            {
                labMessage.Text = "条码格式错误";
                labMessage.BackColor = Color.Salmon;
                Utility.PlayWarningSound();
                return;
            }

            // ShowWait is paired with CancelWait in the completion handler. Every path of the
            // worker sets a result, so the handler always runs and releases the wait.
            Utility.ShowWait(this, null);
            txtBarcode.Enabled = false;

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestTradeWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestTradeWorker_RunWorkerCompleted);
            
            StringBuilder nickArrays = new StringBuilder();
            // Joins the nicks of all bound shops with commas, e.g. "shopA,shopB". The server
            // receives them as param1 and the scanned code as param2.
            foreach (Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus status in AppCache.TaobaoStatusList)
            {
                if (nickArrays.Length > 0)
                {
                    nickArrays.Append(",");
                }
                nickArrays.Append(status.Nick);
            }

            worker.RunWorkerAsync(new string[] { nickArrays.ToString(), barcode });
        }

        /// <summary>
        /// Accepts an optional "+", optional spaces, one or two integer digits, a dot, one to four
        /// decimals and an optional kg/KG/Kg unit. For example, "+ 1.25kg" gives 1.25 and "12.5"
        /// gives 12.5. "125" (no dot) and "123.4" (three integer digits) return 0 and are treated
        /// as waybill codes.
        /// </summary>
        private double ReadWeight(string barcode)
        {
            string pstr = @"^\+?\s*([0-9]{1,2}\.[0-9]{1,4})\s*(kg|KG|Kg)*$";
            Regex reg = new Regex(pstr);
            Match m = reg.Match(barcode.Trim());
            if (m.Success)
            {
                return double.Parse(m.Groups[1].Value);
            }
            return 0;
        }

        /// <summary>
        /// Saves a parcel weight against its trades. When trades is null, it gathers the grid rows
        /// whose waybill cell equals waybillCode. The weight is then written to the local trades
        /// and, when any electronic-waybill option is active, to the stored waybill record as well.
        /// </summary>
        private void SaveWeight(double weight, List<Top.Api.Domain.Trade> trades)
        {
            Dictionary<long, double> map = new Dictionary<long, double>();

            // The rows are matched by exact waybill text. If no lookup has succeeded yet,
            // waybillCode is null, no row matches, and the weight map stays empty.
            if (trades == null)
            {
                trades = new List<Top.Api.Domain.Trade>();
                for (int i = 0; i < lvWaitSended.Rows.Count; i++)
                {
                    if (lvWaitSended.Rows[i].Cells["dataGridViewTextBoxColumn6"].Value != null)
                    {
                        string code = lvWaitSended.Rows[i].Cells["dataGridViewTextBoxColumn6"].Value.ToString();
                        if (code.Equals(waybillCode))
                        {
                            Top.Api.Domain.Trade trade = lvWaitSended.Rows[i].Tag as Top.Api.Domain.Trade;
                            if (trade != null)
                            {
                                trades.Add(trade);
                            }
                        }
                    }
                }
            }

            // Only the first trade of the parcel carries the weight, and the rest get 0, so a
            // parcel shared by merged orders is weighed once. For example, two trades and 1.5 kg
            // give { tidA: 1.5, tidB: 0 }. The value is also written into AvailableConfirmFee on
            // each in-memory trade.
            bool firstOne = false;
            Utility.WriteLine(string.Format("SaveWeight.weight={0}, trades={1}", weight, trades));
            foreach (Top.Api.Domain.Trade trade in trades)
            {

                if (!firstOne)
                {
                    trade.AvailableConfirmFee = weight.ToString();
                    map[trade.Tid] = weight;
                    firstOne = true;
                }
                else
                {
                    trade.AvailableConfirmFee = "0";
                    map[trade.Tid] = 0;
                }
            }

            // Persists the tid-to-weight map locally. With an empty map, nothing is matched to
            // save.
            TBTradeManager.SaveTradeWeight(map);

            // Each electronic-waybill option is read from the user setting first and falls back to
            // the system setting when the user value is empty. The fallbacks default to an empty
            // string, so the Length tests below are never made on null.
            string wlbElog = UserSetting.WlbELogistics;
            if (string.IsNullOrEmpty(wlbElog))
            {
                wlbElog = AppCache.GetSystemSettingValue("WlbELogistics", string.Empty);
            }
            string jdAlphaElog = UserSetting.JdAlphaELogistics;
            if (string.IsNullOrEmpty(jdAlphaElog))
            {
                jdAlphaElog = AppCache.GetSystemSettingValue("JdAlphaELogistics", string.Empty);
            }
            string pddElog = UserSetting.PDDELogistics;
            if (string.IsNullOrEmpty(pddElog))
            {
                pddElog = AppCache.GetSystemSettingValue("PDDELogistics", string.Empty);
            }
            string dyElog = UserSetting.DYELogistics;
            if (string.IsNullOrEmpty(dyElog))
            {
                dyElog = AppCache.GetSystemSettingValue("DYELogistics", string.Empty);
            }
            string ksElog = UserSetting.KSELogistics;
            if (string.IsNullOrEmpty(ksElog))
            {
                ksElog = AppCache.GetSystemSettingValue("KSELogistics", string.Empty);
            }
            string hsElog = UserSetting.HSELogistics;
            if (string.IsNullOrEmpty(hsElog))
            {
                hsElog = AppCache.GetSystemSettingValue("HSELogistics", string.Empty);
            }
            string wxElog = UserSetting.WXELogistics;
            if (string.IsNullOrEmpty(wxElog))
            {
                wxElog = AppCache.GetSystemSettingValue("WXELogistics", string.Empty);
            }
            string alElog = UserSetting.ALELogistics;
            if (string.IsNullOrEmpty(alElog))
            {
                alElog = AppCache.GetSystemSettingValue("ALELogistics", string.Empty);
            }

            // The waybill record is updated only when some electronic-waybill channel is on: any
            // boolean flag, a WLB or JD Alpha value longer than 1 character, or any other channel
            // value that is non-empty.
            if (UserSetting.YundaELogistics || UserSetting.SFELogistics || UserSetting.YTOELogistics || UserSetting.STOELogistics || UserSetting.HTKYELogistics || UserSetting.UCELogistics || UserSetting.ZTOELogistics || UserSetting.KYSYELogistics ||
                UserSetting.JDELogistics || wlbElog.Length > 1 || jdAlphaElog.Length > 1 || pddElog.Length > 0 || dyElog.Length > 0 || ksElog.Length > 0 || hsElog.Length > 0 || wxElog.Length > 0 || alElog.Length > 0)
            {
                if (lvWaitSended.Rows.Count > 0)
                {
                    // The company code is taken from the first grid row at this moment and paired
                    // with waybillCode; a null or empty code skips the update.
                    string code = (string)lvWaitSended.Rows[0].Cells["colCompany1"].Value;
                    if (!string.IsNullOrEmpty(code))
                    {
                        Dbase.WlbWaybillCodeV2Manager.UpdateWeight(code, waybillCode, weight);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread. e.Result ends up as null (no matching orders), a ResponseError,
        /// or a List of Top.Api.Domain.Trade. The server first maps the waybill to trade IDs and
        /// their seller nick. The prefix of that nick then selects which platform client fetches
        /// the trade details, and most branches try the local trade store before calling the
        /// platform.
        /// </summary>
        void requestTradeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] args = e.Argument as string[];
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "ExpressService");
            nvc.Add("action", "GetTopTradeStatusListByExpressCode");
            nvc.Add("param1", args[0]);
            nvc.Add("param2", args[1]);

            ResponseResult result = new ResponseResult();
            // The scanned code and the shop nicks are posted as form fields to the configured
            // server address. The HTTP status is checked before the body is parsed.
            result.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = wc.StatusCode;
            wc = null;

            ResponseError resErr = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                resErr = Utility.ParseError(result.Text);
                if (resErr == null)
                {
                    // A body of two characters or fewer (for example "[]") is read as "no trades".
                    // The null result makes the completion handler report that the waybill has no
                    // orders.
                    if (result.Text.Trim().Length <= 2)
                    {
                        e.Result = null;
                        return;
                    }

                    try
                    {
                        // Parsing is inside the try block, so malformed JSON lands in the outer
                        // catch and is reported as a ResponseError carrying the exception message.
                        List<Evmenia.DranoNo.DataProviders.Entities.TopTradeStatus> statusList = Evmenia.DranoNo.DataProviders.Entities.TopTradeStatus.ParseJSONArray(result.Text);

                        string mainNick = Utility.TaobaoMainNick;

                        // The seller nick of the first status decides the branch for the whole
                        // scan. Every status is also stored in statusListMap, where
                        // FindTradeStatus reads the company and waybill code when rows are built.
                        if (statusList.Count > 0)
                        {
                            mainNick = statusList[0].SellerNick;

                            foreach (Evmenia.DranoNo.DataProviders.Entities.TopTradeStatus status in statusList)
                            {
                                statusListMap[status.TradeId] = status;
                            }
                        }

                        // For "JD:" shops each trade is fetched remotely, and trades that come
                        // back null are skipped without an error. Decryption and the ISV log run
                        // only when at least one trade was found; with none, the result stays
                        // null.
                        if (mainNick.StartsWith("JD:"))
                        {
                            List<Top.Api.Domain.Trade> jdTrades = new List<Top.Api.Domain.Trade>();

                            for (int i = 0; i < statusList.Count; i++)
                            {
                                string message = null;
                                Top.Api.Domain.Trade trade = JdUtil.GetTradeV2(statusList[i].TradeId, mainNick, true, out message);
                                if (trade != null)
                                {
                                    jdTrades.Add(trade);
                                }
                            }

                            if (jdTrades.Count > 0)
                            {
                                JdUtil.DecryptTrade(ref jdTrades);
                                e.Result = jdTrades;
                                JdUtil.AsyncISVOrderInfoLog(mainNick, jdTrades, "1");
                            }
                        }
                        else if (mainNick.StartsWith("AL:"))
                        {
                            // The "AL:" branch and the "AS:" branch below fetch each trade
                            // remotely without checking the local store. Failures are only
                            // skipped, so an empty result reads as "no orders" rather than as an
                            // error.
                            List<Top.Api.Domain.Trade> jdTrades = new List<Top.Api.Domain.Trade>();

                            for (int i = 0; i < statusList.Count; i++)
                            {
                                Top.Api.Domain.Trade trade = AlibabaUtil.GetTradeDetailV3(mainNick, Utility.GetSessionKey(mainNick), statusList[i].TradeId);
                                if (trade != null)
                                {
                                    jdTrades.Add(trade);
                                }
                            }

                            if (jdTrades.Count > 0)
                            {
                                e.Result = jdTrades;
                            }
                        }
                        else if (mainNick.StartsWith("AS:"))
                        {
                            List<Top.Api.Domain.Trade> jdTrades = new List<Top.Api.Domain.Trade>();

                            for (int i = 0; i < statusList.Count; i++)
                            {
                                Top.Api.Domain.Trade trade = AlibabaASCPUtil.GetTradeDetail(mainNick, Utility.GetSessionKey(mainNick), statusList[i].TradeId);
                                if (trade != null)
                                {
                                    jdTrades.Add(trade);
                                }
                            }

                            if (jdTrades.Count > 0)
                            {
                                e.Result = jdTrades;
                            }
                        }
                        else if (mainNick.StartsWith("WD:"))
                        {
                            // The "WD:" branch fetches all IDs in one request, with an empty
                            // string for each ID's status. An error text is surfaced only when no
                            // trade came back.
                            Dictionary<long, string> tidAndStatusMap = new Dictionary<long, string>();
                            for (int i = 0; i < statusList.Count; i++)
                            {
                                tidAndStatusMap[statusList[i].TradeId] = string.Empty;
                            }

                            string errTxt = null;
                            List<Top.Api.Domain.Trade> tradesMap = WeiDianUtil.RequestTrades(mainNick, Utility.GetSessionKey(mainNick), tidAndStatusMap, null, out errTxt);
                            if (tradesMap.Count > 0)
                            {
                                e.Result = tradesMap;
                            }
                            else if (!string.IsNullOrEmpty(errTxt))
                            {
                                resErr = new ResponseError();
                                resErr.Message = errTxt;
                                e.Result = resErr;
                            }
                        }
                        else if (mainNick.StartsWith("YZ:"))
                        {
                            // The "YZ:" branch prefers the local copy and otherwise queries the
                            // remote order ID "E" + year + the trade ID padded to 19 digits. For
                            // example, trade 123 becomes "E" + year + "0000000000000000123".
                            List<Top.Api.Domain.Trade> tradesArr = new List<Top.Api.Domain.Trade>();
                            string errorText = null;
                            for (int i = 0; i < statusList.Count; i++)
                            {
                                Top.Api.Domain.Trade trade = TBTradeManager.GetTrade(statusList[i].TradeId);
                                if(trade == null)
                                {
                                    // The first query uses the current system year; the fallback
                                    // below repeats it with the year before when the error text is
                                    // exactly "trade not found".
                                    trade = YouZanUtil.RequestTradeV4(mainNick, Utility.GetSessionKey(mainNick), "E" + AppCache.SystemTime.Year + statusList[i].TradeId.ToString("0000000000000000000"), out errorText);

                                    // 当年单号查不到时，改用上一年的单号查询
                                    if(trade == null && "trade not found".Equals(errorText))
                                    {
                                        trade = YouZanUtil.RequestTradeV4(mainNick, Utility.GetSessionKey(mainNick), "E" + (AppCache.SystemTime.Year - 1) + statusList[i].TradeId.ToString("0000000000000000000"), out errorText);
                                    } 
                                }

						        // This pattern repeats in the branches below. A trade is kept only
						        // if no error text is set, and the first error stops the loop.
						        // Trades already collected are still returned in that case, and
						        // the error is reported only when none were collected.
						        if (trade != null && errorText == null)
						        {
							        tradesArr.Add(trade);
						        }
						        else if (errorText != null)
						        {
							        break;
						        }
                            }

                            // Decryption runs only on the collected list. An error from a later
                            // trade is dropped when earlier ones succeeded.
                            if (tradesArr.Count > 0)
                            {
                                YouZanUtil.DecryptTrade(ref tradesArr);
                                e.Result = tradesArr;
                            }
                            else if (!string.IsNullOrEmpty(errorText))
                            {
                                resErr = new ResponseError();
                                resErr.Message = errorText;
                                e.Result = resErr;
                            }
                        }
                        else if (mainNick.StartsWith("ZH:") || mainNick.StartsWith("DW:"))
                        {
                            // "ZH:" and "DW:" shops share this loop and pick their client with a
                            // second prefix test. Local copies skip the remote call, so errorText
                            // stays null for them.
                            List<Top.Api.Domain.Trade> tradesArr = new List<Top.Api.Domain.Trade>();
                            string errorText = null;
                            for (int i = 0; i < statusList.Count; i++)
                            {
                                Top.Api.Domain.Trade trade = TBTradeManager.GetTrade(statusList[i].TradeId);
                                if (trade == null)
                                {
                                    trade = mainNick.StartsWith("DW:") ? DeWuUtil.RequestTrade(mainNick, Utility.GetSessionKey(mainNick), statusList[i].TradeId, out errorText)
                                        : Zhe800Util.RequestTrade(mainNick, Utility.GetSessionKey(mainNick), statusList[i].TradeId, out errorText);
                                }

                                if (trade != null && errorText == null)
                                {
                                    tradesArr.Add(trade);
                                }
                                else if (errorText != null)
                                {
                                    break;
                                }
                            }

                            if (tradesArr.Count > 0)
                            {
                                e.Result = tradesArr;
                            }
                            else if (!string.IsNullOrEmpty(errorText))
                            {
                                resErr = new ResponseError();
                                resErr.Message = errorText;
                                e.Result = resErr;
                            }
                        }
                        else if (mainNick.StartsWith("PD:"))
                        {
                            // For "PD:" shops, one session key is reused for every request. Trades
                            // whose receiver name is still encrypted are also gathered in
                            // encryptTrades, so only that subset is passed to the unmasking call
                            // below.
                            List<Top.Api.Domain.Trade> tradesArr = new List<Top.Api.Domain.Trade>();
                            List<Top.Api.Domain.Trade> encryptTrades = new List<Top.Api.Domain.Trade>();
                            string errorText = null;
                            string sessionKey = Utility.GetSessionKey(mainNick);
                            for (int i = 0; i < statusList.Count; i++)
                            {
                                Top.Api.Domain.Trade trade = TBTradeManager.GetTrade(statusList[i].TradeId);
                                if (trade == null)
                                {
                                    trade = PinDuoDuoUtil.RequestTrade(mainNick, sessionKey, statusList[i].TradeId, out errorText);
                                }

                                if (trade != null && errorText == null)
                                {
                                    tradesArr.Add(trade);
                                    // The encryption check looks only at ReceiverName. A trade is
                                    // gathered for decryption only when that field tests as
                                    // encrypted.
                                    if (PinDuoDuoUtil.IsEncryptData(trade.ReceiverName))
                                    {
                                        encryptTrades.Add(trade);
                                    }
                                }
                                else if (errorText != null)
                                {
                                    break;
                                }
                            }

                            // Unmasking runs before the result is assigned and is skipped entirely
                            // when no receiver name tested as encrypted.
                            if (encryptTrades.Count > 0)
                            {
                                PinDuoDuoUtil.DecryptMaskTradeDo(sessionKey, ref encryptTrades);
                            }

                            if (tradesArr.Count > 0)
                            {
                                e.Result = tradesArr;
                            }
                            else if (!string.IsNullOrEmpty(errorText))
                            {
                                resErr = new ResponseError();
                                resErr.Message = errorText;
                                e.Result = resErr;
                            }
                        }
                        else if (mainNick.StartsWith("DY:"))
                        {
                            // For "DY:" shops, the shop's authorization record supplies the
                            // session key. When no record is found, only locally stored trades can
                            // be returned, and no error text is produced for the missing ones.
                            List<Top.Api.Domain.Trade> tradesArr = new List<Top.Api.Domain.Trade>();
                            string errorText = null;
                            Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus authStatus = AppCache.FindTaobaoStatus(mainNick);
                            for (int i = 0; i < statusList.Count; i++)
                            {
                                Top.Api.Domain.Trade trade = TBTradeManager.GetTrade(statusList[i].TradeId);
                                // The remote call happens only when the trade is not stored
                                // locally and the shop is authorized; otherwise trade stays null
                                // and the loop moves on.
                                if (trade == null && authStatus != null)
                                {
                                    trade = DouYinUtil.RequestTradeV2(mainNick, authStatus.SessionKey, statusList[i].TradeId, out errorText);
                                }

                                if (trade != null && errorText == null)
                                {
                                    tradesArr.Add(trade);
                                }
                                else if (errorText != null)
                                {
                                    break;
                                }
                            }

                            if (tradesArr.Count > 0)
                            {
                                DouYinUtil.DecryptMaskTrades(ref tradesArr);
                                e.Result = tradesArr;
                            }
                            else if (!string.IsNullOrEmpty(errorText))
                            {
                                resErr = new ResponseError();
                                resErr.Message = errorText;
                                e.Result = resErr;
                            }
                        }
                        else if (mainNick.StartsWith("KS:"))
                        {
                            // The "KS:" branch follows the same cache, authorization and
                            // break-on-error rules as the "DY:" branch above.
                            List<Top.Api.Domain.Trade> tradesArr = new List<Top.Api.Domain.Trade>();
                            string errorText = null;
                            Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus authStatus = AppCache.FindTaobaoStatus(mainNick);
                            for (int i = 0; i < statusList.Count; i++)
                            {
                                Top.Api.Domain.Trade trade = TBTradeManager.GetTrade(statusList[i].TradeId);
                                if (trade == null && authStatus != null)
                                {
                                    trade = KuaiShouUtil.RequestTradeV2(mainNick, authStatus.SessionKey, statusList[i].TradeId, out errorText);
                                    if(trade != null)
                                    {
                                        // Remotely fetched trades get the prefixed shop nick as
                                        // SellerNick; the send worker later uses it to look up the
                                        // shop authorization.
                                        trade.SellerNick = mainNick;
                                    }
                                }

                                if (trade != null && errorText == null)
                                {
                                    tradesArr.Add(trade);
                                }
                                else if (errorText != null)
                                {
                                    break;
                                }
                            }

                            if (tradesArr.Count > 0)
                            {
                                KuaiShouUtil.DecryptMaskTrades(ref tradesArr);
                                e.Result = tradesArr;
                            }
                            else if (!string.IsNullOrEmpty(errorText))
                            {
                                resErr = new ResponseError();
                                resErr.Message = errorText;
                                e.Result = resErr;
                            }
                        }
                        else if (mainNick.StartsWith("HS:"))
                        {
                            // The "HS:" branch queries the package ID "P" + trade ID first. If the
                            // reply is the specific not-found message, it retries with "RP2" and
                            // then "RP3" before the trade ID. Each retry overwrites errorText, so
                            // only the last attempt's error decides whether the loop stops.
                            List<Top.Api.Domain.Trade> tradesArr = new List<Top.Api.Domain.Trade>();
                            string errorText = null;
                            for (int i = 0; i < statusList.Count; i++)
                            {
                                Top.Api.Domain.Trade trade = TBTradeManager.GetTrade(statusList[i].TradeId);
                                if (trade == null)
                                {
                                    trade = XiaoHongShuUtil.RequestTrade(mainNick, Utility.GetSessionKey(mainNick), "P" + statusList[i].TradeId, out errorText);
                                    if(trade == null && "包裹不存在或不属于此商家".Equals(errorText))
                                    {
                                        trade = XiaoHongShuUtil.RequestTrade(mainNick, Utility.GetSessionKey(mainNick), "RP2" + statusList[i].TradeId, out errorText);
                                    }
                                    if (trade == null && "包裹不存在或不属于此商家".Equals(errorText))
                                    {
                                        trade = XiaoHongShuUtil.RequestTrade(mainNick, Utility.GetSessionKey(mainNick), "RP3" + statusList[i].TradeId, out errorText);
                                    }
                                }

                                if (trade != null && errorText == null)
                                {
                                    tradesArr.Add(trade);
                                }
                                else if (errorText != null)
                                {
                                    break;
                                }
                            }

                            if (tradesArr.Count > 0)
                            {
                                XiaoHongShuUtil.DecryptMaskTrades(ref tradesArr);
                                e.Result = tradesArr;
                            }
                            else if (!string.IsNullOrEmpty(errorText))
                            {
                                resErr = new ResponseError();
                                resErr.Message = errorText;
                                e.Result = resErr;
                            }
                        }
                        else if (mainNick.StartsWith("WX:"))
                        {
                            // For "WX:" shops, the authorization record's UserId, rather than a
                            // session key, is passed as the shop identity, along with the trade ID
                            // as a string.
                            List<Top.Api.Domain.Trade> tradesArr = new List<Top.Api.Domain.Trade>();
                            string errorText = null;
                            Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus authStatus = AppCache.FindTaobaoStatus(mainNick);
                            for (int i = 0; i < statusList.Count; i++)
                            {
                                Top.Api.Domain.Trade trade = TBTradeManager.GetTrade(statusList[i].TradeId);
                                if (trade == null && authStatus != null)
                                {
                                    trade = WXUtil.RequestTrade(mainNick, authStatus.UserId.ToString(), statusList[i].TradeId.ToString(), false, out errorText);
                                }

                                if (trade != null && errorText == null)
                                {
                                    tradesArr.Add(trade);
                                }
                                else if (errorText != null)
                                {
                                    break;
                                }
                            }

                            if (tradesArr.Count > 0)
                            {
                                e.Result = tradesArr;
                            }
                            else if (!string.IsNullOrEmpty(errorText))
                            {
                                resErr = new ResponseError();
                                resErr.Message = errorText;
                                e.Result = resErr;
                            }
                        }
                        else
                        {
                            // The default (unprefixed) branch batches every trade ID into one TQL
                            // request. For IDs 1 and 2 the query is "{select … where tid=1}{select
                            // … where tid=2}".
                            StringBuilder tidArrays = new StringBuilder();
                            for (int i = 0; i < statusList.Count; i++)
                            {
                                tidArrays.Append("{");
                                tidArrays.AppendFormat(tradeFullInfoTql, statusList[i].TradeId);
                                tidArrays.Append("}");
                            }

                            // The client uses the app key, secret and session key of the shop
                            // named by the first status record.
                            TqlClient client = new TqlClient(Utility.GetTaobaoAppKey(mainNick), Utility.GetTaoBaoAppSecret(mainNick), Utility.GetSessionKey(mainNick));

                            TqlResponse tqlResponse = client.Request(tidArrays.ToString());
                            if (tqlResponse != null)
                            {
                                // An error reply is split into two kinds. Not-found,
                                // distribution-order and invalid-tid replies fall back to fetching
                                // each ID as a distribution order; any other error becomes a
                                // ResponseError with the sub-code and message.
                                if (tqlResponse.IsError)
                                {
                                    if ("分销订单不允许查询".Equals(tqlResponse.SubErrMsg) || "订单号不存在".Equals(tqlResponse.SubErrMsg) ||
                                        "isv.trade-not-exist".Equals(tqlResponse.SubErrCode) ||  "isv.invalid-parameter:tid".Equals(tqlResponse.SubErrCode) || (tqlResponse.SubErrMsg != null && tqlResponse.SubErrMsg.IndexOf("订单不存在") >= 0))
                                    {
                                        List<Top.Api.Domain.Trade> itemList = new List<Top.Api.Domain.Trade>();
                                        for (int i = 0; i < statusList.Count; i++)
                                        {
                                            object fenxiaoResult = DlgScanExamineGoods.RequestFenxiaoAsTrade(statusList[i].TradeId, mainNick);
                                            // A null or error result for one ID is stored as the
                                            // result and stops the loop. If earlier IDs already
                                            // produced trades, the list assignment below replaces
                                            // that stored result.
                                            if (fenxiaoResult == null || fenxiaoResult is ResponseError)
                                            {
                                                e.Result = fenxiaoResult;
                                                break;
                                            }
                                            itemList.AddRange(fenxiaoResult as List<Top.Api.Domain.Trade>);
                                        }

                                        if (itemList.Count > 0)
                                        {
                                            TopUtil.DecryptTrades(ref itemList);
                                            e.Result = itemList;
                                        }
                                    }
                                    else
                                    {
                                        Utility.WriteLine("TqlResponse Error:" + tqlResponse.Result);
                                        resErr = new ResponseError();
                                        resErr.Error = tqlResponse.SubErrCode;
                                        resErr.Message = tqlResponse.SubErrMsg;
                                        e.Result = resErr;
                                    }
                                }
                                else
                                {
                                    List<Top.Api.Domain.Trade> tradeList = new List<Top.Api.Domain.Trade>();
                                    StringBuilder tidStrs = new StringBuilder();

                                    // Each `{"trade":…}` wrapper is cut out with a lazy match that
                                    // ends at the first "}}". For example, `{"trade":{"tid":1}}`
                                    // yields `{"tid":1}` in group 1.
                                    Regex reg = new Regex("{\"trade\":(.*?})}");
                                    for (Match m = reg.Match(tqlResponse.Result); m.Success; m = m.NextMatch())
                                    {
                                        try
                                        {
                                            string tradeJson = m.Groups[1].Value;

                                            Top.Api.Domain.Trade trade = DlgScanExamineGoods.ParseTradeJson(tradeJson);
                                            if (trade != null)
                                            {
                                                tradeList.Add(trade);
                                                tidStrs.Append(trade.Tid + ",");
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Utility.WriteLine(ex);
                                            resErr = new ResponseError();
                                            resErr.Message = ex.Message;
                                            e.Result = resErr;
                                            return;
                                        }
                                    }
                                    // The IDs of all parsed trades are reported asynchronously as
                                    // a comma-ended list, e.g. "tids=1,2,".
                                    HckSafeUtils.ReportAsync(string.Format("查询订单:tids={0}", tidStrs));

                                    e.Result = tradeList;
                                }
                            }
                            else
                            {
                                resErr = new ResponseError();
                                resErr.Message = "淘宝服务异常，无法搜索交易";
                                e.Result = resErr;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from parsing or from a platform client becomes a
                        // ResponseError, so the completion handler always gets a displayable
                        // message.
                        resErr = new ResponseError();
                        resErr.Message = ex.Message;
                        e.Result = resErr;
                    }
                }
                else
                {
                    // The server answered 200 but the body held an error, which ParseError has
                    // already turned into a ResponseError.
                    e.Result = resErr;
                    return;
                }
            }
            else
            {
                // Any non-200 status, including a failed post, is reported as a network error.
                resErr = new ResponseError();
                resErr.Message = "网络错误，无法搜索交易";
                e.Result = resErr;
            }
        }

        /// <summary>
        /// Runs on the UI thread once the lookup ends. It restores the input first and then handles
        /// the result: no orders, error, or a trade list. With a list, it applies any pending
        /// weight, checks refunds and the optional rear print, adds new rows and queues them for
        /// sending.
        /// </summary>
        void requestTradeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may close while a lookup is running. Touching its controls after disposal
            // would throw, so the handler stops here.
            if (this.IsDisposed)
            {
                return;
            }

            // Input is re-enabled and cleared before any outcome is shown, so the next scan can
            // start even after an error.
            Utility.CancelWait(this);
            txtBarcode.Enabled = true;
            this.ActiveControl = txtBarcode;
            txtBarcode.Clear();
            txtBarcode.Focus();

            // A null result covers a short server body and the platform branches that found no
            // trades without an error text.
            if (e.Result == null)
            {
                labMessage.Text = "运单号 " + txtBarcode.Tag + " 无对应订单";
                labMessage.BackColor = Color.Salmon;
                Utility.PlayWarningSound();
                return;
            }

            // The message is preferred over the error code; the salmon colour and warning sound
            // mark every failure shown by this handler.
            if (e.Result is ResponseError)
            {
                ResponseError resErr = e.Result as ResponseError;
                if (!string.IsNullOrEmpty(resErr.Message))
                {
                    labMessage.Text = resErr.Message;
                }
                else
                {
                    labMessage.Text = resErr.Error;
                }
                labMessage.BackColor = Color.Salmon;
                Utility.PlayWarningSound();
                return;
            }

            // The non-null, non-error result is treated as a trade list here.
            List<Top.Api.Domain.Trade> trades = e.Result as List<Top.Api.Domain.Trade>;
            if (trades.Count <= 0)
            {
                labMessage.Text = "运单号 " + txtBarcode.Tag + " 无对应订单";
                labMessage.BackColor = Color.Salmon;
                Utility.PlayWarningSound();
                return;
            }

            // A weight read before this scan is applied now. waybillCode is switched to this scan
            // first, so SaveWeight's electronic-waybill update uses the new waybill. The Tag is
            // cleared so the same weight is not reused.
            if (trades.Count > 0 && chkWeighFirst.Checked && chkWeighFirst.Tag != null)
            {
                double weight = Utility.ParseDouble(chkWeighFirst.Tag.ToString());
                waybillCode = (string)txtBarcode.Tag;
                SaveWeight(weight, trades);

                chkWeighFirst.Tag = null;
            }

            // One refunded order anywhere in the waybill blocks sending for every trade of that
            // waybill. The rows are still listed but not queued.
            bool foundRefund = HasRefund(trades);

            // With rear printing, the label is printed once for the merged trade before any row is
            // added. A print error returns early, so none of this waybill's trades are listed or
            // queued and the scan must be repeated.
            if (!foundRefund && chkPrintRear.Checked)
            {
                // The company and waybill for the label come from the server status of the merged
                // trade's Tid, found through FindTradeStatus.
                Top.Api.Domain.Trade tradeAll = FrmImportTaobaoOrder.MergeAllTrades(trades);

                TopTradeLocal status = FindTradeStatus(tradeAll.Tid);

                string statusText = CheckToPrint(tradeAll, status);
                if (statusText != null)
                {
                    labMessage.Text = string.Format("打印错误：{0}", statusText);
                    labMessage.BackColor = Color.Salmon;
                    Utility.PlayWarningSound();
                    return;
                }
            }

            // Trades are processed in order. A duplicate stops the loop, while trades added before
            // it stay listed and queued.
            foreach (Top.Api.Domain.Trade trade in trades)
            {
                DataGridViewRow row = FindRow(trade.Tid);

                if (row == null)
                {
                    TopTradeLocal status = FindTradeStatus(trade.Tid);

                    // Rows.Add takes the object array positionally, so BuildListItem's order must
                    // match the designer columns. Tag is set right after, because the send worker
                    // and the progress handler find the trade only through it.
                    int rowIndex = lvWaitSended.Rows.Add(BuildListItem(trade, status));
                    lvWaitSended.Rows[rowIndex].Tag = trade;
                    lvWaitSended.FirstDisplayedScrollingRowIndex = rowIndex;

                    // A row that fails PushToQueue's checks shows the reason in its status cell
                    // and is never sent.
                    if (!foundRefund)
                    {
                        PushToQueue(lvWaitSended.Rows[rowIndex]);
                    }
                }
                else
                {
                    // Rescanning a listed waybill shows this warning and scrolls to the existing
                    // row instead of adding it again.
                    labMessage.Text = string.Format("警告，订单(买家:{0}，运单:{1})已扫描过", trade.BuyerNick, txtBarcode.Tag);
                    labMessage.BackColor = Color.Salmon;
                    Utility.PlayWarningSound();

                    row.Selected = true;
                    lvWaitSended.CurrentCell = row.Cells[0];
                    // Keeps three rows of context above the match. Row 10 scrolls to row 7, and
                    // rows 0 to 3 scroll to the top.
                    int f = row.Index > 3 ? row.Index - 3 : 0;
                    lvWaitSended.FirstDisplayedScrollingRowIndex = f;

                    return;
                }
            }

            // The final message reflects the refund check. Only the refund-free outcome records
            // this code as the current waybill for later weight readings.
            if (foundRefund)
            {
                labMessage.Text = "订单含有退款的商品，请先处理退款再发货";
                labMessage.BackColor = Color.Salmon;
                Utility.PlayWarningSound();
            }
            else
            {
                labMessage.Text = "运单号 " + txtBarcode.Tag + " 对应有 " + trades.Count + " 个订单";
                labMessage.BackColor = Color.PaleGreen;
                Utility.PlayNotifySound();

                waybillCode = (string)txtBarcode.Tag;
            }
        }

        /// <summary>
        /// Returns true as soon as any order of any trade has a refund status that is non-empty and
        /// is neither "NO_REFUND" nor "CLOSED". Null or empty statuses and those two values count
        /// as "no refund", and an empty list returns false.
        /// </summary>
        public static bool HasRefund(List<Top.Api.Domain.Trade> trades)
        {
            foreach (Top.Api.Domain.Trade trade in trades)
            {
                foreach (Top.Api.Domain.Order order in trade.Orders)
                {
                    if (!string.IsNullOrEmpty(order.RefundStatus) && !"NO_REFUND".Equals(order.RefundStatus) && !"CLOSED".Equals(order.RefundStatus))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the same refund rule as the list overload to the orders of a single trade.
        /// </summary>
        public static bool HasRefund(Top.Api.Domain.Trade trade)
        {
            foreach (Top.Api.Domain.Order order in trade.Orders)
            {
                if (!string.IsNullOrEmpty(order.RefundStatus) && !"NO_REFUND".Equals(order.RefundStatus) && !"CLOSED".Equals(order.RefundStatus))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Never returns null. A trade without a server status record gets an empty TopTradeLocal,
        /// whose missing company and waybill make PushToQueue and CheckToPrint report "no company".
        /// </summary>
        private TopTradeLocal FindTradeStatus(long tid)
        {
            TopTradeLocal status = new TopTradeLocal();
            if (statusListMap != null && statusListMap.ContainsKey(tid))
            {
                return TopTradeLocal.Parse(statusListMap[tid]);
            }
            return status;
        }

        /// <summary>
        /// Builds the cell values for one row, and along the way overwrites trade.Num and
        /// trade.Title in place, so later users of the same object see the recomputed values.
        /// </summary>
        private object[] BuildListItem(Top.Api.Domain.Trade trade, TopTradeLocal status)
        {
            // Num becomes the sum of the order quantities, and Title the order titles joined with
            // a full-width comma. For example, orders of 2 × A and 1 × B give Num 3 and Title
            // "A，B".
            trade.Num = 0;
            StringBuilder tradeNames = new StringBuilder();
            trade.Title = string.Empty;

            foreach (Top.Api.Domain.Order order in trade.Orders)
            {
                //calc trade.num
                trade.Num += order.Num;

                //calc trade.title
                if (tradeNames.Length > 0)
                {
                    tradeNames.Append("，");
                }
                tradeNames.Append(order.Title);
            }
            trade.Title = tradeNames.ToString();

            // The goods list drops orders closed by the platform, and closed orders with no
            // logistics. Each remaining order adds one line of "product sku N件;".
            StringBuilder wareExplain = new StringBuilder();
            foreach (Top.Api.Domain.Order order in trade.Orders)
            {
                if ("TRADE_CLOSED_BY_TAOBAO".Equals(order.Status))
                {
                    continue;
                }
                // Closed orders are kept only when HasLogistics reports logistics for them.
                if ("TRADE_CLOSED".Equals(order.Status) && !FrmImportTaobaoOrder.HasLogistics(order))
                {
                    continue;
                }

                if (wareExplain.Length > 0)
                {
                    wareExplain.AppendLine();
                }

                string skuName = null;
                // For JD trades without SKU properties, the outer SKU ID is shown as the SKU name;
                // all other trades format the SKU properties, with distribution formatting when
                // Type is "fenxiao".
                if ("JD".Equals(trade.TradeFrom) && order.SkuPropertiesName == null)
                {
                    skuName = order.OuterSkuId;
                }
                else
                {
                    skuName = TopUtil.GetSkuName(order.SkuPropertiesName, "fenxiao".Equals(trade.Type));
                }
                wareExplain.Append(string.Format("{0} {1} {2}件;", FrmImportTaobaoOrder.GetProductNameForPrint(order.NumIid, order.Title, order.Snapshot, order.OuterIid, order.OuterSkuId), skuName, order.Num));
            }

            // Known shipping types map to fixed labels; any other value leaves the label empty. A
            // logistics-type trade with an aging type gets it appended in brackets, e.g. label +
            // "(X)".
            string shippingText = string.Empty;
            switch (trade.ShippingType)
            {
                case "free":
                    shippingText = "卖家包邮";
                    break;
                case "post":
                    shippingText = "平邮";
                    break;
                case "express":
                    shippingText = "快递";
                    break;
                case "ems":
                    shippingText = "EMS";
                    break;
                case "virtual":
                    shippingText = "虚拟发货";
                    break;
                case "fetch":
                    shippingText = "自提";
                    break;
                case "京仓订单":
                    shippingText = "京仓";
                    break;
                case "cn":
                    shippingText = "菜鸟仓";
                    break;
            }
            if (trade.IsLgtype && !string.IsNullOrEmpty(trade.LgAgingType))
            {
                shippingText = shippingText + "(" + trade.LgAgingType + ")";
            }

            // The sixteen values follow the designer column order. The company is filled only when
            // the company list is loaded and the code has a known name; otherwise it stays null
            // and PushToQueue later rejects the row. A missing pay time shows the current system
            // date without a time.
            object[] items = new object[]{
                                            trade.Title,
                                            trade.BuyerNick,
                                            AppCache.LogisticsCompanyList != null && status != null && !string.IsNullOrEmpty(status.ExpressCompany) && AppCache.GetLogisticsCompanyName(status.ExpressCompany).Length > 0 ? status.ExpressCompany : null,
                                            status == null ? null : status.ExpressCode,
                                            "准备发货...",
                                            trade.BuyerMessage, 
                                            trade.SellerMemo,
                                            trade.ReceiverName,
                                            wareExplain.ToString(),
                                            trade.Num,
                                            trade.PayTime == null ? AppCache.SystemTime.ToString("yyyy-MM-dd") : Utility.ParseDateTime(trade.PayTime).ToString("yyyy-MM-dd HH:mm:ss"),
                                            FrmImportTaobaoOrder.GetRefundStatusText(trade.Orders),
                                            Utility.ParseDouble(trade.Payment),
                                            trade.PostFee, 
                                            trade.ReceiverState + trade.ReceiverCity + trade.ReceiverDistrict + Utility.OutputReceiverAddress(trade), 
                                            shippingText
                                        };
            return items;
        }

        /// <summary>
        /// Adds a row for the trade in baseRow unless a row with that Tid already exists. Unlike
        /// the scan path, the status comes from the local trade status store rather than
        /// statusListMap. The rear print check runs for this single trade, and a refunded trade is
        /// listed but not queued.
        /// </summary>
        void copyTradeRow(DataGridViewRow baseRow)
        {
            Top.Api.Domain.Trade trade = baseRow.Tag as Top.Api.Domain.Trade;
            DataGridViewRow row = FindRow(trade.Tid);
            if (row == null)
            {
                // The local record supplies the company and waybill for the row and for
                // CheckToPrint.
                Evmenia.DranoNo.Windows.Entities.TopTradeLocal status = Evmenia.DranoNo.Windows.Dbase.TradeStatusManager.GetTrade(trade.Tid);

                int rowIndex = lvWaitSended.Rows.Add(BuildListItem(trade, status));
                lvWaitSended.Rows[rowIndex].Tag = trade;
                lvWaitSended.FirstDisplayedScrollingRowIndex = rowIndex;

                // A print error returns after the row was added but before it is queued, so the
                // row stays listed with its pending status text.
                if (!HasRefund(trade))
                {
                    string statusText = null;
                    if (chkPrintRear.Checked)
                    {
                        statusText = CheckToPrint(trade, status);
                    }

                    if (statusText != null)
                    {
                        labMessage.Text = string.Format("打印错误：{0}", statusText);
                        labMessage.BackColor = Color.Salmon;
                        Utility.PlayWarningSound();
                        return;
                    }

                    PushToQueue(lvWaitSended.Rows[rowIndex]);
                }
            }
        }

        /// <summary>
        /// Focus is forced back to the scanner box whenever it leaves, and any partial input is
        /// discarded, so scans always land in this box.
        /// </summary>
        private void txtBarcode_Leave(object sender, EventArgs e)
        {
            this.ActiveControl = txtBarcode;
            txtBarcode.Clear();
            txtBarcode.Focus();
        }

        /// <summary>
        /// Clears the grid, the pending queue and any unused weight. statusListMap and waybillCode
        /// are kept, so a weight read right after a restart still targets the previous waybill
        /// text.
        /// </summary>
        private void btnRestart_Click(object sender, EventArgs e)
        {
            labMessage.Text = "请开始扫描运单条码...";
            labMessage.BackColor = Color.WhiteSmoke;

            // Items the worker has already dequeued are still sent after this, and their progress
            // reports find no matching row once the grid is empty.
            lvWaitSended.Rows.Clear();
            sendGoodsQueue.Clear();

            chkWeighFirst.Tag = null;
            this.ActiveControl = txtBarcode;
            txtBarcode.Clear();
            txtBarcode.Focus();
        }

        /// <summary>
        /// Runs four checks on a row in order: company, waybill, waybill format, then cloud
        /// storage. The first failure is written in red to the status cell and the row is not
        /// queued. Passing rows are enqueued for the send worker.
        /// </summary>
        private void PushToQueue(DataGridViewRow row)
        {
            Top.Api.Domain.Trade trade = row.Tag as Top.Api.Domain.Trade;

            string companyCode = (string)row.Cells["colCompany1"].Value;
            string outSid = (string)row.Cells["dataGridViewTextBoxColumn6"].Value;

            // An empty company cell usually means the company list was not loaded or the code had
            // no known name when BuildListItem ran.
            if (string.IsNullOrEmpty(companyCode))
            {
                row.Cells["dataGridViewTextBoxColumn5"].Value = "发货失败:未指定物流公司";
                row.Cells["dataGridViewTextBoxColumn5"].Style.ForeColor = Color.Red;
                return;
            }

            if (string.IsNullOrEmpty(outSid))
            {
                row.Cells["dataGridViewTextBoxColumn5"].Value = "发货失败:未提供运单号";
                row.Cells["dataGridViewTextBoxColumn5"].Style.ForeColor = Color.Red;
                return;
            }

            // The waybill format is checked against the company's rules before any remote call is
            // made.
            if (!FrmImportTaobaoOrder.CheckExpressCode(companyCode, outSid))
            {
                row.Cells["dataGridViewTextBoxColumn5"].Value = "发货失败:运单号格式错误";
                row.Cells["dataGridViewTextBoxColumn5"].Style.ForeColor = Color.Red;
                return;
            }

            // Cloud-storage trades are refused here, before a send is attempted.
            if (FrmImportTaobaoOrder.IsCloudStorage(trade))
            {
                row.Cells["dataGridViewTextBoxColumn5"].Value = "发货失败:云仓订单无法在银狐发货";
                row.Cells["dataGridViewTextBoxColumn5"].Style.ForeColor = Color.Red;
                return;
            }

            // The element order { tid, company, waybill } is relied on by the worker's positional
            // casts; tid is boxed as long.
            sendGoodsQueue.Enqueue(new object[] { trade.Tid, companyCode, outSid });
        }

        private void startSendGoodsThread()
        {
            // The null check keeps a second call from creating another worker, so only one
            // consumer ever dequeues items.
            if (requestSendWorker == null)
            {
                requestSendWorker = new BackgroundWorker();
                requestSendWorker.DoWork += new DoWorkEventHandler(requestSendWorker_DoWork);
                requestSendWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestSendWorker_RunWorkerCompleted);
                requestSendWorker.WorkerReportsProgress = true;
                requestSendWorker.ProgressChanged += new ProgressChangedEventHandler(requestSendWorker_ProgressChanged);
                requestSendWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Single consumer loop for the send queue. Each dequeued item is checked for permission,
        /// for a row that still exists and for trade status, then shipped through the API chosen by
        /// TradeFrom. A null result string means success and any text is the failure reason; either
        /// way it goes to the UI thread through ReportProgress.
        /// </summary>
        void requestSendWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Utility.WriteLine("start check sendgoods queue");
            // The loop ends when the form is disposed, or when FormClosing sets the queue to null
            // after the user confirms cancelling pending sends.
            while (!this.IsDisposed && sendGoodsQueue != null)
            {
                // Polls every 500 ms while the queue is empty, so a new item waits up to half a
                // second before sending.
                if (sendGoodsQueue.Count <= 0)
                {
                    Thread.Sleep(500);
                }
                else
                {
                    try
                    {
                        // Count then Dequeue is safe here because this loop is the only consumer;
                        // the casts below depend on PushToQueue's element order.
                        object[] vals = sendGoodsQueue.Dequeue();
                        long tradeId = (long)vals[0];
                        string company = (string)vals[1];
                        string outSid = (string)vals[2];

                        // Without permission every item is reported as failed, so the rows are
                        // marked rather than left pending.
                        if (!checkOperation)
                        {
                            requestSendWorker.ReportProgress(0, new object[] { tradeId, "缺少发货权限" });
                            continue;
                        }

                        // The trade object is taken from the grid row Tag. A row cleared by
                        // restart gives null and is reported as "order not found".
                        Top.Api.Domain.Trade trade = FindTrade(tradeId);
                        if (trade == null)
                        {
                            requestSendWorker.ReportProgress(0, new object[] { tradeId, "无法定位订单" });
                            continue;
                        }

                        // Distribution ("fenxiao") trades skip the status check. For the rest,
                        // CheckTradeStatusForLogistics returns true on every path, so no item is
                        // skipped here.
                        if (!"fenxiao".Equals(trade.Type)
                            && !CheckTradeStatusForLogistics(trade.SellerNick, tradeId))
                        {
                            requestSendWorker.ReportProgress(0, new object[] { tradeId, "订单已发货或关闭" });
                            continue;
                        }

                        // JD trades ship through the JD outstorage request, which updates local
                        // status itself on success.
                        if ("JD".Equals(trade.TradeFrom))
                        {
                            string result = LogisticsJDSendRequest(trade.SellerNick, tradeId, company, outSid, null);
                            requestSendWorker.ReportProgress(0, new object[] { tradeId, result });
                        }
                        else if ("AL".Equals(trade.TradeFrom))
                        {
                            // A company code with no known name is sent as "OTHER", with the
                            // original code passed as the extra value. On success the trade is
                            // marked as waiting for buyer confirmation locally.
                            string compName = AppCache.GetLogisticsCompanyName(company, false);
                            string extra = null;
                            if (string.IsNullOrEmpty(compName))
                            {
                                extra = company;
                                company = "OTHER";
                            }
                            string result = Evmenia.DranoNo.Windows.AlibabaUtil.LogisticsOfflineSendV2(Utility.GetSessionKey(trade.SellerNick), tradeId, FrmImportTaobaoOrder.GetSubTid(trade), company, extra, outSid);
                            // Only this branch and the JD request update the local trade status;
                            // the progress handler records the send for every successful result.
                            if (result == null)
                            {
                                Dbase.TBTradeManager.SaveStatus(tradeId, "WAIT_BUYER_CONFIRM_GOODS");
                            }
                            requestSendWorker.ReportProgress(0, new object[] { tradeId, result });
                        }
                        else if ("AS".Equals(trade.TradeFrom))
                        {
                            string result = Evmenia.DranoNo.Windows.AlibabaASCPUtil.LogisticsOfflineSend(Utility.GetSessionKey(trade.SellerNick), tradeId, FrmImportTaobaoOrder.GetSubTid(trade), company, outSid);
                            requestSendWorker.ReportProgress(0, new object[] { tradeId, result });
                        }
                        else if ("WD".Equals(trade.TradeFrom))
                        {
                            // A company with no logistics ID (0 or less) is sent with its code as
                            // the extra value; the order ID is the trade ID as text.
                            long logisticsId = WeiDianUtil.GetLogisticsId(company);
                            string extra = null;
                            if (logisticsId <= 0)
                            {
                                extra = company;
                            }
                            string result = WeiDianUtil.PostDeliver(Utility.GetSessionKey(trade.SellerNick), tradeId.ToString(), logisticsId.ToString(), outSid, extra);
                            requestSendWorker.ReportProgress(0, new object[] { tradeId, result });
                        }
                        else if ("YZ".Equals(trade.TradeFrom))
                        {
                            // The YZ deliver call identifies the order by the trade's AlipayNo
                            // field rather than by Tid.
                            string result = YouZanUtil.PostDeliver(Utility.GetSessionKey(trade.SellerNick), trade.AlipayNo, null, company, outSid);
                            requestSendWorker.ReportProgress(0, new object[] { tradeId, result });
                        }
                        else if ("ZH".Equals(trade.TradeFrom))
                        {
                            string result = Zhe800Util.PostDeliver(Utility.GetSessionKey(trade.SellerNick), tradeId.ToString(), Zhe800Util.GetLogisticsName(company), outSid);
                            requestSendWorker.ReportProgress(0, new object[] { tradeId, result });
                        }
                        else if ("DW".Equals(trade.TradeFrom))
                        {
                            string result = DeWuUtil.PostOrderDeliver(trade.SellerNick, Utility.GetSessionKey(trade.SellerNick), tradeId.ToString(), company, outSid);
                            requestSendWorker.ReportProgress(0, new object[] { tradeId, result });
                        }
                        else if ("PD".Equals(trade.TradeFrom))
                        {
                            string sessionKey = Utility.GetSessionKey(trade.SellerNick);
                            // The logistics status is checked first, and the session key is passed
                            // by reference so the check can change it before the send uses it. The
                            // trade's TradeMemo is used as the order number in both calls.
                            string result = PinDuoDuoUtil.CheckOrderLogisticsStatus(ref sessionKey, trade.TradeMemo);
                            if (result == null)
                            {
                                // Runs only when the status check returned no error text, so a
                                // failed check is reported instead of a send.
                                result = PinDuoDuoUtil.LogisticsOnlineSend(sessionKey, trade.TradeMemo, company, outSid, 1);
                            }
                            requestSendWorker.ReportProgress(0, new object[] { tradeId, result });
                        }
                        else if ("DY".Equals(trade.TradeFrom))
                        {
                            Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus authStatus = AppCache.FindTaobaoStatus(trade.SellerNick);
                            string result = null;
                            if (authStatus != null)
                            {
                                string errCode = null;
                                string status = null;
                                // For DY, a pending after-sale is checked first. Then the status
                                // returned by that same call has to equal "WAIT_SELLER_SEND_GOODS"
                                // before the logistics add is called.
                                if (DouYinUtil.HasWaitProcessRefundV2(authStatus.Nick, authStatus.SessionKey, tradeId, out status, out errCode) == true)
                                {
                                    result = "订单存在售后问题，请先处理售后再发货";
                                }
                                else if (!"WAIT_SELLER_SEND_GOODS".Equals(status))
                                {
                                    result = "该订单状态不允许发货";
                                }
                                else
                                {
                                    result = DouYinUtil.PostLogisticsAdd(authStatus.SessionKey, tradeId, company, outSid);
                                }
                            }
                            else
                            {
                                result = "店铺未绑定，请重新绑定";
                            }
                            requestSendWorker.ReportProgress(0, new object[] { tradeId, result });
                        }
                        else if ("KS".Equals(trade.TradeFrom))
                        {
                            Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus authStatus = AppCache.FindTaobaoStatus(trade.SellerNick);
                            string result = null;
                            if (authStatus != null)
                            {
                                // A KS delivery returns null on success. A gift delivery follows
                                // only after success, and its failure is prefixed as a gift-order
                                // failure.
                                result = KuaiShouUtil.GoodsDeliver(trade.SellerNick, authStatus.SessionKey, tradeId, company, outSid);
                                if (result == null)
                                {
                                    // 快手订单号是否为合单订单(出现一组赠品、满减商品则是)
                                    string tidStrs = FrmImportTaobaoOrder.GetSubTid(trade);
                                    if ((trade.PromotionDetails != null && trade.PromotionDetails.Count > 0) || (tidStrs != null && tidStrs.Contains(",gift")))
                                    {
                                        result = KuaiShouUtil.CheckAndDeliverGift(trade.SellerNick, authStatus.SessionKey, tradeId, company, outSid);
                                        if(result != null)
                                        {
                                            result = "赠品单发货失败：" + result;
                                        }
                                    }
                                }                                
                            }
                            else
                            {
                                result = "店铺未绑定，请重新绑定";
                            }
                            requestSendWorker.ReportProgress(0, new object[] { tradeId, result });
                        }
                        else if ("HS".Equals(trade.TradeFrom))
                        {
                            Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus authStatus = AppCache.FindTaobaoStatus(trade.SellerNick);
                            string result = null;
                            if (authStatus != null)
                            {
                                // The HS deliver call uses the trade's TradeMemo as the order
                                // identifier.
                                result = XiaoHongShuUtil.PostDeliver(authStatus.SessionKey, trade.TradeMemo, null, company, outSid);
                            }
                            else
                            {
                                result = "店铺未绑定，请重新绑定";
                            }
                            requestSendWorker.ReportProgress(0, new object[] { tradeId, result });
                        }
                        else if ("WX".Equals(trade.TradeFrom))
                        {
                            // For WX the sub trade IDs from GetSubTid are sent together with the
                            // trade ID.
                            string subTid = FrmImportTaobaoOrder.GetSubTid(trade);
                            string result = WXUtil.PostDeliver(trade.SellerNick, trade.Tid.ToString(), subTid, company, outSid);
                            requestSendWorker.ReportProgress(0, new object[] { tradeId, result });
                        }
                        else{
                            // For the remaining trades, cash-on-delivery trades, and any trade
                            // when offline send is not applied, use online send. Only non-COD
                            // trades may fall back from online to offline send on the listed
                            // errors.
                            bool isCod = "cod".Equals(trade.Type);
                            if (isCod || !Utility.ApplyTBOfflineSend)
                            {
                                string result = LogisticsOnlineSendRequest(trade.SellerNick, tradeId, company, outSid, null, !isCod);
                                requestSendWorker.ReportProgress(0, new object[] { tradeId, result });
                            }
                            else
                            {
                                string result = LogisticsOfflineSendRequest(trade.SellerNick, tradeId, company, outSid, null);
                                requestSendWorker.ReportProgress(0, new object[] { tradeId, result });
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception is only logged. No progress report is sent, so that row
                        // keeps its pending status text.
                        Utility.WriteLine(ex);
                    }
                }
            }
            e.Result = null;
        }

        /// <summary>
        /// Linear search over the grid rows by Tid; returns null when the row has been removed,
        /// which the send worker reports as "order not found".
        /// </summary>
        private Top.Api.Domain.Trade FindTrade(long tradeId)
        {
            for (int i = 0; i < lvWaitSended.Rows.Count; i++)
            {
                Top.Api.Domain.Trade trade = lvWaitSended.Rows[i].Tag as Top.Api.Domain.Trade;
                if (trade != null)
                {
                    if (trade.Tid.Equals(tradeId))
                    {
                        return trade;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Runs on the UI thread for each send report. The payload is { tid, result }, where a null
        /// result means success. The row's status cell is updated, and on success the local trade
        /// status store and the owner form's data are updated too.
        /// </summary>
        void requestSendWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Reports can still arrive while the form is being torn down, and writing to disposed
            // controls would throw.
            if (this.IsDisposed)
            {
                return;
            }

            // Payload order matches every ReportProgress call in the worker: trade ID first, then
            // the result text.
            object[] vals = e.UserState as object[];
            long tradeId = (long)vals[0];
            string result = (string)vals[1];

            for (int i = 0; i < lvWaitSended.Rows.Count; i++)
            {
                Top.Api.Domain.Trade trade = lvWaitSended.Rows[i].Tag as Top.Api.Domain.Trade;
                if (trade != null && trade.Tid == tradeId)
                {
                    // The first row with the matching Tid gets the result, and the loop stops
                    // there.
                    if (result == null)
                    {
                        lvWaitSended.Rows[i].Cells["dataGridViewTextBoxColumn5"].Value = "发货成功";
                        lvWaitSended.Rows[i].Cells["dataGridViewTextBoxColumn5"].Style.ForeColor = Color.Blue;

                        // The in-memory trade is marked as waiting for buyer confirmation
                        // regardless of the local store updates that follow.
                        trade.Status = "WAIT_BUYER_CONFIRM_GOODS";
                        // A status record is created first when none exists, so SetSendedWare has
                        // a record to mark.
                        if (Evmenia.DranoNo.Windows.Dbase.TradeStatusManager.FindTrade(tradeId) <= 0)
                        {
                            Evmenia.DranoNo.Windows.Dbase.TradeStatusManager.CreateTrade(trade.SellerNick, tradeId, trade.BuyerNick, trade.Created, trade.Modified);
                        }

                        // Only when marking succeeds is the owner form refreshed: its status map
                        // gets the updated record and the trade with this Tid in its grid gets the
                        // new status.
                        if (Evmenia.DranoNo.Windows.Dbase.TradeStatusManager.SetSendedWare(tradeId, true))
                        {
                            TBOrderForm.tradeStatusList[tradeId] = Evmenia.DranoNo.Windows.Dbase.TradeStatusManager.GetTrade(tradeId); ;

                            DataGridView dataView = TBOrderForm.lvWaitSended;
                            for (int k = 0; k < dataView.Rows.Count; k++)
                            {
                                Top.Api.Domain.Trade match = dataView.Rows[k].Tag as Top.Api.Domain.Trade;
                                if (match.Tid.Equals(tradeId))
                                {
                                    match.Status = trade.Status;
                                    break;
                                }
                            }
                        }
                        // Counts every successful send report, including those whose local marking
                        // failed.
                        Success++;
                    }
                    else
                    {
                        // The failure text from the platform call is shown after a "send failed"
                        // prefix, with a warning sound per failed row.
                        lvWaitSended.Rows[i].Cells["dataGridViewTextBoxColumn5"].Value = "发货失败:" + result;
                        lvWaitSended.Rows[i].Cells["dataGridViewTextBoxColumn5"].Style.ForeColor = Color.Red;
                        Utility.PlayWarningSound();
                    }
                    break;
                }
            }
        }

        void requestSendWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Returns true for every seller nick, both the listed prefixes and any other value. A null
        /// nick throws on the first StartsWith call.
        /// </summary>
        public static bool CheckTradeStatusForLogistics(string sellerNick, long tid)
        {
            // 京东允许更新
            if (sellerNick.StartsWith("JD:"))
            {
                return true;
            }

            // 阿里巴巴允许更新
            if (sellerNick.StartsWith("AL:"))
            {
                return true;
            }

            // 轻淘允许更新
            if (sellerNick.StartsWith("AS:"))
            {
                return true;
            }

            // 微店允许更新
            if (sellerNick.StartsWith("WD:"))
            {
                return true;
            }

            // 有赞允许更新
            if (sellerNick.StartsWith("YZ:"))
            {
                return true;
            }

            // 折800允许更新
            if (sellerNick.StartsWith("ZH:"))
            {
                return true;
            }

            if (sellerNick.StartsWith("PD:"))
            {
                return true;
            }

            if (sellerNick.StartsWith("DY:"))
            {
                return true;
            }

            if (sellerNick.StartsWith("KS:"))
            {
                return true;
            }

            if (sellerNick.StartsWith("HS:"))
            {
                return true;
            }

            if (sellerNick.StartsWith("WX:"))
            {
                return true;
            }
            return true;
        }

        /// <summary>
        /// Sends through the online logistics API and returns null on success or a readable error.
        /// When canOfflineSend is true, four listed sub-errors switch to
        /// LogisticsOfflineSendRequest, and that call's result is returned instead.
        /// </summary>
        private string LogisticsOnlineSendRequest(string sellerNick, long tradeId, string companyCode, string outSid, string subTid, bool canOfflineSend)
        {
            string retMsg = null;

            Utility.WriteLine("LogisticsOnlineSend tid={0},company={1},code={2}", tradeId, companyCode, outSid);

            Top.Api.Request.LogisticsOnlineSendRequest req = new Top.Api.Request.LogisticsOnlineSendRequest();
            req.Tid = tradeId;

            // Two company codes are replaced by fixed distributor codes. The replacements do not
            // equal either original, so the offline fallback's identical remap leaves them
            // unchanged.
            if ("FWSY".Equals(companyCode))
            {
                companyCode = "DISTRIBUTOR_30464910";
            }
            if ("JDKD".Equals(companyCode))
            {
                companyCode = "DISTRIBUTOR_31481193";
            }
            req.CompanyCode = companyCode;
            req.OutSid = outSid;
            // A non-empty subTid marks the request as a split shipment carrying those sub IDs.
            if (!string.IsNullOrEmpty(subTid))
            {
                req.IsSplit = 1;
                req.SubTid = subTid;
            }

            Trans.TopClient client = Evmenia.DranoNo.Windows.AppCache.GetTopClient(sellerNick);
            Top.Api.Response.LogisticsOnlineSendResponse response = client.Request(req);
            if (response != null && !response.IsError)
            {
                Utility.WriteLine("response.Shipping.IsSuccess={0}", response.Shipping.IsSuccess);
                // A successful call whose shipping result is not a success is still reported as an
                // unknown error.
                if (!response.Shipping.IsSuccess)
                {
                    retMsg = "未知错误";
                }
            }
            else if (response != null)
            {
                if (canOfflineSend)
                {
                    // Only these four sub-codes trigger the offline fallback; the already-remapped
                    // company code is passed on to it.
                    if ("isv.logistics-online-service-error:B79".Equals(response.SubErrCode) || 
                        "isv.logistics-online-service-error:B105".Equals(response.SubErrCode) ||
                        "isv.logistics-online-service-error:B52".Equals(response.SubErrCode) ||
                        "CD01".Equals(response.SubErrCode))
                    {
                        return LogisticsOfflineSendRequest(sellerNick, tradeId, companyCode, outSid, subTid);
                    }
                }

                // Known sub-codes get fixed messages for address setup and expired authorization.
                // Otherwise the sub-message is used if present, else the sub-code.
                if ("isv.logistics-online-service-error:B101".Equals(response.SubErrCode) || "CD08".Equals(response.SubErrCode))
                {
                    retMsg = "请先到淘宝后台完善发货地址和退货地址";
                }
                else if ("invalid-sessionkey".Equals(response.SubErrCode))
                {
                    retMsg = sellerNick + "授权已失效，请重新授权";
                }
                else if (response.SubErrMsg != null)
                {
                    retMsg = response.SubErrMsg;
                }
                else
                {
                    retMsg = response.SubErrCode;
                }

                Utility.WriteLine("LogisticsOnlineSend Error: {0},{1}, {2}, {3}", response.ErrCode, response.ErrMsg, response.SubErrCode, response.SubErrMsg);
            }
            else
            {
                // A null response is read as a network failure.
                retMsg = "网络错误";
            }

            return retMsg;
        }

        /// <summary>
        /// Sends through the offline ship request and returns null on success or an error text. It
        /// shares the company remap and split-shipment handling with the online request, and turns
        /// the waybill text into one package per code.
        /// </summary>
        private string LogisticsOfflineSendRequest(string sellerNick, long tradeId, string companyCode, string outSid, string subTid)
        {
            string retMsg = null;

            Utility.WriteLine("LogisticsOfflineSend tid={0},company={1},code={2}", tradeId, companyCode, outSid);

            Top.Api.Request.AlibabaAscpLogisticsOfflineSendRequest req = new Top.Api.Request.AlibabaAscpLogisticsOfflineSendRequest();
            req.Tid = tradeId.ToString();

            if ("FWSY".Equals(companyCode))
            {
                companyCode = "DISTRIBUTOR_30464910";
            }
            if ("JDKD".Equals(companyCode))
            {
                companyCode = "DISTRIBUTOR_31481193";
            }

            if (!string.IsNullOrEmpty(subTid))
            {
                req.SubTid = subTid;
            }

            // Several waybills may share one field, separated by ASCII or full-width commas. For
            // example, "A1，B2" gives two packages, and blank pieces such as a trailing ", " are
            // skipped.
            string[] outSidArray = outSid.Replace("，", ",").Split(',');

            List<Top.Api.Request.AlibabaAscpLogisticsOfflineSendRequest.TopConsignPkgRequestDomain> pkgs = new List<Top.Api.Request.AlibabaAscpLogisticsOfflineSendRequest.TopConsignPkgRequestDomain>();
            foreach (string tmpOutSid in outSidArray)
            {
                if (tmpOutSid.Trim().Length > 0)
                {
                    Top.Api.Request.AlibabaAscpLogisticsOfflineSendRequest.TopConsignPkgRequestDomain tmpPkg = new Top.Api.Request.AlibabaAscpLogisticsOfflineSendRequest.TopConsignPkgRequestDomain();
                    pkgs.Add(tmpPkg);
                    tmpPkg.CompanyCode = companyCode;
                    tmpPkg.OutSid = tmpOutSid;
                }
            }
            // Each package carries the same company code; with no non-blank codes the package list
            // is empty.
            req.ConsignPkgs_ = pkgs;

            Trans.TopClient client = Evmenia.DranoNo.Windows.AppCache.GetTopClient(sellerNick);
            Top.Api.Response.AlibabaAscpLogisticsOfflineSendResponse response = client.Request(req);
            if (response != null && !response.IsError)
            {
                Utility.WriteLine("response.Shipping.IsSuccess={0}", response.Result.Success);
                // A call without an error whose result is not a success is reported as an unknown
                // error.
                if (!response.Result.Success)
                {
                    retMsg = "未知错误";
                }
            }
            else if (response != null)
            {
                // Error text falls back in order: fixed messages for known codes, then
                // sub-message, sub-code and finally the top-level message.
                if ("isv.logistics-offline-service-error:B101".Equals(response.SubErrCode) || "CD08".Equals(response.SubErrCode))
                {
                    retMsg = "请先到淘宝后台完善发货地址和退货地址";
                }
                else if ("invalid-sessionkey".Equals(response.SubErrCode))
                {
                    retMsg = sellerNick + "授权已失效，请重新授权";
                }
                else if (response.SubErrMsg != null)
                {
                    retMsg = response.SubErrMsg;
                }
                else if (response.SubErrCode != null)
                {
                    retMsg = response.SubErrCode;
                }
                else
                {
                    retMsg = response.ErrMsg;
                }

                Utility.WriteLine("LogisticsOnlineSend Error: {0},{1}, {2}, {3}", response.ErrCode, response.ErrMsg, response.SubErrCode, response.SubErrMsg);
            }
            else
            {
                retMsg = "网络错误";
            }

            return retMsg;
        }

        /// <summary>
        /// JD outstorage request for one order. On success the local trade is marked as waiting for
        /// buyer confirmation and null is returned. An error reply returns its sub-message, or the
        /// error code when no sub-message is set.
        /// </summary>
        private string LogisticsJDSendRequest(string sellerNick, long tradeId, string companyCode, string outSid, string subTid)
        {
            string retMsg = null;

            Utility.WriteLine("LogisticsJDSendRequest tid={0},company={1},code={2}", tradeId, companyCode, outSid);

            JdClient client = new JdClient(Utility.GetSessionKey(sellerNick));
            Jd.Api.Request.OrderSopOutstorageRequest req = new Jd.Api.Request.OrderSopOutstorageRequest();
            req.orderId = tradeId.ToString();
            // The company code is mapped to a JD logistics ID and sent as text.
            req.logisticsId = JdUtil.GetLogisticsId(companyCode).ToString();
            req.waybill = outSid;

            Jd.Api.Response.OrderSopOutstorageResponse response = client.Request(req);
            if (response != null && !response.IsError)
            {
                // 更新本地数据库
                Dbase.TBTradeManager.SaveStatus(tradeId, "WAIT_BUYER_CONFIRM_GOODS");
            }
            else if (response != null)
            {
                if (string.IsNullOrEmpty(response.SubErrMsg))
                {
                    retMsg = response.ErrCode;
                }
                else
                {
                    retMsg = response.SubErrMsg;
                }

                Utility.WriteLine("LogisticsOnlineSend Error: {0},{1}, {2}, {3}", response.ErrCode, response.ErrMsg, response.SubErrCode, response.SubErrMsg);
            }

            return retMsg;
        }

        /// <summary>
        /// Prints the waybill label through the cloud-print component of the matching platform and
        /// returns null on success or an error text. It needs a company and waybill in the status,
        /// a saved rear-print setting, and a printer template stored for that company. Several
        /// setup errors also open the settings dialog.
        /// </summary>
        private string CheckToPrint(Top.Api.Domain.Trade trade, TopTradeLocal status)
        {
            string companyCode = null;
            string outSid = null;
            if (status != null)
            {
                companyCode = status.ExpressCompany;
                outSid = status.ExpressCode;
            }

            if (string.IsNullOrEmpty(companyCode))
            {
                return "未指定物流公司";
            }

            if (string.IsNullOrEmpty(outSid))
            {
                return "未提供运单号";
            }

            // Without any saved rear-print settings, the settings dialog is opened asynchronously
            // and the scan is reported as a print error.
            if (string.IsNullOrEmpty(UserSetting.ScanPrintRearSetting))
            {
                OpenPrintRearSetting();
                return "请先点后置打单[设置]";
            }

            // The settings are JSON keyed by platform ("CN", "PDD", "DY"), then by company code,
            // each entry holding "template" and "printer". A parse failure is returned as the
            // error text.
            JsonObject js = new JsonObject();
            try
            {
                js.Import(new JsonTextReader(new StringReader(UserSetting.ScanPrintRearSetting)));
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                return "无法读取后置打单设置:" + ex.Message;
            }

            string accessSellerNick = trade.SellerNick;
            // The internal company code is converted to the carrier code that the print platforms
            // and the settings keys use.
            string cpCode = WlbBase.CompanyCodeToCpCode(companyCode);

            // 菜鸟电子面单
            int platform = FrmImportTaobaoOrder.GetELogisticsPlatform(cpCode, trade.SellerNick, trade.BuyerNick);
            // Which print platform handles the label depends on the carrier code and on the seller
            // and buyer nicks.
            if (platform == (int)ELogisticsPlatform.CAINIAO)
            {
                if (!js.Contains("CN"))
                {
                    OpenPrintRearSetting();
                    return "请先点后置打单[设置]-->[菜鸟]";
                }

                WlbBase wlbServer = WlbBase.CreateInstance(cpCode);
                if (wlbServer == null)
                {
                    return "暂时不支持该物流公司:" + companyCode;
                }
                // For a prefixed (non-Taobao) shop, or a carrier that uses one identity for all
                // shops, the waybill is queried with the configured other shop when it is bound,
                // and with the main Taobao shop otherwise.
                if (wlbServer.UniformIdentity || trade.SellerNick.IndexOf(":") > 0)
                {
                    if (!string.IsNullOrEmpty(wlbServer.UniformIdentityOtherShop) && AppCache.FindTaobaoStatus(wlbServer.UniformIdentityOtherShop) != null)
                    {
                        accessSellerNick = wlbServer.UniformIdentityOtherShop;
                    }
                    else
                    {
                        accessSellerNick = Utility.TaobaoMainNick;
                    }
                }

                // Each error return below opens the settings dialog and names the carrier whose
                // template is missing.
                JsonObject wlbJOS = js["CN"] as JsonObject;
                if (!wlbJOS.Contains(cpCode))
                {
                    OpenPrintRearSetting();
                    return "请先点后置打单[设置]-->[菜鸟]，指定" + wlbServer.Name + "的打印模板";
                }
                JsonObject wlbSetting = wlbJOS[cpCode] as JsonObject;

                return PushToCNPrintTask(accessSellerNick, trade, status, cpCode, outSid, wlbSetting);
            }
            // 拼多多电子面单
            else if (platform == (int)ELogisticsPlatform.PINDUODUO)
            {
                if (!js.Contains("PDD"))
                {
                    OpenPrintRearSetting();
                    return "请先点后置打单[设置]-->[拼多多]";
                }

                // Unsupported carriers return an error without opening the settings.
                PDDBase pddServer = PDDBase.CreateInstance(cpCode);
                if (pddServer == null)
                {
                    return "暂时不支持该物流公司:" + companyCode;
                }
                // A shop without a "PD:" nick, or a carrier that uses one identity for all shops,
                // queries with the configured other shop when bound, else with the main PD shop.
                if (pddServer.UniformIdentity || trade.SellerNick.IndexOf("PD:") < 0)
                {
                    if (!string.IsNullOrEmpty(pddServer.UniformIdentityOtherShop) && AppCache.FindTaobaoStatus(pddServer.UniformIdentityOtherShop) != null)
                    {
                        accessSellerNick = pddServer.UniformIdentityOtherShop;
                    }
                    else
                    {
                        accessSellerNick = Utility.PddMainNick;
                    }
                }

                JsonObject pddJOS = js["PDD"] as JsonObject;
                if (!pddJOS.Contains(cpCode))
                {
                    OpenPrintRearSetting();
                    return "请先点后置打单[设置]-->[拼多多]，指定" + pddServer.Name + "的打印模板";
                }
                JsonObject pddSetting = pddJOS[cpCode] as JsonObject;

                return PushToPDDPrintTask(accessSellerNick, trade, status, pddServer, outSid, pddSetting);
            }
            // 抖店电子面单
            else if (platform == (int)ELogisticsPlatform.DOUYIN)
            {
                if (!js.Contains("DY"))
                {
                    OpenPrintRearSetting();
                    return "请先点后置打单[设置]-->[抖店]";
                }

                DYBase dyServer = DYBase.CreateInstance(cpCode);
                if (dyServer == null)
                {
                    return "暂时不支持该物流公司:" + companyCode;
                }
                // A shop whose nick does not start with "DY:", or a carrier that uses one identity
                // for all shops, queries with the configured other shop when bound, else with the
                // main DY shop.
                if (dyServer.UniformIdentity || !trade.SellerNick.StartsWith("DY:"))
                {
                    if (!string.IsNullOrEmpty(dyServer.UniformIdentityOtherShop) && AppCache.FindTaobaoStatus(dyServer.UniformIdentityOtherShop) != null)
                    {
                        accessSellerNick = dyServer.UniformIdentityOtherShop;
                    }
                    else
                    {
                        accessSellerNick = Utility.DyMainNick;
                    }
                }

                JsonObject dyJOS = js["DY"] as JsonObject;
                if (!dyJOS.Contains(cpCode))
                {
                    OpenPrintRearSetting();
                    return "请先点后置打单[设置]-->[抖店]，指定" + dyServer.Name + "的打印模板";
                }
                JsonObject dySetting = dyJOS[cpCode] as JsonObject;

                return PushToDYPrintTask(accessSellerNick, trade, status, dyServer, outSid, dySetting);
            }
            else
            {
                // Platforms other than these three are reported as unsupported carriers.
                return "暂时不支持该物流公司:" + companyCode;
            }
        }

        /// <summary>
        /// Queries the print data for one waybill code, using it both as object ID and as waybill
        /// code, with the selected shop's credentials. The first returned module is printed with
        /// the saved template and printer, and the print result is returned.
        /// </summary>
        private string PushToCNPrintTask(string sellerNick, Top.Api.Domain.Trade trade, TopTradeLocal status, string cpCode, string waybillCode, JsonObject setting)
        {
            // 调用API接口，查询指定单号的打印数据
            Top.Api.Request.CainiaoWaybillIiQueryByWaybillcodeRequest req = new Top.Api.Request.CainiaoWaybillIiQueryByWaybillcodeRequest();
            List<Top.Api.Request.CainiaoWaybillIiQueryByWaybillcodeRequest.WaybillDetailQueryByWaybillCodeRequestDomain> codes = new List<Top.Api.Request.CainiaoWaybillIiQueryByWaybillcodeRequest.WaybillDetailQueryByWaybillCodeRequestDomain>();
            Top.Api.Request.CainiaoWaybillIiQueryByWaybillcodeRequest.WaybillDetailQueryByWaybillCodeRequestDomain waybill = new Top.Api.Request.CainiaoWaybillIiQueryByWaybillcodeRequest.WaybillDetailQueryByWaybillCodeRequestDomain();
            codes.Add(waybill);
            waybill.CpCode = cpCode;
            waybill.ObjectId = waybillCode;
            waybill.WaybillCode = waybillCode;
            req.ParamList_ = codes;

            Evmenia.DranoNo.Windows.Trans.TopClient client = new Evmenia.DranoNo.Windows.Trans.TopClient(Utility.GetTaobaoAppKey(sellerNick), Utility.GetTaoBaoAppSecret(sellerNick), Utility.GetSessionKey(sellerNick));
            Top.Api.Response.CainiaoWaybillIiQueryByWaybillcodeResponse response = client.Request(req);
            if (response != null)
            {
                if (!response.IsError)
                {
                    // Only the first module is used; the loop breaks after one print.
                    if (response.Modules != null && response.Modules.Count > 0)
                    {
                        string returnText = null;
                        foreach (Top.Api.Response.CainiaoWaybillIiQueryByWaybillcodeResponse.WaybillCloudPrintWithResultDescResponseDomain domain in response.Modules)
                        {
                            ExpressMessage form = new ExpressMessage();
                            // The message fields come from the trade and its status. The queried
                            // print data goes into Extend10, which PrintWithCainiao imports as the
                            // waybill content.
                            form = FrmImportTaobaoOrder.ExportToPrint(trade, status);
                            form.ExpressCode = waybillCode;
                            form.PageNo = "1";

                            form.Extend10 = domain.WaybillCloudPrintResponse.PrintData;

                            // The stored template supplies an ID, URLs, a type and a goods-list
                            // setting. The ID and type are parsed from their string form, so a
                            // missing key throws here.
                            JsonObject wlbTpl = setting["template"] as JsonObject;

                            DlgPrintWLB.CainiaoTemplate template = new DlgPrintWLB.CainiaoTemplate();
                            template.TemplateId = long.Parse(wlbTpl["templateId"].ToString());
                            template.TemplateUrl = (string)wlbTpl["templateUrl"];
                            template.CustomAreaUrl = (string)wlbTpl["customAreaUrl"];
                            template.Type = int.Parse(wlbTpl["type"].ToString());
                            template.WareExplain = (string)wlbTpl["wareExplain"];
                            string printer = (string)setting["printer"];

                            returnText = PrintWithCainiao(form, cpCode, printer, template);
                            break;
                        }
                        return returnText;
                    }
                    else
                    {
                        return "查不到运单号:" + waybillCode + "的打印数据";
                    }
                }
                else
                {
                    return "查询打印数据错误:" + (string.IsNullOrEmpty(response.SubErrMsg) ? response.SubErrCode : response.SubErrMsg);
                }
            }
            else
            {
                return "无法访问淘宝服务";
            }
        }

        /// <summary>
        /// Builds one print command with one document for the waybill and registers the task with
        /// the print manager. It then sends the command to the local print component, trying up to
        /// three times. Only a failed connection test or an exception produces an error text.
        /// </summary>
        private string PrintWithCainiao(ExpressMessage form, string cpCode, string printer, DlgPrintWLB.CainiaoTemplate template)
        {
            List<JsonObject> jsonList = new List<JsonObject>();

            int firstDocumentNumber = 1;

            // The task ID is the millisecond timestamp followed by ":1-1", i.e.
            // "yyyyMMddHHmmssfff:1-1" for the single document number 1.
            string timestamp = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            JsonObject json = new JsonObject();
            json.Put("cmd", "print");
            json.Put("requetid", System.Guid.NewGuid().ToString("N"));
            json.Put("verson", "1.0");

            JsonObject task = new JsonObject();
            json.Put("task", task);
            task.Put("taskID", string.Format("{0}:{1}-{2}", timestamp, firstDocumentNumber, firstDocumentNumber));
            task.Put("preview", false);
            task.Put("printer", printer);
            task.Put("firstDocumentNumber", firstDocumentNumber);
            task.Put("totalDocumentCount", 1);

            JsonArray documents = new JsonArray();
            task.Put("documents", documents);

            List<string> waybillCodes = new List<string>();
            List<string> tradesList = new List<string>();

            JsonObject document = new JsonObject();
            document.Put("documentID", form.ExpressCode);
            waybillCodes.Add(form.ExpressCode);

            // The trade list starts with the trade's own ID and adds every other ID listed in
            // BuyerMemo. For example, Tid 11 with BuyerMemo "11,12" gives ["11","12"].
            if (form.Trade != null && form.Trade.Tid > 0)
            {
                tradesList.Add(form.Trade.Tid.ToString());
                if (form.Trade.BuyerMemo != null && form.Trade.BuyerMemo.Length > 0)
                {
                    // Each non-empty piece is parsed as a long to compare with Tid, so BuyerMemo
                    // is expected to hold only comma-separated numeric IDs.
                    string[] tidArr = form.Trade.BuyerMemo.Split(new char[] { ',' });
                    foreach (string tidStr in tidArr)
                    {
                        if (tidStr.Length > 0 && long.Parse(tidStr) != form.Trade.Tid)
                        {
                            tradesList.Add(tidStr);
                        }
                    }
                }
            }

            JsonArray contents = new JsonArray();

            JsonObject waybillContent = new JsonObject();
            form.PageNo = (firstDocumentNumber).ToString();
            // The queried print data is imported as the waybill content, and the template URL is
            // set on it afterwards.
            waybillContent.Import(new JsonTextReader(new StringReader(form.Extend10)));
            waybillContent.Put("templateURL", template.TemplateUrl);

            // 强制使用本地发件人信息
            if (CainiaoPrinterManager.IsEncryptVersion && UserSetting.UseLocalSenderInfoForCaiNiao)
            {
                // Local sender address overrides are applied only when both the encrypted print
                // component and the local sender option are on; they go in as addData.
                JsonObject jsonAdd = new JsonObject();
                JsonObject jsonSender = new JsonObject();
                JsonObject jsonAddress = new JsonObject();
                jsonAddress.Put("province", form.SenderProvince);
                jsonAddress.Put("city", form.SenderCity);
                jsonAddress.Put("district", form.SenderTown);
                jsonAddress.Put("detail", form.SenderAddress);
                jsonSender.Put("address", jsonAddress);
                jsonAdd.Put("sender", jsonSender);
                waybillContent.Put("addData", jsonAdd);
            }

            contents.Add(waybillContent);

            //customArea模板必须和面单模板一起存在
            if (template.Type == 0 || template.Type == 2)
            {
                // Types 0 and 2 print the custom area as a separate content entry, and only when a
                // custom-area URL is set. Type 1 merges the custom fields into the waybill
                // content's "data" object instead.
                if (!string.IsNullOrEmpty(template.CustomAreaUrl))
                {
                    JsonObject customContent = new JsonObject();
                    customContent.Put("templateURL", template.CustomAreaUrl);

                    JsonObject customData = new JsonObject();
                    DlgPrintWLB.PushCustomPrintData(form, customData, true);
                    customContent.Put("data", customData);

                    contents.Add(customContent);
                }
            }
            else if (template.Type == 1)
            {
                //自定义区域内嵌
                JsonObject data = waybillContent["data"] as JsonObject;
                DlgPrintWLB.PushCustomPrintData(form, data, true);
            }
            document.Put("contents", contents);
            documents.Add(document);

            jsonList.Add(json);

            // The task is registered before sending, with the carrier, waybill codes and trade
            // IDs, so the print manager can relate the task ID to them.
            if (waybillCodes.Count > 0)
            {
                CainiaoPrinterManager.RegisterPrintTask(task["taskID"].ToString(), cpCode, waybillCodes, tradesList);
            }

            string returnText = null;
            try
            {
                CainiaoPrinterManager.InitLibrary();
                if (CainiaoPrinterManager.TestConnect())
                {
                    foreach (JsonObject jo in jsonList)
                    {
                        // Up to three attempts with 200 ms between failures. A send that fails all
                        // three times leaves returnText null.
                        for (int i = 0; i < 3; i++)
                        {
                            bool isOK = CainiaoPrinterManager.Send(jo.ToString());
                            if (isOK)
                            {
                                break;
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(200);
                            }
                        }
                    }
                }
                else
                {
                    returnText = "无法连接打印服务，请检查菜鸟打印组件是否已开启.";
                }
            }
            catch (Exception)
            {
                returnText = "云打印连接器已损坏，请安装菜鸟打印组件最新版.";
            }
            return returnText;
        }

        /// <summary>
        /// Queries the print data for one waybill with the selected shop's credentials. An error
        /// text from the query is returned as is. Otherwise the print data is stored in Extend10
        /// and printed with the saved template and printer.
        /// </summary>
        private string PushToPDDPrintTask(string sellerNick, Top.Api.Domain.Trade trade, TopTradeLocal status, PDDBase pddServer, string waybillCode, JsonObject setting)
        {
            string errText;
            // The query uses the carrier's WpCode; print_data from the returned JSON becomes
            // Extend10.
            JsonObject jsonData = PinDuoDuoUtil.RequestQueryWaybill(sellerNick, Utility.GetSessionKey(sellerNick), pddServer.WpCode, waybillCode, out errText);
            if (errText != null)
            {
                return errText;
            }

            // A null result without an error text is reported as a failed print-data query.
            if (jsonData != null)
            {
                ExpressMessage form = new ExpressMessage();
                form = FrmImportTaobaoOrder.ExportToPrint(trade, status);
                form.Extend10 = (string)jsonData["print_data"];
                form.ExpressCode = waybillCode;
                form.PageNo = "1";

                JsonObject wlbTpl = setting["template"] as JsonObject;

                PinDuoDuoUtil.PddTemplate template = new PinDuoDuoUtil.PddTemplate();
                template.TemplateId = wlbTpl["templateId"].ToString();
                template.TemplateUrl = (string)wlbTpl["templateUrl"];
                template.CustomAreaUrl = (string)wlbTpl["customAreaUrl"];
                template.Type = int.Parse(wlbTpl["type"].ToString());
                template.WareExplain = (string)wlbTpl["wareExplain"];
                string printer = (string)setting["printer"];

                string returnText = PrintWithPddPrinter(form, pddServer.CpCode, printer, template);
                return returnText;
            }

            return "查询打印数据失败";
        }

        /// <summary>
        /// Builds and sends one print command to the local print component for one waybill. The
        /// content shape depends on whether the print data is encrypted, and the task is registered
        /// before sending. Up to three send attempts are made, and only a failed connection test or
        /// an exception produces an error text.
        /// </summary>
        private string PrintWithPddPrinter(ExpressMessage form, string cpCode, string printer, PinDuoDuoUtil.PddTemplate template)
        {
            int firstDocumentNumber = 1;

            string timestamp = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            JsonObject json = new JsonObject();
            // The command carries fixed ISV and ERP identifier fields alongside the usual cmd,
            // request ID and version.
            json.Put("ISVName", "银狐库存管家");
            json.Put("ERPId", "YOUR_PDD_ERP_ID");
            json.Put("cmd", "print");
            json.Put("requestID", System.Guid.NewGuid().ToString("N"));
            json.Put("verson", "1.0");

            JsonObject task = new JsonObject();
            json.Put("task", task);
            task.Put("taskID", string.Format("{0}:{1}-{2}", timestamp, firstDocumentNumber, firstDocumentNumber));
            task.Put("preview", false);
            task.Put("printer", printer);
            task.Put("firstDocumentNumber", firstDocumentNumber);
            task.Put("totalDocumentCount", 1);

            JsonArray documents = new JsonArray();
            task.Put("documents", documents);

            List<string> waybillCodes = new List<string>();
            List<string> tradesList = new List<string>();

            JsonObject document = new JsonObject();
            document.Put("documentID", form.ExpressCode);
            waybillCodes.Add(form.ExpressCode);

            // The trade ID list follows the same BuyerMemo rule as PrintWithCainiao.
            if (form.Trade != null && form.Trade.Tid > 0)
            {
                tradesList.Add(form.Trade.Tid.ToString());
                if (form.Trade.BuyerMemo != null && form.Trade.BuyerMemo.Length > 0)
                {
                    string[] tidArr = form.Trade.BuyerMemo.Split(new char[] { ',' });
                    foreach (string tidStr in tidArr)
                    {
                        if (tidStr.Length > 0 && long.Parse(tidStr) != form.Trade.Tid)
                        {
                            tradesList.Add(tidStr);
                        }
                    }
                }
            }

            JsonArray contents = new JsonArray();

            JsonObject waybillContent = new JsonObject();
            {
                // The user ID comes from the shop authorization only for "PD:" sellers; any other
                // seller, or a missing authorization, sends "0".
                long userId = 0;
                Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus authStatus;
                // SellerNick on the form is dereferenced here before the try block, so a null nick
                // would throw out of this method.
                if(form.SellerNick.StartsWith("PD:"))
                {
                    authStatus = AppCache.FindTaobaoStatus(form.SellerNick);
                    if (authStatus != null)
                    {
                        userId = authStatus.UserId;
                    }
                }
                waybillContent.Put("userid", userId.ToString());

                // The waybill content wraps the user ID and a data object that receives the
                // imported print data plus the template URL.
                JsonObject waybillData = new JsonObject();
                waybillContent.Put("data", waybillData);
                form.PageNo = (firstDocumentNumber).ToString();
                try
                {
                    waybillData.Import(new JsonTextReader(new StringReader(form.Extend10)));
                    waybillData.Put("templateUrl", template.TemplateUrl);

                    // 强制使用本地发件人信息
                    if (UserSetting.UseLocalSenderInfoForCaiNiao)
                    {
                        // With the local sender option on, encrypted data gets an addData sender
                        // address; plain data has its own sender.address fields overwritten in
                        // place.
                        if (waybillData.Contains("encryptedData"))
                        {
                            JsonObject jsonAdd = new JsonObject();
                            JsonObject jsonSender = new JsonObject();
                            JsonObject jsonAddress = new JsonObject();
                            jsonAddress.Put("province", form.SenderProvince);
                            jsonAddress.Put("city", form.SenderCity);
                            jsonAddress.Put("district", form.SenderTown);
                            jsonAddress.Put("detail", form.SenderAddress);
                            jsonSender.Put("address", jsonAddress);
                            jsonAdd.Put("sender", jsonSender);
                            waybillData.Put("addData", jsonAdd);
                        }
                        else
                        {
                            // The plain print data is expected to contain sender.address; if it is
                            // missing, the exception is caught below and the document is left out.
                            JsonObject senderData = waybillData["sender"] as JsonObject;
                            JsonObject jsonAddress = senderData["address"] as JsonObject;
                            jsonAddress.Put("province", form.SenderProvince);
                            jsonAddress.Put("city", form.SenderCity);
                            jsonAddress.Put("district", form.SenderTown);
                            jsonAddress.Put("detail", form.SenderAddress);
                        }
                    }

                    // For encrypted data, the inner data object itself, with the user ID added,
                    // becomes the content entry instead of the outer wrapper.
                    if (waybillData.Contains("encryptedData"))
                    {
                        JsonObject encryptedContent = waybillContent["data"] as JsonObject;
                        encryptedContent.Put("userid", userId.ToString());
                        contents.Add(encryptedContent);
                    }
                    else
                    {
                        contents.Add(waybillContent);
                    }

                    // Template types 100 and above add the custom-area fields as a second content
                    // entry using the custom-area URL.
                    if (template.Type >= 100)
                    {
                        //自定义区域内嵌
                        JsonObject customContent = new JsonObject();
                        JsonObject customData = new JsonObject();
                        DlgPrintPDDV2.PushCustomPrintData(form, customData, true);
                        customContent.Put("data", customData);
                        customContent.Put("templateUrl", template.CustomAreaUrl);
                        contents.Add(customContent);
                    }

                    document.Put("contents", contents);
                    documents.Add(document);
                }
                catch (Exception e)
                {
                    // Errors while building the contents are only logged, and the document is then
                    // not added, so the command is sent with an empty documents list.
                    Utility.WriteLine(e.ToString());
                }
            }

            // Registration always happens here because waybillCodes already holds the form's
            // waybill code.
            if (waybillCodes.Count > 0)
            {
                PDDPrinterManager.RegisterPrintTask(task["taskID"].ToString(), cpCode, waybillCodes, tradesList);
            }

            string returnText = null;
            try
            {
                PDDPrinterManager.InitLibrary();
                if (PDDPrinterManager.TestConnect())
                {
                        // Up to three attempts with 200 ms between failures, like the other print
                        // paths.
                        for (int i = 0; i < 3; i++)
                        {
                            bool isOK = PDDPrinterManager.Send(json.ToString());
                            if (isOK)
                            {
                                break;
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(200);
                            }
                        }
                }
                else
                {
                    returnText = "无法连接打印服务，请检查拼多多打印组件是否已开启.";
                }
            }
            catch (Exception)
            {
                returnText = "云打印连接器已损坏，请安装拼多多打印组件最新版.";
            }
            return returnText;
        }

        /// <summary>
        /// Requests the signed print data for a single waybill. An error text, or an entry whose
        /// err_code is not "0", is returned as the error. Otherwise sign and print_data are stored
        /// on the form and printed with the saved template and printer.
        /// </summary>
        private string PushToDYPrintTask(string sellerNick, Top.Api.Domain.Trade trade, TopTradeLocal status, DYBase dyServer, string waybillCode, JsonObject setting)
        {
            string errText;
            List<string> waybillCodes = new List<string>();
            waybillCodes.Add(waybillCode);
            // The request takes a list of codes; exactly one is passed, so exactly one entry is
            // expected back.
            JsonArray jsonData = DouYinUtil.RequestWaybillPrintData(Utility.GetSessionKey(sellerNick), dyServer.WpCode, waybillCodes, out errText);
            if (errText != null)
            {
                return errText;
            }

            // Any other count, or a null array, falls through to the generic query-failure
            // message.
            if(jsonData != null && jsonData.Count == 1)
            {
                JsonObject printData = jsonData.GetObject(0);
                if(printData.Contains("err_code") && !printData["err_code"].ToString().Equals("0"))
                {
                    return (string)printData["err_msg"];
                }

                ExpressMessage form = new ExpressMessage();
                form = FrmImportTaobaoOrder.ExportToPrint(trade, status);
                form.ExpressCode = waybillCode;
                form.PageNo = "1";
                // The signature goes into Extend9 and the encrypted print data into Extend10;
                // PrintWithDyPrinter sends them as signature and encryptedData.
                form.Extend9 = (string)printData["sign"];
                form.Extend10 = (string)printData["print_data"];

                JsonObject wlbTpl = setting["template"] as JsonObject;

                DouYinUtil.DyTemplate template = new DouYinUtil.DyTemplate();
                template.TemplateId = wlbTpl["templateId"].ToString();
                template.TemplateUrl = (string)wlbTpl["templateUrl"];
                template.CustomAreaUrl = (string)wlbTpl["customAreaUrl"];
                template.Type = int.Parse(wlbTpl["type"].ToString());
                template.WareExplain = (string)wlbTpl["wareExplain"];
                string printer = (string)setting["printer"];

                string returnText = PrintWithDyPrinter(sellerNick, form, dyServer.CpCode, printer, template);
                return returnText;
            }            

            return "查询打印数据失败";
        }
        /// <summary>
        /// Builds and sends one print command with one document for the waybill, and registers the
        /// task before sending. Only a failed connection test or an exception produces an error
        /// text; three failed send attempts still return null.
        /// </summary>
        private string PrintWithDyPrinter(string sellerNick, ExpressMessage form, string cpCode, string printer, DouYinUtil.DyTemplate template)
        {
            int firstDocumentNumber = 1;

            string timestamp = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            JsonObject json = new JsonObject();
            json.Put("cmd", "print");
            json.Put("requestID", System.Guid.NewGuid().ToString("N"));
            json.Put("verson", "1.0");

            JsonObject task = new JsonObject();
            json.Put("task", task);
            task.Put("taskID", string.Format("{0}:{1}-{2}", timestamp, firstDocumentNumber, firstDocumentNumber));
            task.Put("preview", false);
            task.Put("printer", printer);
            task.Put("firstDocumentNumber", firstDocumentNumber);
            task.Put("totalDocumentCount", 1);

            JsonArray documents = new JsonArray();
            task.Put("documents", documents);

            List<string> waybillCodes = new List<string>();
            List<string> tradesList = new List<string>();

            JsonObject document = new JsonObject();
            document.Put("documentID", form.ExpressCode);
            waybillCodes.Add(form.ExpressCode);

            if (form.Trade != null && form.Trade.Tid > 0)
            {
                tradesList.Add(form.Trade.Tid.ToString());
                if (form.Trade.BuyerMemo != null && form.Trade.BuyerMemo.Length > 0)
                {
                    string[] tidArr = form.Trade.BuyerMemo.Split(new char[] { ',' });
                    foreach (string tidStr in tidArr)
                    {
                        if (tidStr.Length > 0 && long.Parse(tidStr) != form.Trade.Tid)
                        {
                            tradesList.Add(tidStr);
                        }
                    }
                }
            }

            JsonArray contents = new JsonArray();

            JsonObject waybillContent = new JsonObject();
            // The content carries a signed request-parameter string for "logistics.getShopKey"
            // built with the seller's session key, alongside the signature and encrypted data from
            // the query.
            string param = DouYinUtil.BindRequestParamsAsString(new JsonObject(), "logistics.getShopKey", Utility.GetSessionKey(sellerNick));
            waybillContent.Put("params", param);
            // Extend9 and Extend10 were filled by PushToDYPrintTask.
            waybillContent.Put("signature", form.Extend9);
            waybillContent.Put("encryptedData", form.Extend10);
            waybillContent.Put("templateURL", template.TemplateUrl);

            // 强制使用本地发件人信息
            if (UserSetting.UseLocalSenderInfoForCaiNiao)
            {
                // The sender override uses this platform's field names, including a fixed country
                // code and the sender's name and mobile.
                JsonObject jsonAdd = new JsonObject();
                JsonObject jsonSender = new JsonObject();
                JsonObject jsonAddress = new JsonObject();
                jsonAddress.Put("countryCode", "CHN");
                jsonAddress.Put("provinceName", form.SenderProvince);
                jsonAddress.Put("cityName", form.SenderCity);
                jsonAddress.Put("districtName", form.SenderTown);
                jsonAddress.Put("detailAddress", form.SenderAddress);
                jsonSender.Put("address", jsonAddress);
                JsonObject jsonSenderName = new JsonObject();
                jsonSenderName.Put("name", form.SenderName);
                jsonSenderName.Put("mobile", form.SenderMobile);
                jsonSender.Put("contact", jsonSenderName);
                jsonAdd.Put("senderInfo", jsonSender);
                waybillContent.Put("addData", jsonAdd);
            }

            contents.Add(waybillContent);

            //customArea模板必须和面单模板一起存在
            if (template.CustomAreaUrl != null)
            {
                // Added whenever CustomAreaUrl is not null, so an empty string from the settings
                // still adds a custom-area entry.
                JsonObject customContent = new JsonObject();
                JsonObject customData = new JsonObject();
                DlgPrintDY.PushCustomPrintData(form, customData, true);
                customContent.Put("data", customData);
                customContent.Put("templateURL", template.CustomAreaUrl);

                contents.Add(customContent);
            }
            document.Put("contents", contents);
            documents.Add(document);

            // PageNo is set after the custom fields were pushed, so those fields see the value
            // assigned earlier in PushToDYPrintTask.
            form.PageNo = firstDocumentNumber.ToString();

            if (waybillCodes.Count > 0)
            {
                // The task is registered under its task ID before the send attempts, as in the
                // other print paths.
                DYPrinterManager.RegisterPrintTask(task["taskID"].ToString(), cpCode, waybillCodes, tradesList);
            }

            string returnText = null;
            try
            {
                DYPrinterManager.InitLibrary();
                if (DYPrinterManager.TestConnect())
                {
                    // Up to three attempts with 200 ms between failures.
                    for (int i = 0; i < 3; i++)
                    {
                        bool isOK = DYPrinterManager.Send(json.ToString());
                        if (isOK)
                        {
                            break;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(200);
                        }
                    }
                }
                else
                {
                    returnText = "无法连接打印服务，请检查抖店打印组件是否已开启.";
                }
            }
            catch (Exception)
            {
                returnText = "云打印连接器已损坏，请安装抖店打印组件最新版.";
            }
            return returnText;
        }


        private void btnPrintSetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenPrintRearSetting();
        }

        /// <summary>
        /// Opens the rear-print settings without blocking the caller. A new thread posts the dialog
        /// to the UI thread, so a UI-thread caller such as CheckToPrint can return its message at
        /// once, and the dialog appears when the UI thread is free.
        /// </summary>
        private void OpenPrintRearSetting()
        {
            // The thread only waits on Invoke; it ends once the dialog has been closed.
            Thread newThread = new Thread(new ThreadStart(OpenPrintRearSettingInNewThread));
            newThread.Start();
        }

        private void OpenPrintRearSettingInNewThread()
        {
            // Invoke runs the delegate on the UI thread, where the modal dialog is owned by this
            // form.
            this.Invoke(new MethodInvoker(
                                                                 delegate
                                                                 {
                                                                     DlgPrintRearSetting dialog = new DlgPrintRearSetting();
                                                                     dialog.ShowDialog(this);
                                                                 }
                                                                 ));
        }

        private DataGridViewRow FindRow(long tradeId)
        {
            return FindRow(tradeId, lvWaitSended);
        }

        /// <summary>
        /// Linear search by Tid over the rows of the given grid; rows without a trade Tag are
        /// skipped, and null means no row matches.
        /// </summary>
        private DataGridViewRow FindRow(long tradeId, DataGridView dv)
        {
            for (int i = 0; i < dv.Rows.Count; i++)
            {
                Top.Api.Domain.Trade trade = dv.Rows[i].Tag as Top.Api.Domain.Trade;
                if (trade != null)
                {
                    if (trade.Tid == tradeId)
                    {
                        return dv.Rows[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Closing with items still queued asks for confirmation. Declining cancels the close.
        /// Confirming clears the queue and sets it to null, which ends the send worker loop. An
        /// item already dequeued may still finish its API call.
        /// </summary>
        private void DlgScanSendGoods_FormClosing(object sender, FormClosingEventArgs e)
        {
            // With an empty queue no prompt is shown, and the worker loop stops once the form is
            // disposed.
            if (sendGoodsQueue.Count > 0)
            {
                bool ret = Utility.ShowConfirmDialog(string.Format("正在执行发货任务，确定要中断任务？"));
                if (!ret)
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    // Setting the field to null is the stop signal the worker's while condition
                    // checks.
                    sendGoodsQueue.Clear();
                    sendGoodsQueue = null;
                }
            }
        }

        /// <summary>
        /// Loads the logistics company list in the background into the shared cache. The worker is
        /// created on first use and reused afterwards.
        /// </summary>
        public void LoadCompanyData()
        {
            // RunWorkerAsync throws when the worker is already busy, so a second request during
            // loading is only logged.
            if (requestCompanyWorker != null && requestCompanyWorker.IsBusy)
            {
                Utility.WriteLine("正在加载，请等待...");
                return;
            }

            if (requestCompanyWorker == null)
            {
                requestCompanyWorker = new BackgroundWorker();
                requestCompanyWorker.DoWork += new DoWorkEventHandler(requestCompanyWorker_DoWork);
                requestCompanyWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCompanyWorker_RunWorkerCompleted);
            }
            requestCompanyWorker.RunWorkerAsync();
        }

        void requestCompanyWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; the list becomes the completion result.
            e.Result = FrmImportTaobaoOrder.LoadLogisticsCompanys();
        }

        /// <summary>
        /// A null result leaves the cache unchanged, so rows keep showing no company until a later
        /// load succeeds.
        /// </summary>
        void requestCompanyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            if (e.Result != null)
            {
                AppCache.LogisticsCompanyList = e.Result as List<Top.Api.Domain.LogisticsCompany>;
            }
        }

        /// <summary>
        /// Requests the area list in the background. It shares the create-once and busy-guard
        /// pattern of LoadCompanyData.
        /// </summary>
        public void LoadAreaMapData()
        {
            if (requestAreasWorker != null && requestAreasWorker.IsBusy)
            {
                Utility.WriteLine("正在加载，请等待...");
                return;
            }

            if (requestAreasWorker == null)
            {
                requestAreasWorker = new BackgroundWorker();
                requestAreasWorker.DoWork += new DoWorkEventHandler(requestAreasWorker_DoWork);
                requestAreasWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestAreasWorker_RunWorkerCompleted);
            }
            requestAreasWorker.RunWorkerAsync();
        }

        void requestAreasWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Only the ID, type, name, parent ID and zip fields are requested.
            Top.Api.Request.AreasGetRequest req = new Top.Api.Request.AreasGetRequest();
            req.Fields = "id,type,name,parent_id,zip";
            Evmenia.DranoNo.Windows.Trans.TopClient client = new Evmenia.DranoNo.Windows.Trans.TopClient(Utility.TaoBaoMainAppkey, Utility.TaoBaoMainAppSecret);
            Top.Api.Response.AreasGetResponse result = client.Request(req);

            e.Result = result;
        }

        /// <summary>
        /// Stores a successful area list in the shared cache and writes it to the Data folder under
        /// the startup path so later loads can skip the request. A failed file write is only
        /// logged, and an error or null response leaves the cache unchanged.
        /// </summary>
        void requestAreasWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            Top.Api.Response.AreasGetResponse response = e.Result as Top.Api.Response.AreasGetResponse;
            if (response != null)
            {
                // Both an error reply and a missing area list are logged as request errors.
                if (!response.IsError && response.Areas != null)
                {
                    AppCache.AreaMap = response.Areas;

                    try
                    {
                        // FileMode.Create replaces any existing file; the write happens only after
                        // the cache has been updated.
                        using (FileStream fs = new FileStream(Application.StartupPath + "/Data/AreaMap.dat", FileMode.Create, FileAccess.Write))
                        {
                            var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                            bf.Serialize(fs, AppCache.AreaMap);
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                    }

                    Utility.WriteLine("AreaMap request success:" + response.Areas);
                }
                else
                {
                    Utility.WriteLine("AreaMap request Error:" + response.ErrCode + "," + response.SubErrCode);
                }
            }
            else
            {
                Utility.WriteLine("AreaMap request exception.");
            }
        }

        /// <summary>
        /// Handling this event stops the grid from showing its default error dialog, for example
        /// when a combo cell holds a company code missing from the bound list. The cell's value is
        /// logged instead.
        /// </summary>
        private void lvWaitSended_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            DataGridView dv = sender as DataGridView;
            Utility.WriteLine(dv.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
        }

        /// <summary>
        /// Saves the option as soon as it changes. The handler is attached only after the Load
        /// handler restores the saved value.
        /// </summary>
        private void chkWeighFirst_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.ScanWeighFirst = chkWeighFirst.Checked;
            UserSetting.SaveSettingValue("ScanWeighFirst", UserSetting.ScanWeighFirst);
        }

        /// <summary>
        /// Same save-on-change pattern as the weigh-first option, for the rear-print setting.
        /// </summary>
        private void chkPrintRear_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.ScanPrintRear = chkPrintRear.Checked;
            UserSetting.SaveSettingValue("ScanPrintRear", UserSetting.ScanPrintRear);
        }

        /// <summary>
        /// Draws a 1-based row number into each row's header, 12 px right and 5 px down from the
        /// row's top-left corner. Row index 0 shows "1".
        /// </summary>
        private void lvWaitSended_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (SolidBrush b = new SolidBrush(System.Drawing.Color.Black))
            {
                string no = e.RowIndex.ToString();
                int strNum = Convert.ToInt32(no) + 1;    //行记数加1，让起始行不从“0”开始。
                string rowNumber = strNum.ToString();
                // Uses the row's inherited font and falls back to the grid's default cell font
                // when it is null.
                e.Graphics.DrawString(rowNumber, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, b, e.RowBounds.Location.X + 12, e.RowBounds.Location.Y + 5);
            }
        }

        private void lvWaitSended_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
        }
    }
}
