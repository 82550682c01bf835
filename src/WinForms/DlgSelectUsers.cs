/*
 * Shows every cached user in a checklist and edits the comma-separated Users list. A user is
 * pre-checked when Users is empty or contains that name. OK requires at least one checked user.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 选择可以管理店铺的用户。Users 为逗号分隔的用户名，空表示所有用户
    /// </summary>
    public partial class DlgSelectUsers : Form
    {
        private string users = string.Empty;

        public DlgSelectUsers()
        {
            InitializeComponent();
        }

        public string ShopName
        {
            set { labTip.Text = "选择可以管理店铺“" + value + "”的用户："; }
        }

        public string Users
        {
            get { return users; }
            set { users = value ?? string.Empty; }
        }

        private void DlgSelectUsers_Load(object sender, EventArgs e)
        {
            foreach (Users user in AppCache.UserList)
            {
                // An empty Users value means no restriction, so every box starts checked.
                chkUsers.Items.Add(user.UserName, users.Length <= 0 || Utility.ExistsString(users, user.UserName));
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (chkUsers.CheckedItems.Count <= 0)
            {
                MessageBox.Show("请至少选择一个用户");
                return;
            }
            List<string> names = new List<string>();
            foreach (object item in chkUsers.CheckedItems)
            {
                names.Add(item.ToString());
            }
            // 全部勾选时不作限制
            users = names.Count == chkUsers.Items.Count ? string.Empty : string.Join(",", names.ToArray());
            // The dialog closes with OK only after Users has been rewritten.
            this.DialogResult = DialogResult.OK;
        }
    }
}
