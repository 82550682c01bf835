/*
 * Base dialog for adding or editing a user, with a grid of operation checkboxes grouped by module.
 * A null user means a new user, and an existing user locks the name and password fields.
 * BindOperations stacks one panel per cached module inside pnlProps. The OK and reset-password
 * handlers are empty virtual methods, so subclasses supply the saving. The controls are protected
 * so those subclasses can read the inputs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Evmenia.DranoNo.Components.Enumerations;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.WinForms.PropertyControl;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 用户资料窗体基类：账号、昵称、密码、邮箱、备注、启用状态，以及按模块分组的操作权限选择框。
    /// pnlProps 中每个模块一个 Panel，Controls[0] 为模块名，Controls[1] 为权限选择框组 PropertyHolder。
    /// </summary>
    public partial class FrmUserBasic : Form
    {
        protected Users user;

        public FrmUserBasic()
            : this(null)
        {
        }

        /// <param name="user">编辑的用户，新增时为 null</param>
        public FrmUserBasic(Users user)
        {
            this.user = user;
            InitializeComponent();

            if (user == null)
            {
                // A new user types the password directly, so the reset button has no use.
                btnRePWD.Visible = false;
            }
            else
            {
                // 账号不能修改，密码只能通过重设密码修改
                txtName.ReadOnly = true;
                txtPassword.ReadOnly = true;
            }
            BindOperations();
        }

        /// <summary>
        /// 按模块列出操作权限，用户已有的权限预先勾选
        /// </summary>
        private void BindOperations()
        {
            if (AppCache.ModuleList == null)
            {
                return;
            }
            int top = 0;
            foreach (Module module in AppCache.ModuleList)
            {
                CustomProperty property = new CustomProperty();
                property.Name = module.ModuleName;
                property.InputMode = InputMode.选择框组;
                property.Options = new List<Option>();
                foreach (Option operation in module.Operations)
                {
                    Option option = new Option(operation.Value, operation.Text);
                    // A box starts checked only if the user's OperationIds contains the option
                    // value parsed as an int. A value that is not an integer throws
                    // FormatException. A null user or null id list leaves every box unchecked.
                    option.Selected = user != null && user.OperationIds != null && user.OperationIds.Contains(int.Parse(operation.Value));
                    property.Options.Add(option);
                }

                Panel panel = new Panel();
                Label label = new Label();
                label.Text = module.ModuleName;
                label.Location = new System.Drawing.Point(4, 6);
                label.Width = 86;
                PropertyHolder holder = new PropertyHolder();
                holder.ReadOnly = true;
                holder.Location = new System.Drawing.Point(90, 2);
                // The width is fixed from pnlProps when the form is built.
                holder.Width = pnlProps.ClientSize.Width - 110;
                panel.Controls.Add(label);
                panel.Controls.Add(holder);
                // The panel height below comes from holder.Height, which is read after binding.
                holder.BindData = property;
                // Panels stack downward: holders 40 and 60 high give panels 46 and 66 high, at top
                // 0 and 46.
                panel.SetBounds(0, top, pnlProps.ClientSize.Width - 20, holder.Height + 6);
                pnlProps.Controls.Add(panel);
                top += panel.Height;
            }
        }

        /// <summary>
        /// The base does nothing, so without an override OK leaves the dialog open.
        /// </summary>
        protected virtual void btnOK_Click(object sender, EventArgs e)
        {
        }

        protected virtual void btnRePWD_Click(object sender, EventArgs e)
        {
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
