/*
 * A combo box of company full names drawn from the shared AppCache.CompanyList and filtered by
 * CompanyType, where 0 shows every company. When the cache is empty, opening the list or pressing
 * a key shows a loading placeholder and fetches companies on a background worker. The result is
 * stored in AppCache for all instances and bound here, or an error text becomes the only item.
 * SetReadOnly makes the inner edit box read-only through Win32 and stops any further loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmenia.DranoNo.Windows.Entities;
using System.Windows.Forms;
using System.ComponentModel;
using Evmenia.DranoNo.DataProviders.Entities;
using System.Runtime.InteropServices;

namespace Evmenia.DranoNo.Windows.WinForms.MyControl
{
    public class CompanyCombox : ComboBox
    {
        // Win32 constants that are needed.
        public const int EM_SETREADONLY = 0xCF;
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr GetWindow(IntPtr hWnd, int uCmd); // Dll方式引入
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);  // Dll方式引入

        /// <summary>
        /// GetWindow command for the first child window; SetReadOnly sends EM_SETREADONLY with
        /// wParam 1 to that child, the combo box's edit box.
        /// </summary>
        private int GW_CHILD = 5;

        private int companyType;
        private bool readOnly;

        private System.ComponentModel.IContainer components = null;

        public int CompanyType
        {
            get { return companyType; }
            set
            {
                // Rebinds only on an actual change and only once companies are cached; otherwise
                // the filter takes effect at the next BindData.
                if (companyType != value)
                {
                    companyType = value;
                    if (AppCache.CompanyList != null)
                    {
                        BindData();
                    }
                }
            }
        }

        public void SetReadOnly()
        {
            // Reading Handle creates the window if it does not exist yet. Clearing Items and
            // setting readOnly keep DropDown and KeyPress from starting a load afterwards.
            this.Items.Clear();
            try
            {
                IntPtr edit = GetWindow(this.Handle, GW_CHILD);
                SendMessage(edit, EM_SETREADONLY, 1, 0);
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
            }
            this.readOnly = true;
        }

        public CompanyCombox()
        {
            InitializeComponent();
        }

        public CompanyCombox(IContainer container)
        {
            container.Add(this);

            InitializeComponent();
            if (AppCache.CompanyList != null && !readOnly)
            {
                BindData();
            }
        }

        void CompanyCombox_DropDown(object sender, EventArgs e)
        {
            if (readOnly)
            {
                return;
            }
            Utility.WriteLine("CompanyCombox_DropDown");
            // The Items.Count check stops a second load from starting while the placeholder item
            // is still in the list.
            if (AppCache.CompanyList == null && Items.Count <= 0)
            {
                Items.Add("正在加载...");
                LoadData();
            }
        }

        void CompanyCombox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (AppCache.CompanyList == null && Items.Count <= 0)
            {
                if (!readOnly)
                {
                    // Raising DropDown enters the same load path as a click, and DroppedDown opens
                    // the list so the placeholder shows.
                    this.OnDropDown(e);
                    DroppedDown = true;
                }
            }
        }

        public void LoadData()
        {
            BackgroundWorker requestListWorker = new BackgroundWorker();
            requestListWorker.DoWork += requestListWorker_DoWork;
            requestListWorker.RunWorkerCompleted += requestListWorker_RunWorkerCompleted;
            requestListWorker.RunWorkerAsync();
        }

        void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs off the UI thread, so it only fetches; every change to Items waits for the
            // completed handler.
            e.Result = FrmCompany.LoadCompanyList((int)Entities.CustomeType.公司);
        }

        void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The control may have been closed while the request ran, and touching Items after
            // that would fail.
            if (this.IsDisposed)
            {
                return;
            }
            ResponseResult result = e.Result as ResponseResult;
            ResponseError error = null;
            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // Stored in the shared cache before binding, so other instances bind from it
                    // instead of fetching again.
                    AppCache.CompanyList = Company.ParseJSONArray(result.Text);
                    BindData();
                }
                else
                {
                    Items.Clear();
                    if (error.Message != null)
                    {
                        Items.Add(error.Message);
                    }
                }
            }
            else
            {
                Items.Clear();
                Items.Add(Utility.ParseError(result.Status).Message);
            }
        }

        public void BindData()
        {
            Items.Clear();
            List<Company> localCompanyList = GetCompanys();
            foreach (Company localCompany in localCompanyList)
            {
                Items.Add(localCompany.FullName);
            }
            // Sorted is set, so this selects the first name in alphabetical order that starts with
            // the current text; empty text selects nothing.
            for (int i = 0; i < this.Items.Count; i++)
            {
                if (this.Text.Length > 0 && this.Items[i].ToString().StartsWith(this.Text))
                {
                    this.SelectedIndex = i;
                    break;
                }
            }
            // Opening the list here is what shows freshly loaded names after a drop-down started
            // the fetch.
            if (Items.Count > 0)
            {
                DroppedDown = true;
            }
        }

        private List<Company> GetCompanys()
        {
            List<Company> localCompanyList = new List<Company>();
            if (AppCache.CompanyList != null)
            {
                foreach (Company localCompany in AppCache.CompanyList)
                {
                    if (CompanyType == 0 || localCompany.Type == CompanyType)
                    {
                        localCompanyList.Add(localCompany);
                    }
                }
            }
            return localCompanyList;
        }

        /// <summary>
        /// 返回用户选择或输入的公司
        /// </summary>
        public Company SelectedCompany
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Text.Trim()))
                {
                    List<Company> comps = GetCompanys();
                    foreach (Company localCompany in comps)
                    {
                        // Both sides are trimmed and must match exactly; a partial name gives
                        // null, and with duplicate names the first in cache order wins.
                        if (localCompany.FullName.Trim().Equals(this.Text.Trim()))
                        {
                            return localCompany;
                        }
                    }
                }
                return null;
            }
        }

        int comparison(Company l, Company r)
        {
            return l.FullName.CompareTo(r.FullName);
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
            this.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.Sorted = true;
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CompanyCombox_KeyPress);
            this.DropDown += new System.EventHandler(this.CompanyCombox_DropDown);
            this.ResumeLayout(false);
        }
    }
}
