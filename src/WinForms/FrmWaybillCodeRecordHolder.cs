/*
 * Hosts two record tabs and builds each tab's content control the first time that tab is shown,
 * keeping it for later visits. After construction, BindData must be called to select the starting
 * tab and fill it; closing the form asks the parent Main to show its previous form.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
	public partial class FrmWaybillCodeRecordHolder : Form
	{
		private string currentTabName = "tabUsedRecord";

		public string CurrentTabName
		{
			get { 
				return currentTabName;
			}
			set { currentTabName = value; }
		}

		private Main parent;
		
		public FrmWaybillCodeRecordHolder(Main parentForm,string defaultTabName)
		{
			parent = parentForm;
			this.CurrentTabName = defaultTabName;
			// A null tab name falls back to the used-record tab.
			if (this.CurrentTabName == null) {
				this.CurrentTabName = "tabUsedRecord";
			}
			InitializeComponent();
			
		}

		public FrmWaybillCodeRecordHolder(Main parentForm)
		{
			parent = parentForm;
			this.CurrentTabName = "tabUsedRecord";
			InitializeComponent();

		}

		public void BindData() {
			//控制tabpage出现上下滚动条无法选择的bug
			tabHolder.SelectTab(this.CurrentTabName);
			// Selecting the tab that is already selected raises no SelectedIndexChanged, so the
			// handler is run directly to fill the first tab; it ignores its arguments.
			tabHolder_SelectedIndexChanged(null,null);
		}
		void FrmWaybillCodeRecordHolder_Load(object sender, EventArgs e)
		{
			Utility.WriteLine("FrmWaybillCodeRecordHolder_Load:"+CurrentTabName);
		}
		
		void FrmWaybillCodeRecordHolder_FormClosed(object sender, FormClosedEventArgs e)
		{
			parent.ShowLastForm();
		}
		
		void tabHolder_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.Text = tabHolder.SelectedTab.Text;
			switch (tabHolder.SelectedTab.Name)
			{
				case "tabUsedRecord":
					// An empty tab page means its control has not been built yet; later selections
					// reuse the existing one and its state.
					if (tabUsedRecord.Controls.Count <= 0)
					{
						TabWaybillCodeRecordUsed ctlOptions = new TabWaybillCodeRecordUsed(true);
						tabUsedRecord.Controls.Add(ctlOptions);
						ctlOptions.Dock = DockStyle.Fill;
					}
					break;
				case "tabDistributeRecord":
					if (tabDistributeRecord.Controls.Count <= 0)
					{
						TabWaybillCodeRecordManage ctlDistribute = new TabWaybillCodeRecordManage(true);
						tabDistributeRecord.Controls.Add(ctlDistribute);
						ctlDistribute.Dock = DockStyle.Fill;
					}
					break;
				default:
					break;
			}
		}
		
	}
}
