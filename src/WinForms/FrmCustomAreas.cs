/*
 * Shows the locally stored custom areas in a list and lets the user add, edit or delete them,
 * rebuilding the whole list from CustomAreaDBManager after each change. Add and edit go through
 * the DlgCustomArea dialog and reload only when it returns OK; delete asks for confirmation first.
 * The Main form passed in receives a status text with the record count, and is told to show its
 * last form when this one closes.
 */
using System;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 自定义地区管理（本地库 CustomArea）：新增、编辑（DlgCustomArea）、删除；订单按地区筛选时使用
    /// </summary>
    public partial class FrmCustomAreas : Form
    {
        /// <summary>
        /// Must not be null: BindList and FormClosed both call into it.
        /// </summary>
        private Main parent;

        public FrmCustomAreas(Main parentForm)
        {
            this.parent = parentForm;
            InitializeComponent();
        }

        private void FrmCustomAreas_Load(object sender, EventArgs e)
        {
            BindList();
        }

        private void BindList()
        {
            lstAreas.Items.Clear();
            foreach (CustomArea area in CustomAreaDBManager.GetList())
            {
                ListViewItem item = new ListViewItem(new string[] { area.AreaTitle, area.AreaNameSet, area.CreateTime.ToString("yyyy-MM-dd HH:mm") });
                // Each row keeps its record in Tag, so edit and delete work on the selected
                // record.
                item.Tag = area;
                lstAreas.Items.Add(item);
            }
            parent.SetFormStatus(string.Format("共 {0} 个自定义地区", lstAreas.Items.Count));
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (new DlgCustomArea() { CustomArea = new CustomArea() }.ShowDialog(this).Equals(DialogResult.OK))
            {
                BindList();
            }
        }

        /// <summary>
        /// Also wired to double-clicking a row; the dialog edits the object kept in the row's Tag.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (lstAreas.SelectedItems.Count <= 0)
            {
                MessageBox.Show("请选择要编辑的地区");
                return;
            }
            if (new DlgCustomArea() { CustomArea = (CustomArea)lstAreas.SelectedItems[0].Tag }.ShowDialog(this).Equals(DialogResult.OK))
            {
                BindList();
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (lstAreas.SelectedItems.Count <= 0)
            {
                MessageBox.Show("请选择要删除的地区");
                return;
            }
            CustomArea area = (CustomArea)lstAreas.SelectedItems[0].Tag;
            if (Utility.ShowConfirmDialog(string.Format("确定要删除“{0}”吗？", area.AreaTitle)))
            {
                // Deletes by RecordId, then rebuilds the list from storage rather than removing
                // the row.
                CustomAreaDBManager.Delete(area.RecordId);
                BindList();
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FrmCustomAreas_FormClosed(object sender, FormClosedEventArgs e)
        {
            parent.ShowLastForm();
        }
    }
}
