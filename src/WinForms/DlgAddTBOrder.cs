/*
 * Lets the user pick a locally cached product, choose one of its specs or SKUs, and enter a unit
 * price, quantity and discounted total, then builds a fresh Order from those inputs on OK. Typing
 * in the product box filters AppCache into a drop-down list. A pick from that list (Enter, click,
 * or arrow keys then Enter) goes through SelectedProduct, which fills the price and binds the spec
 * combo either to the product's SKU items or to combinations tiled from its sale properties,
 * depending on Utility.EnableSkuMode. txtProduct.Tag is the shared selection state:
 * SelectedProduct sets it, and any later edit of the text clears it. A caller may assign Order
 * before showing the dialog to prefill it, and reads Order, IsComponent and Shelf after an OK
 * result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Top.Api.Domain;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// Modal dialog: on OK the caller gets DialogResult.OK plus a newly built Order; on Cancel the
    /// Order property keeps whatever it held before.
    /// </summary>
    public class DlgAddTBOrder : Form
    {
        private IContainer components;
        /// <summary>
        /// A 1-pixel-wide, 22-pixel-tall image list used as the ListView's small images, so each
        /// product row is 22 pixels tall without showing any icon.
        /// </summary>
        private ImageList imgList = new ImageList();
        protected TableLayoutPanel pnlButtonBar;
        private FlowLayoutPanel flowLayoutPanel1;
        protected Button btnOK;
        protected Button btnCancel;
        protected FormatTextBox txtProduct;
        protected Label label2;
        protected PictureBox pictureBox1;
        protected ListView lvProduct;
        protected ColumnHeader colCode;
        protected ColumnHeader colPName;
        protected ColumnHeader colPModel;
        protected ColumnHeader colPStocks;
        protected Label label1;
        protected FormatTextBox txtPrice;
        protected Label label3;
        protected FormatTextBox txtNum;
        protected Label label4;
        protected FormatTextBox txtMoney;
        protected Label label5;
        private Label label6;
        private ComboBox cmbSpecProps;

        /// <summary>
        /// Read by the Load handler to prefill the form, and replaced by a new instance in
        /// btnOK_Click, so it is an input before showing and an output after OK.
        /// </summary>
        private Order order;
        /// <summary>
        /// 传递进来的属性
        /// </summary>
        public Order Order
        {
            get { return order; }
            set { order = value; }
        }

        /// <summary>
        /// Copied from the chosen product's IsComponent when OK is pressed, so the caller can read
        /// it alongside the built Order.
        /// </summary>
        private int isComponent;

        public int IsComponent
        {
            get { return isComponent; }
            set { isComponent = value; }
        }

        /// <summary>
        /// 设置规格属性的格式：0，冒号分隔格式 <br/>
        /// 其他，等号格式
        /// </summary>
        private int propertiesFormat;

        /// <summary>
        /// Consumed only by TileSaleProps: 0 gives "key:value" parts joined by ";", any other value
        /// gives key="value" parts joined by ",".
        /// </summary>
        public int PropertiesFormat
        {
            get { return propertiesFormat; }
            set { propertiesFormat = value; }
        }

        /// <summary>
        /// Set from the product's Shelf on OK, then replaced by the chosen SKU's shelf when that
        /// shelf is non-empty.
        /// </summary>
        private string shelf;

        public string Shelf
        {
            get { return shelf; }
            set { shelf = value; }
        }

        public DlgAddTBOrder()
        {
            InitializeComponent();
            // The list view needs this image list for its row height; see the imgList field.
            imgList.ImageSize = new Size(1, 22);
            lvProduct.SmallImageList = imgList;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout and event wiring. Note that both txtPrice and txtNum raise
        /// txtPrice_TextChanged, so editing either one recomputes the total. Most labels and panels
        /// hide the product list when clicked. lvProduct starts hidden. The model column has width
        /// 0, so it is invisible.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lvProduct = new System.Windows.Forms.ListView();
            this.colCode = new System.Windows.Forms.ColumnHeader();
            this.colPName = new System.Windows.Forms.ColumnHeader();
            this.colPModel = new System.Windows.Forms.ColumnHeader();
            this.colPStocks = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.cmbSpecProps = new System.Windows.Forms.ComboBox();
            this.txtMoney = new FormatTextBox();
            this.txtNum = new FormatTextBox();
            this.txtPrice = new FormatTextBox();
            this.txtProduct = new FormatTextBox();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 180);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.Size = new System.Drawing.Size(487, 70);
            this.pnlButtonBar.TabIndex = 5;
            this.pnlButtonBar.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DlgAddTBOrder_MouseClick);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(134, 6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(218, 58);
            this.flowLayoutPanel1.TabIndex = 0;
            this.flowLayoutPanel1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DlgAddTBOrder_MouseClick);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(10, 10);
            this.btnOK.Margin = new System.Windows.Forms.Padding(10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(89, 38);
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
            this.btnCancel.Location = new System.Drawing.Point(119, 10);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 38);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(6, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(62, 12);
            this.label2.TabIndex = 7;
            this.label2.Text = "选择产品";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label2.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DlgAddTBOrder_MouseClick);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_search_161;
            this.pictureBox1.Location = new System.Drawing.Point(448, 14);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.TabIndex = 9;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DlgAddTBOrder_MouseClick);
            // 
            // lvProduct
            // 
            this.lvProduct.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvProduct.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colCode,
            this.colPName,
            this.colPModel,
            this.colPStocks});
            this.lvProduct.FullRowSelect = true;
            this.lvProduct.GridLines = true;
            this.lvProduct.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvProduct.Location = new System.Drawing.Point(74, 34);
            this.lvProduct.MultiSelect = false;
            this.lvProduct.Name = "lvProduct";
            this.lvProduct.ShowGroups = false;
            this.lvProduct.Size = new System.Drawing.Size(393, 140);
            this.lvProduct.TabIndex = 8;
            this.lvProduct.UseCompatibleStateImageBehavior = false;
            this.lvProduct.View = System.Windows.Forms.View.Details;
            this.lvProduct.Visible = false;
            this.lvProduct.Leave += new System.EventHandler(this.lvProduct_Leave);
            this.lvProduct.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.lvProduct_PreviewKeyDown);
            this.lvProduct.Click += new System.EventHandler(this.lvProduct_Click);
            // 
            // colCode
            // 
            this.colCode.Text = "编号";
            this.colCode.Width = 70;
            // 
            // colPName
            // 
            this.colPName.Text = "产品名称";
            this.colPName.Width = 240;
            // 
            // colPModel
            // 
            this.colPModel.Text = "型号";
            this.colPModel.Width = 0;
            // 
            // colPStocks
            // 
            this.colPStocks.Text = "库存";
            this.colPStocks.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(6, 70);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(62, 12);
            this.label1.TabIndex = 7;
            this.label1.Text = "单价";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DlgAddTBOrder_MouseClick);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(6, 98);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(62, 12);
            this.label3.TabIndex = 7;
            this.label3.Text = "数量";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label3.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DlgAddTBOrder_MouseClick);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(6, 126);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(62, 12);
            this.label4.TabIndex = 7;
            this.label4.Text = "折后金额";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label4.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DlgAddTBOrder_MouseClick);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(6, 43);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(62, 12);
            this.label5.TabIndex = 7;
            this.label5.Text = "规格属性";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label5.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DlgAddTBOrder_MouseClick);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.Maroon;
            this.label6.Location = new System.Drawing.Point(43, 162);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(413, 12);
            this.label6.TabIndex = 10;
            this.label6.Text = "说明：这里只是为打单和出库而临时添加的本地商品，并不影响店铺上的订单";
            this.label6.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DlgAddTBOrder_MouseClick);
            // 
            // cmbSpecProps
            // 
            this.cmbSpecProps.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSpecProps.FormattingEnabled = true;
            this.cmbSpecProps.Location = new System.Drawing.Point(74, 39);
            this.cmbSpecProps.Name = "cmbSpecProps";
            this.cmbSpecProps.Size = new System.Drawing.Size(258, 20);
            this.cmbSpecProps.TabIndex = 11;
            this.cmbSpecProps.SelectedIndexChanged += new System.EventHandler(this.cmbSpecProps_SelectedIndexChanged);
            // 
            // txtMoney
            // 
            this.txtMoney.BackColor = System.Drawing.Color.Linen;
            this.txtMoney.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtMoney.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtMoney.Location = new System.Drawing.Point(74, 122);
            this.txtMoney.Match = "num";
            this.txtMoney.MatchMessage = "格式错误，请重输";
            this.txtMoney.MaxLength = 128;
            this.txtMoney.MustInput = true;
            this.txtMoney.Name = "txtMoney";
            this.txtMoney.NoInputMessage = "请输入";
            this.txtMoney.Size = new System.Drawing.Size(82, 21);
            this.txtMoney.TabIndex = 6;
            this.txtMoney.Text = "0";
            this.txtMoney.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DlgAddTBOrder_MouseClick);
            // 
            // txtNum
            // 
            this.txtNum.BackColor = System.Drawing.Color.Linen;
            this.txtNum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtNum.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtNum.Location = new System.Drawing.Point(74, 94);
            this.txtNum.Match = "num";
            this.txtNum.MatchMessage = "格式错误，请重输";
            this.txtNum.MaxLength = 128;
            this.txtNum.MustInput = true;
            this.txtNum.Name = "txtNum";
            this.txtNum.NoInputMessage = "请输入";
            this.txtNum.Size = new System.Drawing.Size(82, 21);
            this.txtNum.TabIndex = 6;
            this.txtNum.Text = "1";
            this.txtNum.TextChanged += new System.EventHandler(this.txtPrice_TextChanged);
            this.txtNum.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DlgAddTBOrder_MouseClick);
            // 
            // txtPrice
            // 
            this.txtPrice.BackColor = System.Drawing.Color.Linen;
            this.txtPrice.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPrice.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtPrice.Location = new System.Drawing.Point(74, 66);
            this.txtPrice.Match = "num";
            this.txtPrice.MatchMessage = "格式错误，请重输";
            this.txtPrice.MaxLength = 128;
            this.txtPrice.MustInput = true;
            this.txtPrice.Name = "txtPrice";
            this.txtPrice.NoInputMessage = "请输入";
            this.txtPrice.Size = new System.Drawing.Size(82, 21);
            this.txtPrice.TabIndex = 6;
            this.txtPrice.Text = "0";
            this.txtPrice.TextChanged += new System.EventHandler(this.txtPrice_TextChanged);
            this.txtPrice.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DlgAddTBOrder_MouseClick);
            // 
            // txtProduct
            // 
            this.txtProduct.BackColor = System.Drawing.Color.Linen;
            this.txtProduct.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtProduct.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtProduct.Location = new System.Drawing.Point(74, 12);
            this.txtProduct.Match = "";
            this.txtProduct.MatchMessage = "格式错误，请重输";
            this.txtProduct.MaxLength = 128;
            this.txtProduct.MustInput = true;
            this.txtProduct.Name = "txtProduct";
            this.txtProduct.NoInputMessage = "请选择商品";
            this.txtProduct.Size = new System.Drawing.Size(393, 21);
            this.txtProduct.TabIndex = 0;
            this.txtProduct.TextChanged += new System.EventHandler(this.txtProduct_TextChanged);
            this.txtProduct.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtProduct_KeyDown);
            this.txtProduct.Leave += new System.EventHandler(this.txtProduct_Leave);
            this.txtProduct.Enter += new System.EventHandler(this.txtProduct_Enter);
            // 
            // DlgAddTBOrder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(487, 250);
            this.Controls.Add(this.lvProduct);
            this.Controls.Add(this.cmbSpecProps);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.txtMoney);
            this.Controls.Add(this.txtNum);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtPrice);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtProduct);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.pnlButtonBar);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgAddTBOrder";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "添加商品";
            this.Load += new System.EventHandler(this.DlgAddTBOrder_Load);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DlgAddTBOrder_MouseClick);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// 界面加载时将传入的订单内容显示在窗口上
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DlgAddTBOrder_Load(object sender, EventArgs e)
        {
            // Prefill runs only when an Order with an item id was supplied; int.Parse throws a
            // FormatException for an Iid that is not numeric.
            if (Order != null && !string.IsNullOrEmpty(order.Iid))
            {
                Product product = AppCache.GetProduct(int.Parse(Order.Iid));
                if (product != null)
                {
                    // SelectedProduct overwrites the price with the product's Price1 and rebinds
                    // the spec combo, so the stored order values must be applied after it, not
                    // before.
                    this.SelectedProduct(product);
                    this.txtPrice.Text = Order.Price;
                    // Setting the quantity fires txtPrice_TextChanged and recomputes the total,
                    // which is why the stored TotalFee is written on the next line.
                    this.txtNum.Text = Order.Num.ToString();
                    this.txtMoney.Text = Order.TotalFee;
                    if (Utility.EnableSkuMode)
                    {
                        if (!string.IsNullOrEmpty(Order.OuterSkuId))
                        {
                            // In SKU mode the combo's ValueMember is SkuCode, so this picks the
                            // SKU whose code equals the stored OuterSkuId; if none matches, the
                            // selection made by BindSkus stays.
                            this.cmbSpecProps.SelectedValue = Order.OuterSkuId;
                            // The selection sets the SKU price, so the stored price and total are
                            // set again afterwards.
                            this.txtPrice.Text = Order.Price;
                            this.txtMoney.Text = Order.TotalFee;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(Order.SkuPropertiesName))
                        {
                            // Non-SKU mode stores the combo's SelectedValue into SkuPropertiesName
                            // on OK, so setting it back here reselects the same combination.
                            this.cmbSpecProps.SelectedValue = Order.SkuPropertiesName;
                        }
                    }
                }
            }
        }

        #region 确定取消按钮
        /// <summary>
        /// 利用录入的信息，构造订单数据，退出界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Tag is null whenever the text was edited after the last pick, so free text that was
            // never confirmed from the list is rejected.
            if (txtProduct.Text.Length <= 0 || txtProduct.Tag == null)
            {
                Utility.ShowToolTip(this, "请选择产品", ToolTipIcon.Warning);
                return;
            }
            // The three numeric fields are checked in order, and the first one that fails stops
            // the save.
            if (!txtPrice.Validate()) return;
            if (!txtNum.Validate()) return;
            if (!txtMoney.Validate()) return;

            // Tag is only ever set by SelectedProduct, so after the check above this cast yields
            // the chosen Product.
            Product p = txtProduct.Tag as Product;
            // A new Order replaces any prefilled one; fields not assigned below keep their
            // defaults rather than the prefilled values.
            order = new Order();
            order.OuterIid = p.Code;
            order.Title = p.Name;
            order.PicPath = Utility.HttpServerAddress.Replace("do.aspx", "images/icon_add.png");
            // The text is round-tripped through ParseDouble so that the stored string is in
            // numeric form, e.g. "12.50" is stored as "12.5".
            order.Price = Utility.ParseDouble(txtPrice.Text).ToString();
            // The cast to long truncates any fractional quantity: "2.7" becomes 2.
            order.Num = (long)Utility.ParseDouble(txtNum.Text);
            order.TotalFee = Utility.ParseDouble(txtMoney.Text).ToString();
            order.Payment = order.TotalFee;
            order.DiscountFee = "0";

            // AdjustFee records the gap between the entered total and price × quantity, e.g. price
            // 10, quantity 3, total 25 gives -5. It uses the untruncated quantity text.
            order.AdjustFee = (Utility.ParseDouble(txtMoney.Text) - Utility.ParseDouble(txtPrice.Text) * Utility.ParseDouble(txtNum.Text)).ToString();
            // Iid carries the local product's ItemId, which is what the Load handler parses back
            // when the dialog is reopened with this order.
            order.Iid = p.ItemId.ToString();
            order.NumIid = 0;

            // These are exposed as properties so the caller can act on them alongside the returned
            // Order.
            this.IsComponent = p.IsComponent;
            this.Shelf = p.Shelf;
            // With no spec selected (the product has no specs or SKUs), the SKU fields of the
            // order stay unset.
            if (this.cmbSpecProps.SelectedItem != null)
            {
                if (Utility.EnableSkuMode)
                {
                    // In SKU mode the combo is bound to product.SkuItems by BindSkus, so the
                    // selected item is a SkuItem.
                    SkuItem skuItem = this.cmbSpecProps.SelectedItem as SkuItem;
                    order.SkuId = skuItem.SkuId.ToString();
                    order.OuterSkuId = skuItem.SkuCode;
                    order.SkuPropertiesName = skuItem.SkuName;
                    if (!string.IsNullOrEmpty(skuItem.Shelf))
                    {
                        this.Shelf = skuItem.Shelf;
                    }
                }
                else
                {
                    // In non-SKU mode the combo yields the selected Option's Value, and that same
                    // string serves as both properties name and SkuId.
                    order.SkuPropertiesName = (string)this.cmbSpecProps.SelectedValue;
                    order.SkuId = order.SkuPropertiesName;
                }
            }

            order.RefundStatus = "NO_REFUND";
            // Assigning DialogResult closes the modal dialog and returns OK to ShowDialog.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// 取消操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The button's designer DialogResult is already Cancel; setting it here as well ends
            // the dialog the same way.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
        #endregion

        #region 产品的选择
        /// <summary>
        /// 根据产品编号和产品名称索引产品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtProduct_TextChanged(object sender, EventArgs e)
        {
            // Any edit drops the current pick. SelectedProduct detaches this handler while it sets
            // the text, so its own update does not clear the Tag.
            txtProduct.Tag = null;
            // At 6 or more characters the list takes focus with its first row selected (via
            // SearchProduct), and focus is then handed back so typing can continue.
            if (txtProduct.Text.Length >= 6)
            {
                SearchProduct();
                ActiveControl = txtProduct;
            }
            else
            {
                // A non-null but empty result still shows the list, with only its header row,
                // because BindProdictList makes it visible regardless of the count.
                List<Product> list = AppCache.FindProducts(txtProduct.Text.ToLower(), 2, 500);
                if (list != null)
                {
                    BindProdictList(list, false);
                }
                else
                {
                    // The list is hidden only when the lookup returns null.
                    lvProduct.Visible = false;
                }
            }
        }

        /// <summary>
        /// On entering the box with no product picked and the list hidden, rerunning the filter for
        /// the current text brings the list back.
        /// </summary>
        private void txtProduct_Enter(object sender, EventArgs e)
        {
            Utility.WriteLine("txtProduct_Enter");
            if (txtProduct.Tag == null)
            {
                if (!lvProduct.Visible)
                {
                    txtProduct_TextChanged(sender, e);
                }
            }
        }

        /// <summary>
        /// 查询产品列表
        /// </summary>
        private void SearchProduct()
        {
            // The same lookup as the short-text path; a null or empty result clears and hides the
            // list.
            List<Product> list = AppCache.FindProducts(txtProduct.Text.ToLower(), 2, 500);
            if (list != null && list.Count > 0)
            {
                BindProdictList(list, true);
            }
            else
            {
                lvProduct.Items.Clear();
                lvProduct.Visible = false;
            }
        }

        /// <summary>
        /// 将产品列表绑定到显示控件
        /// </summary>
        /// <param name="list"></param>
        /// <param name="foucs"></param>
        private void BindProdictList(List<Product> list, bool foucs)
        {
            // Rows are rebuilt from scratch; each row keeps its Product in Tag, which the
            // selection handlers read back.
            lvProduct.Items.Clear();
            lvProduct.Visible = true;
            foreach (Product p in list)
            {
                ListViewItem li = new ListViewItem(new string[] { p.Code, p.Name, p.Model, p.CurrStock.ToString() });
                li.Name = "item_" + p.ItemId;
                li.Tag = p;
                lvProduct.Items.Add(li);
            }

            //动态调整高度，最多“显示5个”
            int count = list.Count > 5 ? 5 : list.Count;
            lvProduct.Height = 25 +  (count * 24);
            // Selecting Items[0] requires a non-empty list; SearchProduct passes true only when
            // there is at least one result.
            if (foucs)
            {
                this.ActiveControl = lvProduct;
                lvProduct.Items[0].Selected = true;
            }
        }
        #endregion

        #region 输入按键的处理
        /// <summary>
        /// Enter键：如果列表存在，而且仅仅有一行，则自动选中。<br/>
        /// 下箭头键：如果列表存在，则进入列表选择状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtProduct_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter auto-picks only when exactly one row is listed; zero rows, several rows, or a
            // hidden list all show the "no related product" message.
            if (e.KeyCode == Keys.Return)
            {
                //按Enter键：
                //如果只有一个条目，则直接选择
                //否则，就提示没有相关的产品
                if (lvProduct.Visible && lvProduct.Items.Count == 1)
                {
                    this.SelectedProduct(lvProduct.Items[0].Tag as Product);
                }
                else
                {
                    MessageBox.Show("没有“" + this.txtProduct.Text + "”相关的产品");
                }
            }
            else if (e.KeyCode == Keys.Down)
            {
                //按下箭头键，定位到列表中去
                if (lvProduct.Visible && lvProduct.Items.Count > 0)
                {
                    this.ActiveControl = lvProduct;
                    lvProduct.Items[0].Selected = true;
                }
            }
        }

        /// <summary>
        /// 选择了一个产品
        /// </summary>
        /// <param name="product"></param>
        private void SelectedProduct(Product product)
        {
            // The handler is detached around the text update so txtProduct_TextChanged does not
            // clear the Tag or reopen the list.
            txtProduct.TextChanged -= new EventHandler(txtProduct_TextChanged);
            txtProduct.Text = product.Name;
            txtProduct.Tag = product;
            // The old spec choices are cleared first; if the new product has none, the combo stays
            // empty and OK leaves the SKU fields unset.
            cmbSpecProps.DataSource = null;
            txtProduct.TextChanged += new EventHandler(txtProduct_TextChanged);
            // Setting the price fires txtPrice_TextChanged, so the total becomes Price1 × the
            // current quantity.
            txtPrice.Text = product.Price1.ToString();

            // In non-SKU mode the sale properties are parsed on first use and kept on the product,
            // so a later pick of the same product skips parsing.
            if (!Utility.EnableSkuMode && product.SalePropsValidOptions == null)
            {
                Utility.ParseSaleProps(product);
            }
            this.lvProduct.Visible = false;
            // Only the source that matches the current mode is bound; a product without it leaves
            // the combo cleared.
            if ((Utility.EnableSkuMode && product.SkuItems != null) || (!Utility.EnableSkuMode && product.SalePropsValidOptions != null))
            {
                if (Utility.EnableSkuMode)
                {
                    this.BindSkus(product);
                }
                else
                {
                    this.BindSpecProps(product);
                }
            }
        }

        /// <summary>
        /// 绑定产品的规格属性
        /// </summary>
        /// <param name="product"></param>
        private void BindSpecProps(Product product)
        {
            if (product == null) return;
            if (product.SalePropsValidOptions == null) return;
            //将当前数据源（一个字典对象）按照规格属性的不同组合进行平铺为列表
            List<Option> ops = TileSaleProps(product.SalePropsValidOptions);
            // The tiled options become the combo's items; the combo displays each Option's Text
            // and yields its Value as SelectedValue.
            cmbSpecProps.DataSource = ops;
            cmbSpecProps.DisplayMember = "Text";
            cmbSpecProps.ValueMember = "Value";
            if (ops.Count > 0)
            {
                // Preselects the first combination. In non-SKU mode the selection-change handler
                // does nothing, so the price is not affected.
                cmbSpecProps.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 库存SKU项绑定到界面上
        /// </summary>
        /// <param name="product"></param>
        private void BindSkus(Product product)
        {
            if (product == null) return;
            if (product.SkuItems == null || product.SkuItems.Count <= 0) return;

            // Display shows SkuName, and SelectedValue yields SkuCode, which is what the Load
            // handler matches against OuterSkuId.
            cmbSpecProps.DataSource = product.SkuItems;
            cmbSpecProps.DisplayMember = "SkuName";
            cmbSpecProps.ValueMember = "SkuCode";
            if (product.SkuItems.Count > 0)
            {
                // Selecting index 0 fires cmbSpecProps_SelectedIndexChanged, which replaces the
                // product price with the first SKU's Price1.
                cmbSpecProps.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 产品编号失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtProduct_Leave(object sender, EventArgs e)
        {
            // Keeps the list open when focus left the box for the list itself, for example via the
            // Down arrow or a search that focused it.
            if (ActiveControl != lvProduct)
            {
                lvProduct.Visible = false;
            }
        }
        #endregion

        #region 产品列表

        /// <summary>
        /// Enter键：选定当前的选择列表<br/>
        /// ↑上箭头键：如果已经选定第一行，则返回到输入产品编号。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lvProduct_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter confirms the highlighted row; with nothing highlighted the key is ignored.
                if (lvProduct.SelectedIndices.Count > 0)
                {
                    Product p = lvProduct.SelectedItems[0].Tag as Product;
                    lvProduct.Visible = false;
                    this.SelectedProduct(p);
                }
            }
            else if (e.KeyCode == Keys.Up)
            {
                //如果选择的有条目，当前是第一条，则返回到商品编码输入
                if (lvProduct.SelectedIndices.Count > 0 && lvProduct.SelectedIndices[0] == 0)
                {
                    this.ActiveControl = txtProduct;
                    txtProduct.Focus();
                }
            }
        }

        /// <summary>
        /// 产品列表被单击，选择当前的产品。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lvProduct_Click(object sender, EventArgs e)
        {
            // A click that lands on a row selects it first, so the click also confirms that
            // product.
            if (lvProduct.SelectedIndices.Count > 0)
            {
                Product p = lvProduct.SelectedItems[0].Tag as Product;
                lvProduct.Visible = false;
                this.SelectedProduct(p);
            }
        }

        /// <summary>
        /// 产品列表失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lvProduct_Leave(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// 单击鼠标去掉“产品列表”的显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DlgAddTBOrder_MouseClick(object sender, MouseEventArgs e)
        {
            // Wired to the form and most passive controls, so clicking anywhere outside the list
            // closes it.
            Utility.WriteLine("DlgAddTBOrder_MouseClick");
            lvProduct.Visible = false;
        }


        /// <summary>
        /// 选择一组规格属性组合时，也自动填写对应的价格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbSpecProps_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only SKU mode carries per-SKU prices; setting the price also recomputes the total
            // through txtPrice_TextChanged.
            if (Utility.EnableSkuMode && cmbSpecProps.SelectedItem != null)
            {
                SkuItem skuItem = cmbSpecProps.SelectedItem as SkuItem;
                txtPrice.Text = skuItem.Price1.ToString();
            }
        }

        /// <summary>
        /// 自动拼接规格属性
        /// </summary>
        /// <param name="optionSet"></param>
        /// <returns></returns>
        private List<Option> TileSaleProps(Dictionary<string, List<Option>> optionSet)
        {
            // Builds every combination (cartesian product) of the per-key option lists for 1 to 5
            // keys, taking keys in dictionary enumeration order. For example, {color:[red,blue],
            // size:[S,M]} with format 0 gives 4 entries, the first with text "color:red;size:S"
            // and value "red S".
            if (optionSet == null) return null;
            List<Option> ops = new List<Option>();
            // An empty dictionary yields an empty list. BindSpecProps checks for null before
            // calling, so the null return is not reached from there.
            if (optionSet.Count <= 0) return ops;
            if (optionSet.Count == 1)
            {
                foreach (string key in optionSet.Keys)
                {
                    foreach (Option item in optionSet[key])
                    {
                        //没有格式的属性格式
                        if (this.PropertiesFormat == 0)
                        {
                            // With a single key the value is just the option text, e.g. text
                            // "color:red" and value "red".
                            ops.Add(new Option(string.Format("{0}:{1}", key, item.Text), item.Text));
                        }
                        else
                        {
                            ops.Add(new Option(string.Format("{0}=\"{1}\"", key, item.Text), item.Text));
                        }
                    }
                }
            }
            else if (optionSet.Count == 2)
            {
                // Keys are copied into an array in enumeration order, and that order fixes the
                // order of the parts in both the text and the value.
                string[] keys = new string[2];
                int index = 0;
                foreach (string key in optionSet.Keys)
                {
                    keys[index++] = key;
                }
                List<Option> ops1 = optionSet[keys[0]];
                List<Option> ops2 = optionSet[keys[1]];

                foreach (Option op1 in ops1)
                {
                    foreach (Option op2 in ops2)
                    {
                        //空的属性格式
                        if (this.PropertiesFormat == 0)
                        {
                            ops.Add(new Option(string.Format("{0}:{1};{2}:{3}", keys[0], op1.Text, keys[1], op2.Text), string.Format("{0} {1}", op1.Text, op2.Text)));
                        }
                        else
                        {
                            // The non-zero format gives text such as color="red",size="S" for the
                            // same value "red S".
                            ops.Add(new Option(string.Format("{0}=\"{1}\",{2}=\"{3}\"", keys[0], op1.Text, keys[1], op2.Text), string.Format("{0} {1}", op1.Text, op2.Text)));
                        }
                    }
                }
            }
            else if (optionSet.Count == 3)
            {
                // Three keys give |ops1| × |ops2| × |ops3| entries, e.g. 2 × 3 × 2 = 12.
                string[] keys = new string[3];
                int index = 0;
                foreach (string key in optionSet.Keys)
                {
                    keys[index++] = key;
                }
                List<Option> ops1 = optionSet[keys[0]];
                List<Option> ops2 = optionSet[keys[1]];
                List<Option> ops3 = optionSet[keys[2]];

                foreach (Option op1 in ops1)
                {
                    foreach (Option op2 in ops2)
                    {
                        foreach (Option op3 in ops3)
                        {
                            //没有格式的属性格式字符串情况下
                            if (this.PropertiesFormat == 0)
                            {
                                ops.Add(new Option(string.Format("{0}:{1};{2}:{3};{4}:{5}", keys[0], op1.Text, keys[1], op2.Text, keys[2], op3.Text), string.Format("{0} {1} {2}", op1.Text, op2.Text, op3.Text)));
                            }
                            else
                            {
                                ops.Add(new Option(string.Format("{0}=\"{1}\",{2}=\"{3}\",{4}=\"{5}\"", keys[0], op1.Text, keys[1], op2.Text, keys[2], op3.Text), string.Format("{0} {1} {2}", op1.Text, op2.Text, op3.Text)));
                            }
                        }
                    }
                }
            }
            else if (optionSet.Count == 4)
            {
                // Four keys nest one more loop; the value joins the four option texts with spaces.
                string[] keys = new string[4];
                int index = 0;
                foreach (string key in optionSet.Keys)
                {
                    keys[index++] = key;
                }

                List<Option> ops1 = optionSet[keys[0]];
                List<Option> ops2 = optionSet[keys[1]];
                List<Option> ops3 = optionSet[keys[2]];
                List<Option> ops4 = optionSet[keys[3]];

                foreach (Option op1 in ops1)
                {
                    foreach (Option op2 in ops2)
                    {
                        foreach (Option op3 in ops3)
                        {
                            foreach (Option op4 in ops4)
                            {
                                if (this.PropertiesFormat == 0)
                                {
                                    ops.Add(new Option(string.Format("{0}:{1};{2}:{3};{4}:{5};{6}:{7}", keys[0], op1.Text, keys[1], op2.Text, keys[2], op3.Text, keys[3], op4.Text),
                                        string.Format("{0} {1} {2} {3}", op1.Text, op2.Text, op3.Text, op4.Text)));
                                }
                                else
                                {
                                    ops.Add(new Option(string.Format("{0}=\"{1}\",{2}=\"{3}\",{4}=\"{5}\",{6}=\"{7}\"", keys[0], op1.Text, keys[1], op2.Text, keys[2], op3.Text, keys[3], op4.Text),
                                        string.Format("{0} {1} {2} {3}", op1.Text, op2.Text, op3.Text, op4.Text)));
                                }
                            }
                        }
                    }
                }
            }
            else if (optionSet.Count == 5)
            {
                // Five keys is the deepest case handled.
                string[] keys = new string[5];
                int index = 0;
                foreach (string key in optionSet.Keys)
                {
                    keys[index++] = key;
                }

                List<Option> ops1 = optionSet[keys[0]];
                List<Option> ops2 = optionSet[keys[1]];
                List<Option> ops3 = optionSet[keys[2]];
                List<Option> ops4 = optionSet[keys[3]];
                List<Option> ops5 = optionSet[keys[4]];

                foreach (Option op1 in ops1)
                {
                    foreach (Option op2 in ops2)
                    {
                        foreach (Option op3 in ops3)
                        {
                            foreach (Option op4 in ops4)
                            {
                                foreach (Option op5 in ops5)
                                {
                                    if (this.PropertiesFormat == 0)
                                    {
                                        ops.Add(new Option(string.Format("{0}:{1};{2}:{3};{4}:{5};{6}:{7};{8}:{9}", keys[0], op1.Text, keys[1], op2.Text, keys[2], op3.Text, keys[3], op4.Text, keys[4], op5.Text),
                                            string.Format("{0} {1} {2} {3} {4}", op1.Text, op2.Text, op3.Text, op4.Text, op5.Text)));
                                    }
                                    else
                                    {
                                        ops.Add(new Option(string.Format("{0}=\"{1}\",{2}=\"{3}\",{4}=\"{5}\",{6}=\"{7}\",{8}=\"{9}\"", keys[0], op1.Text, keys[1], op2.Text, keys[2], op3.Text, keys[3], op4.Text, keys[4], op5.Text),
                                            string.Format("{0} {1} {2} {3} {4}", op1.Text, op2.Text, op3.Text, op4.Text, op5.Text)));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // A dictionary with more than 5 keys matches no branch and returns an empty list,
            // which leaves the spec combo empty.
            return ops;
        }

        /// <summary>
        /// 售价变化的时候，自动计算总价
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPrice_TextChanged(object sender, EventArgs e)
        {
            // Total = price × quantity rounded to 2 places, e.g. 19.99 × 3 = 59.97. Any manual
            // total is overwritten whenever the price or quantity changes.
            txtMoney.Text = Math.Round(Utility.ParseDouble(txtPrice.Text) * Utility.ParseDouble(txtNum.Text), 2).ToString();
        }

    }
}
