/*
 * Turns the dialog's per-carrier controls into JSON option text, and keeps related controls
 * consistent with each other. Each Build method reads its own carrier's text boxes, combo boxes,
 * check boxes and radio buttons into a Jayrock JsonObject. Most combo values pass through
 * GetSelectedValue, which encodes a user-edited "Custom" item as "Custom:" plus its text;
 * SelectedByValue reverses that encoding when a stored value is applied back to a combo. Event
 * handlers keep the YTO check boxes and the SF and KYSY radio buttons to one selection each, and
 * keep the SF sender in the link label's Tag, which BuildSFELogisticsOption reads.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Jayrock.Json;

using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
	public partial class DlgELogistics : Form
	{
		#region
		string BuildYundaELogisticsOption()
		{
			JsonObject option = new JsonObject();
			option.Put("PartnerId", txtYDPartnerId.Text);
			option.Put("Pwd", txtYDPwd.Text);
			option.Put("Port", txtYDPort.Text);
			option.Put("OrderType", GetSelectedValue(cmbYDOrderType));
			option.Put("Area1", GetSelectedValue(cmbYDArea1));
			option.Put("Area2", GetSelectedValue(cmbYDArea2));

			// This flag is stored as a JSON boolean, while the other carriers' check boxes are
			// stored as the strings "True" or "False" via ToString.
			option.Put("YDMergeArea1", chkYDMergeArea1.Checked);

			return option.ToString();
		}

		string BuildSFELogisticsOption()
		{
			JsonObject option = new JsonObject();
			option.Put("PartnerId", txtSFPartnerId.Text.Trim());
			option.Put("Pwd", txtSFPwd.Text.Trim());
			option.Put("Account", txtSFAccount.Text.Trim());
			// Read straight from SelectedValue, so this value gets no "Custom:" encoding.
			option.Put("Type", cmbExpressType.SelectedValue);
			option.Put("WareKey", txtSFWareKey.Text);
			option.Put("Area", GetSelectedValue(cmbSFArea));

			option.Put("Extend210", chkSFExtend210.Checked.ToString());
			// FM130 is the fallback when no height radio button is checked; otherwise the first
			// checked button in this order wins.
			string height = "FM130";
			if (rdoSFFM150.Checked)
				height = "FM150";
			else if (rdoSFFM180.Checked)
				height = "FM180";
			else if (rdoSFFM210.Checked)
				height = "FM210";
			else if(rdoSFFM130.Checked)
				height = "FM130";
			option.Put("Height", height);
			// The sender is only written after it has been set through the sender dialog, which
			// stores a JsonObject in the Tag.
			if (btnSFSenderAddress.Tag != null)
				option.Put("Sender", btnSFSenderAddress.Tag as JsonObject);
			return option.ToString();
		}
        
		string BuildYTOELogisticsOption()
		{
			JsonObject option = new JsonObject();
			option.Put("ClientId", txtYTOClientId.Text);
			option.Put("PartnerId", txtYTOPartnerId.Text);
			option.Put("WareExplain", GetSelectedValue(cmbYTOWareExplain));
			option.Put("Extend", chkYTOExtend.Checked.ToString());
			option.Put("Extend180", chkYTOExtend180.Checked.ToString());
			option.Put("Extend130", chkYTOExtend130.Checked.ToString());

			option.Put("PrintLogo", chkYTOPrintLogo.Checked.ToString());
			option.Put("BuyerMessage", chkYTOBuyerMessage.Checked.ToString());
			option.Put("Memo", chkYTOMemo.Checked.ToString());

			return option.ToString();
		}

		string BuildSTOELogisticsOption()
		{
			JsonObject option = new JsonObject();
			option.Put("SiteName",txtSTOSiteName.Text);
			option.Put("CusName", txtSTOCusName.Text);
			option.Put("CusPwd", txtSTOCusPwd.Text);
            return option.ToString();
		}

		string BuildHTKYELogisticsOption()
		{
			JsonObject option = new JsonObject();
			option.Put("ParternId", txtHTKYParternId.Text);
			option.Put("Password", txtHTKYPassword.Text);
			// Any state other than the 170mm button being checked yields "180".
			option.Put("Height", rdoHTKY170mm.Checked ? "170" : "180");
			return option.ToString();
		}

		string BuildZTOELogisticsOption()
		{
			JsonObject option = new JsonObject();
			option.Put("PartnerId", txtZTOPartnerId.Text);
			option.Put("Password", txtZTOPassword.Text);
			// Any state other than the 190mm button being checked yields "180".
			option.Put("Height", rdoZTO190mm.Checked ? "190" : "180");
			return option.ToString();
		}

		string BuildUCELogisticsOption()
		{
			JsonObject option = new JsonObject();
			option.Put("CustomerId", txtUCCustomerId.Text);
			option.Put("Pwd", txtUCPwd.Text);
			return option.ToString();
		}

		string BuildKYSYELogisticsOption()
		{
			JsonObject option = new JsonObject();
			option.Put("ClientId", txtKYSYClientId.Text);
			option.Put("MonthCardNo", txtKYSYMonthCardNo.Text);
			option.Put("ServiceMode", ddlKYSYServiceMode.SelectedValue);
			option.Put("WareKey", txtKYSYWareKey.Text);
			// Defaults to "136" when neither KYSY height button is checked.
			string height = "136";
			if (rdoKYSY136.Checked)
				height = "136";
			else if (rdoKYSY210.Checked)
				height = "210";
			option.Put("Height", height);
			return option.ToString();
		}

		/// <summary>
		/// Unlike the other builders, returns the JsonObject itself rather than its serialized
		/// text.
		/// </summary>
		JsonObject BuildJDELogisticsOption()
		{
			JsonObject option = new JsonObject();

			option.Put("CustomerId", txtJDCustomerId.Text.Trim()); //编码
			// The area ids come from GetSelectedAreaValue, not GetSelectedValue, so the "Custom:"
			// encoding does not apply to them.
			option.Put("ProvinceId", GetSelectedAreaValue(cmbJDProvince));
			option.Put("CityId", GetSelectedAreaValue(cmbJDCity));
			option.Put("CountyId", GetSelectedAreaValue(cmbJDCounty));
			option.Put("TownId", GetSelectedAreaValue(cmbJDTown));
			option.Put("TransType", GetSelectedValue(cmbJDTransType));
			option.Put("PickMethod", GetSelectedValue(cmbJDPickMethod));

			option.Put("WareKey", txtJDWareKey.Text);
			return option;
		}
		#endregion

		void btnCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void cmbYDArea1_SelectedIndexChanged(object sender, EventArgs e)
		{
			ComboBox cmb = sender as ComboBox;
			if (cmb.SelectedItem != null)
			{
				Option opt = cmb.SelectedItem as Option;
				// Picking the "Custom" item opens a text editor prefilled with that item's current
				// text; on OK the item is replaced with the edited text.
				if ("Custom".Equals(opt.Value)) //自定义内容
				{
					DlgEditText dlg = new DlgEditText();
					dlg.Title = "自定义内容";
					dlg.Content = opt.Text;
					if (dlg.ShowDialog(this).Equals(DialogResult.OK))
					{
						RefreshCustomItem(cmb, opt, dlg.Content);
					}
				}
			}
		}

		void RefreshCustomItem(ComboBox cmb, Option option, string customText)
		{
			// Options are replaced rather than edited in place: the old item is removed, the new
			// one is appended, and the last index is selected.
			cmb.Items.Remove(option);
			cmb.Items.Add(new Option("Custom", customText));
			// The handler is detached while selecting, so that selecting the new Custom item does
			// not open the editor again.
			cmb.SelectedIndexChanged -= new EventHandler(cmbYDArea1_SelectedIndexChanged);
			cmb.SelectedIndex = cmb.Items.Count - 1;
			cmb.SelectedIndexChanged += new EventHandler(cmbYDArea1_SelectedIndexChanged);
		}
		void SelectedByValue(ComboBox cmb, string value)
		{
			// Stops at the first exact value match; otherwise a value such as "Custom:ABC" is
			// applied to the first Custom item, whose text becomes "ABC" (Substring(7) skips
			// "Custom:"). If no item matches, the selection is left unchanged.
			for (int i = 0; i < cmb.Items.Count; i ++)
			{
				Option opt = cmb.Items[i] as Option;
				if (value.Equals(opt.Value))
				{
					cmb.SelectedIndex = i;
					break;
				}
				else if (value.StartsWith("Custom:") && "Custom".Equals(opt.Value))
				{
					RefreshCustomItem(cmb, opt, value.Substring(7));
					break;
				}
			}
		}

		string GetSelectedValue(ComboBox cmb)
		{
			// Returns null when nothing is selected or the selected item is not an Option; a
			// Custom item with text "ABC" returns "Custom:ABC".
			Option opt = cmb.SelectedItem as Option;
			if (opt != null)
			{
				if ("Custom".Equals(opt.Value))
					return "Custom:" + opt.Text;
				else
					return opt.Value;
			}
			return null;
		}

		private void chkYTOExtend_CheckedChanged(object sender, EventArgs e)
		{
			// The three YTO extend boxes allow at most one to be checked; unchecking a box leaves
			// the others alone, so all three can be off.
			if (chkYTOExtend.Checked)
			{
				chkYTOExtend180.Checked = false;
				chkYTOExtend130.Checked = false;
			}
		}

		private void chkYTOExtend180_CheckedChanged(object sender, EventArgs e)
		{
			if (chkYTOExtend180.Checked)
			{
				chkYTOExtend.Checked = false;
				chkYTOExtend130.Checked = false;
			}

		}

		private void chkYTOExtend130_CheckedChanged(object sender, EventArgs e)
		{
			if (chkYTOExtend130.Checked)
			{
				chkYTOExtend180.Checked = false;
				chkYTOExtend.Checked = false;
			}
		}

		private void rdoSF150_CheckedChanged(object sender, EventArgs e)
		{
			RadioButton rdo = sender as RadioButton;
			if (rdo.Checked)
			{
				// Whenever one SF height button becomes checked, the other three are cleared, so
				// at most one of the four stays checked.
				RadioButton[] rdoList = new RadioButton[] { rdoSFFM150, rdoSFFM180, rdoSFFM210 ,rdoSFFM130};
				foreach (RadioButton r in rdoList)
				{
					if (r != rdo)
						r.Checked = false;
				}
			}
		}

		private void btnSFSenderAddress_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			DlgSFSender dlg = new DlgSFSender();
			// The current sender is passed in for editing, and the Tag is only replaced when the
			// dialog returns OK.
			dlg.SenderInfo = btnSFSenderAddress.Tag as JsonObject;
			if (dlg.ShowDialog(this).Equals(DialogResult.OK))
			{
				btnSFSenderAddress.Tag = dlg.SenderInfo;
			}
		}

		private void rdoKYSY136_CheckedChanged(object sender, EventArgs e)
		{
			RadioButton rdo = sender as RadioButton;
			if (rdo.Checked)
			{
				// The same exclusion for the two KYSY height buttons: checking either one clears
				// the other.
				if (rdo == rdoKYSY136)
					rdoKYSY210.Checked = false;
				else
					rdoKYSY136.Checked = false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The designer components are disposed only on the managed-dispose path.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
