/*
 * Shows a dialog for choosing logistics services for an electronic waybill: cash on delivery,
 * payment type, insured value and extra services. The constructor stores a string of available
 * service codes, and Load shows or hides each group on the tab by matching its Tag against those
 * codes, then shrinks the form by the height of what was hidden. Load then fills the controls from
 * Money and, when it is set, the incoming Services. OK builds a fresh Services object from the
 * visible groups only, sets ApplyToAllLine and closes with DialogResult.OK. Callers should set
 * Money and Services before showing the dialog, since Load reads both.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 菜鸟-电子面单物流服务
    /// </summary>
    public partial class DlgWLBSFService : Form
    {
        #region 属性
        private double money;
        /// <summary>
        /// 订单金额
        /// </summary>
        public double Money
        {
            get { return money; }
            set { money = value; }
        }
        /// <summary>
        /// 物流服务配置
        /// </summary>
        public WLBSFServiceConfing Services
        {
            get { return services; }
            set { services = value; }
        }
        #endregion

        #region 字段
        // 是否应用到所有行，用于在打印多行电子面单时应用到所有行
        public bool ApplyToAllLine;
        // 使用到的物流服务
        private WLBSFServiceConfing services;
        /// <summary>
        /// Service codes passed to the constructor; Load matches each control's Tag against this
        /// string through Utility.ExistsString.
        /// </summary>
        private string servicesCodes;
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="servicesCodes">可用的物流服务代码</param>
        public DlgWLBSFService(string servicesCodes)
        {
            // The controls must exist before anything touches them; Load runs only when the form
            // is shown, so servicesCodes is already set by then.
            InitializeComponent();
            this.servicesCodes = servicesCodes;
        }

        #endregion

        #region 事件处理函数

        private void DlgWLBService_Load(object sender, EventArgs e)
        {
            var hiddenControls = new List<Control>();
            // Each separator panel carries the same Tag as the group next to it in the designer,
            // so a group and its spacer are shown or hidden together; for example, separator1 and
            // grpCOD both use SVC-COD.
            foreach (var control in this.tabMain.Controls)
            {
                var c = control as Control;
                // grpOther is decided by its children rather than by its own Tag: each check box
                // in panelOther is matched on its own, and the group stays visible if at least one
                // of them matches.
                if (c.Name.Equals("grpOther"))
                {
                    // 对特定物流服务，要单独处理
                    var anyControlVisisble = false;
                    foreach (var grpControl in panelOther.Controls)
                    {
                        var cGrpControl = grpControl as Control;

                        if (Utility.ExistsString(this.servicesCodes, (string)cGrpControl.Tag))
                        {
                            cGrpControl.Visible = true;
                            anyControlVisisble = true;
                        }
                        else
                        {
                            cGrpControl.Visible = false;
                        }
                    }
                    // @2016-08-27 避免不可用界面，不显示分组
                    if (anyControlVisisble)
                    {
                        grpOther.Visible = true;
                    }
                    else
                    {
                        grpOther.Visible = false;
                        // Only the whole group counts toward the height reduction; hiding single
                        // check boxes inside the flow panel removes no height here.
                        hiddenControls.Add(grpOther);
                    }
                }
                else if (Utility.ExistsString(this.servicesCodes, (string)c.Tag))
                {
                    c.Visible = true;
                }
                else
                {
                    c.Visible = false;
                    hiddenControls.Add(c);
                }
            }

            // 去除无界面结束的区域（通过设置界面Visible）
            foreach (var control in this.tabMain.Controls)
            {
                var c = control as Control;
                if (hiddenControls.Contains(c))
                {
                    // The dialog shrinks by the height of each tab control hidden above.
                    // For example, hiding grpInsure (100) and separator3 (16) takes 116
                    // off the height.
                    this.Height -= c.Height;
                }
            }

            // These are the defaults before Services is applied: the COD box shows the order
            // amount. Checking chkCODUseOrderMoney raises CheckedChanged, which disables
            // txtCodValue.
            this.txtCodValue.Text = this.Money.ToString();
            this.chkCODUseOrderMoney.Checked = true;
            // With no Services, the designer defaults stay: MONTHLY payment is selected, the
            // insured value is 0, and COD and insurance are unchecked.
            if (this.Services != null)
            {
                #region 代收货款
                // 代收货款
                if (this.Services.CODMoney > 0)
                {
                    this.txtCodValue.Text = this.Services.CODMoney.ToString();
                    this.chkCOD.Checked = true;
                }
                // 使用订单金额和自定义金额
                this.chkCODUseOrderMoney.Checked = this.Services.CODUseOrderMoney;
                #endregion

                #region 付款方式
                // 付款方式
                if (this.Services.PaymentType != null)
                {
                    for (int i = 0; i < this.grpPaymentType.Controls.Count; i++)
                    {
                        if (this.grpPaymentType.Controls[i] is RadioButton)
                        {
                            var radioButton = this.grpPaymentType.Controls[i] as RadioButton;

                            // The stored string is compared with each radio button's Tag; if none
                            // matches, the designer's MONTHLY choice stays selected.
                            if (this.Services.PaymentType.Equals(radioButton.Tag))
                            {
                                radioButton.Checked = true;
                                break;
                            }
                        }
                    }
                }
                #endregion

                #region 保价
                // 保价
                if (this.Services.InsureMoney > 0)
                {
                    this.txtInsure.Text = Services.InsureMoney.ToString();
                    this.chkInsure.Checked = true;
                }
                #endregion

                #region 其他服务
                // 重包入户
                this.chkDeliveryHeavy.Checked = this.Services.DeliveryHeavy;
                // 优先送
                this.chkPriorDelivery.Checked = this.Services.PriorDelivery;
                // VIP
                this.chkVIP.Checked = this.Services.VIP;
                // 到付
                this.chkReceiverPay.Checked = this.Services.ReceiverPay;
                #endregion
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // A new object is built on each OK, so every field of a hidden or unchecked group
            // keeps the new object's initial value rather than the value passed in.
            this.Services = new WLBSFServiceConfing();

            #region 代收货款
            // 代收货款
            if (grpCOD.Visible && this.chkCOD.Checked)
            {
                // 使用订单金额和自定义金额
                if (chkCODUseOrderMoney.Checked)
                {
                    // Money is copied as it is, even when it is zero.
                    this.Services.CODMoney = Money;
                    this.Services.CODUseOrderMoney = true;
                }
                else
                {
                    this.Services.CODUseOrderMoney = false;
                    // If validation fails, the handler returns before DialogResult is set, so the
                    // dialog stays open for correction.
                    if (txtCodValue.Validate())
                    {
                        // Only a positive amount is stored: entering 0 leaves CODMoney at its
                        // initial value, while CODUseOrderMoney is still set to false.
                        if (Utility.ParseDouble(this.txtCodValue.Text.Trim()) > 0)
                        {
                            this.Services.CODMoney = Utility.ParseDouble(this.txtCodValue.Text.Trim());
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            #endregion

            #region 付款方式
            // 付款方式
            if (this.grpPaymentType.Visible)
            {
                // Radio buttons in one container are mutually exclusive, so the first checked one
                // found is the only checked one.
                for (int i = 0; i < this.grpPaymentType.Controls.Count; i++)
                {
                    if (this.grpPaymentType.Controls[i] is RadioButton)
                    {
                        var radioButton = this.grpPaymentType.Controls[i] as RadioButton;

                        if (radioButton.Checked)
                        {
                            this.Services.PaymentType = (string)radioButton.Tag;
                            break;
                        }
                    }
                }
            }
            #endregion

            #region 保价
            // 保价
            if (grpInsure.Visible && this.chkInsure.Checked)
            {
                if (this.txtInsure.Validate())
                {
                    // This follows the same rule as COD: "250" stores 250, and "0" stores nothing.
                    if (Utility.ParseDouble(this.txtInsure.Text.Trim()) > 0)
                    {
                        this.Services.InsureMoney = Utility.ParseDouble(this.txtInsure.Text.Trim());
                    }
                }
                else
                {
                    return;
                }
            }
            #endregion

            #region 其他服务
            // All four flags are copied, even from check boxes hidden inside a visible grpOther; a
            // hidden box keeps whatever Load set from Services.
            if (this.grpOther.Visible)
            {
                // 重包入户
                this.Services.DeliveryHeavy = this.chkDeliveryHeavy.Checked;
                // 优先送
                this.Services.PriorDelivery = this.chkPriorDelivery.Checked;
                // VIP
                this.Services.VIP = this.chkVIP.Checked;
                // 到付
                this.Services.ReceiverPay = this.chkReceiverPay.Checked;
            }
            #endregion

            // This is set only on OK; Cancel leaves it at its previous value.
            this.ApplyToAllLine = this.chkApplyToAllLine.Checked;

            // Setting DialogResult on a modal form closes it, and ShowDialog returns OK.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        #endregion

        private void chkCODUseOrderMoney_CheckedChanged(object sender, EventArgs e)
        {
            // A custom amount can be typed only while the order amount is not in use.
            this.txtCodValue.Enabled = !this.chkCODUseOrderMoney.Checked;
        }
    }
}
