/*
 * A row control for one returned item and an optional replacement, with an action of 0 (refund), 1
 * (replace) or 2 (scrap). On Load, the action picks a radio button, then BindRefundItem and
 * BindReplaceItem fill the labels from refundItem and replaceItem. The edit and choose buttons
 * open DlgAddTBOrder, build a fresh RefundReplaceItem from its Order, rebind, and raise
 * DataChanged. The delete button only raises DeleteRow, so the owner must remove the row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Top.Api.Domain;

namespace Evmenia.DranoNo.Windows.WinForms.MyControl
{   
    /*
     * 此类为换货商品添加项目
     * 自定义控件，包含一个退货商品，一个换货商品，以及对它们的操作（编辑，删除，设置为退货，设置为换货，设置为报废）
     * */

    public partial class ReplaceGoodsRow : UserControl
    {
        #region 委托和事件

        /// <summary>
        /// 数据修改时的事件委托
        /// </summary>
        /// <param name="sender"></param>
        public delegate void OnDataChanged(object sender, ReplaceGoodsRow ctl);

        /// <summary>
        /// 删除行时的事件委托
        /// </summary>
        /// <param name="sender"></param>
        public delegate void OnDeleteRow(object sender, ReplaceGoodsRow ctl);
        #endregion

        #region 变量
        /// <summary>
        /// Null means there is no returned item, and then editing and choosing a replacement are
        /// disabled.
        /// </summary>
        private RefundReplaceItem refundItem;
        private RefundReplaceItem replaceItem;
        /// <summary>
        /// Holds 0, 1 or 2. It is read by BindReplaceItem and rewritten by the radio handler.
        /// </summary>
        private int action;

        #endregion

        #region 构造函数

        public ReplaceGoodsRow()
        {
            InitializeComponent();
        }
        #endregion

        #region 属性
        /// <summary>
        /// 退款商品
        /// </summary>
        public RefundReplaceItem RefundItem
        {
            get { return refundItem; }
            set { refundItem = value; }
        }

        /// <summary>
        /// 换货商品
        /// </summary>
        public RefundReplaceItem ReplaceItem
        {
            get { return replaceItem; }
            set { replaceItem = value; }
        }

        /// <summary>
        /// 操作
        /// <para>0：退货 1：换货 2：报废</para>
        /// </summary>
        public int Action
        {
            get { return action; }
            // Setting this does not update the radio buttons or labels; the value is only applied
            // in the Load handler.
            set { action = value; }
        }
        #endregion

        #region 事件
        /// <summary>
        /// 删除行事件
        /// </summary>
        public event OnDeleteRow DeleteRow;
        /// <summary>
        /// 数据修改事件
        /// </summary>
        public event OnDataChanged DataChanged;
        #endregion

        #region 初始化
        private void ReplaceGoodsRow_Load(object sender, EventArgs e)
        {
            // Checking a radio button raises CheckedChanged, which rewrites action and rebinds the
            // replacement side. A value outside 0 to 2 checks no button and leaves action as it
            // was set.
            switch (Action)
            {
                case 0:
                    rdoRefund.Checked = true;
                    break;
                case 1:
                    rdoReplace.Checked = true;
                    break;
                case 2:
                    rdoScrap.Checked = true;
                    break;
            }
            // The refund side is bound first because a failed match there forces refund, and
            // checking rdoRefund rebinds the replacement side to hidden before BindReplaceItem
            // runs again.
            BindRefundItem();
            BindReplaceItem();

        }
        #endregion

        #region 数据绑定
        /// <summary>
        /// 绑定商品
        /// </summary>
        private void BindRefundItem()
        {
            //未绑定商品
            if (RefundItem == null)
            {
                labRefundName.Visible = false;
                labRefundAttr.Visible = false;
                labRefundNum.Visible = false;
                //前台如果不存在 退货商品，使其无法换货。
                btnReplace.Enabled = false;
                btnEdit.Enabled = false;
            }
            else//已绑定商品
            {
                labRefundName.Visible = true;
                labRefundAttr.Visible = true;
                labRefundNum.Visible = true;

                //存在 退货商品，允许换货。
                btnReplace.Enabled = true;
                btnEdit.Enabled = true;

                labRefundName.Text = RefundItem.Name;
                string sku = RefundItem.SkuName;
                // With SKU mode off, the raw SkuName is parsed into properties and shown through
                // ToShortSpecText instead of as stored.
                if (!Utility.EnableSkuMode)
                    sku = ToShortSpecText(DlgSelectProps.ParsePropFromString(RefundItem.SkuName));

                labRefundAttr.Text = string.Format("{0}    {1}", RefundItem.Code, sku);
                labRefundNum.Text = string.Format("单价：{0}    数量：{1}    金额：{2}", RefundItem.Price, RefundItem.Num, RefundItem.DiscountMoney);
                // Actions stay open only for a matched product: an ItemId above 0 and no failure
                // text. Otherwise refund is forced, and the error label, which sits over the
                // replacement area, shows the reason.
                if (RefundItem.ItemId > 0 && string.IsNullOrEmpty(RefundItem.MatchFaild))
                {
                    grpAction.Enabled = true;
                    labError.Visible = false;
                }
                else//匹配产品失败，只能退货。
                {
                    grpAction.Enabled = false;
                    rdoRefund.Checked = true;
                    labError.Visible = true;
                    labError.Text = "匹配产品失败：" + RefundItem.MatchFaild;

                }
            }

        }

        /// <summary>
        /// 简短显示商品的属性
        /// </summary>
        /// <param name="props"></param>
        /// <returns></returns>
        public static string ToShortSpecText(List<Prop> props)
        {
            // Null input gives null, and an empty list gives an empty string. Only property values
            // are kept, separated by single spaces, so values "A" and "B" give "A B".
            if (props != null)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (Prop prop in props)
                {
                    if (sb.Length > 0)
                        sb.Append(" ");
                    sb.Append(prop.Value);
                }
                return sb.ToString();
            }
            return null;
        }

        /// <summary>
        /// 绑定替换商品
        /// </summary>
        private void BindReplaceItem()
        {
            // Both controls are hidden first so each call starts from the same state. With action
            // 0 nothing is shown, but replaceItem is kept and reappears when the action switches
            // back to 1 or 2.
            pnlReplace.Visible = false;
            btnReplace.Visible = false;

            if (action == 1 || action == 2)
            {
                if (ReplaceItem != null)
                {
                    pnlReplace.Visible = true;

                    labReplaceName.Text = "[换]" + ReplaceItem.Name;
                    string sku = ReplaceItem.SkuName;
                    if (!Utility.EnableSkuMode)
                        sku = ToShortSpecText(DlgSelectProps.ParsePropFromString(ReplaceItem.SkuName));
                    labReplaceAttr.Text = string.Format("{0}    {1}", ReplaceItem.Code, sku);
                    labReplaceNum.Text = string.Format("单价：{0}    数量：{1}    金额：{2}", ReplaceItem.Price, ReplaceItem.Num, ReplaceItem.DiscountMoney);
                }
                else
                {
                    // There is no replacement yet, so the choose button is shown. It can still be
                    // disabled by BindRefundItem when there is no returned item.
                    btnReplace.Visible = true;
                }

            }
        }
        #endregion

        #region 操作
        private void btnDel_Click(object sender, EventArgs e)
        {
            // The sender is the delete button and ctl is this row; the row does not remove itself.
            if (DeleteRow != null)
                DeleteRow(btnDel, this);
        }

        private void btnReplace_Click(object sender, EventArgs e)
        {
            DlgAddTBOrder dlg = new DlgAddTBOrder();
            dlg.PropertiesFormat = 1;
            // Only an OK result with a non-null Order changes anything; cancelling keeps the
            // current replacement.
            if (dlg.ShowDialog(this).Equals(DialogResult.OK) && dlg.Order != null)
            {
                ReplaceItem = new RefundReplaceItem();
                ReplaceItem.Code = dlg.Order.OuterIid;
                ReplaceItem.Name = dlg.Order.Title;
                ReplaceItem.Price = Utility.ParseDouble(dlg.Order.Price);
                ReplaceItem.Num = dlg.Order.Num;
                ReplaceItem.DiscountMoney = Utility.ParseDouble(dlg.Order.TotalFee);
                // int.Parse throws when Iid is empty or not an integer.
                ReplaceItem.ItemId = int.Parse(dlg.Order.Iid);
                ReplaceItem.SkuCode = dlg.Order.OuterSkuId;
                ReplaceItem.SkuName = dlg.Order.SkuPropertiesName;
                ReplaceItem.Shelf = dlg.Shelf;
                ReplaceItem.IsComponent = dlg.IsComponent;
                // The labels are rebound before DataChanged is raised, so handlers run after the
                // row already shows the new replacement.
                BindReplaceItem();

                if (DataChanged != null) DataChanged(btnReplace, this);
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            DlgAddTBOrder dlg = new DlgAddTBOrder();
            dlg.PropertiesFormat = 1;
            //初始化
            dlg.Order = new Order();
            dlg.Order.Iid = RefundItem.ItemId.ToString();
            dlg.Order.OuterIid = RefundItem.Code;
            dlg.Order.OuterSkuId = RefundItem.SkuCode;
            dlg.Order.SkuPropertiesName = RefundItem.SkuName;
            dlg.Order.Num = (long)RefundItem.Num;
            dlg.Order.Price = RefundItem.Price.ToString();
            dlg.Order.TotalFee = RefundItem.DiscountMoney.ToString();

            if (dlg.ShowDialog(this).Equals(DialogResult.OK) && dlg.Order != null)
            {
                // A new item replaces the old one, so fields not copied below, such as MatchFaild,
                // are not carried over. BindRefundItem then re-checks the match state from ItemId
                // and MatchFaild.
                RefundItem = new RefundReplaceItem();
                RefundItem.Code = dlg.Order.OuterIid;
                RefundItem.Name = dlg.Order.Title;
                RefundItem.Price = Utility.ParseDouble(dlg.Order.Price);
                RefundItem.Num = dlg.Order.Num;
                RefundItem.DiscountMoney = Utility.ParseDouble(dlg.Order.TotalFee);
                RefundItem.ItemId = int.Parse(dlg.Order.Iid);
                RefundItem.SkuCode = dlg.Order.OuterSkuId;
                RefundItem.SkuName = dlg.Order.SkuPropertiesName;
                RefundItem.Shelf = dlg.Shelf;
                RefundItem.IsComponent = dlg.IsComponent;
                BindRefundItem();

                if (DataChanged != null) DataChanged(btnEdit, this);
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            // Rebinding with no replacement shows the choose button again when action is 1 or 2.
            ReplaceItem = null;
            BindReplaceItem();
            if (DataChanged != null) DataChanged(btnClear, this);
        }

        /// <summary>
        /// Shared by all three radio buttons. CheckedChanged fires for the button being unchecked
        /// as well as the one being checked, but reading all three buttons gives the same action
        /// either way.
        /// </summary>
        private void rdoRefund_CheckedChanged(object sender, EventArgs e)
        {
            if (rdoRefund.Checked)
                action = 0;
            else if (rdoReplace.Checked)
                action = 1;//替换
            else if (rdoScrap.Checked)
                action = 2;

            BindReplaceItem();
        }
        #endregion

        #region 页面重载
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components is created in the designer part and owns the tooltip.
                if (components != null)
                {
                    components.Dispose();
                }

            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
