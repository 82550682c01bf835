/*
 * A dialog where the user picks a Cainiao print template and a printer for each logistics company,
 * sets three print options, and saves all of them to UserSetting. The caller must set TemplateSet
 * and DefaultTemplateIds before the dialog loads. Load builds one table row for each TemplateSet
 * key, showing that key's default template and its saved printer. When a cell is edited, its combo
 * editor is filled with that row's templates or with the installed printers; picking a template
 * stores its ID in the cell Tag. OK writes each row's choices back under "E-" plus the company
 * code and saves every setting.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Printing;
namespace Evmenia.DranoNo.Windows.WinForms
{
    
    /// <summary>
    /// 菜鸟智能发货设置
    /// </summary>
    public class DlgCaiNiaoSmartDeliverySetting:System.Windows.Forms.Form
    {
        /// <summary>
        /// Keyed by logistics company code; each key becomes one table row, and its list feeds the
        /// template editor for that row.
        /// </summary>
        private Dictionary<string,List<DlgPrintWLB.CainiaoTemplate>> templateSet;
        /// <summary>
        /// Must hold every TemplateSet key, or Load throws on the lookup; OK updates it in place,
        /// so the caller sees the new IDs.
        /// </summary>
        private Dictionary<string, string> defaultTemplateIds;
        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;
        private CheckBox chkOrderWareExplainBreak;
        private GroupBox groupBox3;
        private Panel panel1;
        private GroupBox groupBox1;
        protected TableLayoutPanel pnlButtonBar;
        private FlowLayoutPanel flowLayoutPanel1;
        protected Button btnOK;
        protected Button btnCancel;
        private XPTable.Models.Table tbCompany;
        private XPTable.Models.ColumnModel tbCompanyCols;
        private XPTable.Models.TableModel tbCompanyRows;
        private XPTable.Models.TextColumn colName;
        private XPTable.Models.ComboBoxColumn colTemplate;
        private XPTable.Models.ComboBoxColumn colPrinter;
        private Button btnTemplate;
        private CheckBox chkBeforPrinting;
        private NumericUpDown txtCNPrintLimit;
        private CheckBox chkCNPrintLimit;

        public Dictionary<string, List<DlgPrintWLB.CainiaoTemplate>> TemplateSet
        {
            get { return templateSet; }
            set { templateSet = value; }
        }
        public Dictionary<string, string> DefaultTemplateIds
        {
            get { return defaultTemplateIds; }
            set { defaultTemplateIds = value; }
        }

        public DlgCaiNiaoSmartDeliverySetting ()
        {
            // 该调用是 Windows 窗体设计器所必需的。
            InitializeComponent();
            // The Disposed handler attached here is empty.
            this.Disposed+=new EventHandler(DlgCaiNiaoSmartDeliverySetting_Disposed);
        }

        private void Form2_Load(object sender, EventArgs e)
        {
            // The template design button is disabled when Utility.CheckOperation denies this
            // operation.
            if (!Utility.CheckOperation(1404))
            {
                btnTemplate.Enabled=false;
            }
            chkOrderWareExplainBreak.Checked=UserSetting.OrderWareExplainBreak;
            chkBeforPrinting.Checked=UserSetting.ShowCNSDSForm;
            txtCNPrintLimit.Value=UserSetting.CNPrintLimit;
            foreach (string wlbCode in TemplateSet.Keys)
            {
                var wlbName=AppCache.GetLogisticsCompanyName(wlbCode,false);
                // A new PrintDocument yields the system default printer name, which is used when
                // no printer was saved under "E-" plus the code.
                var doc=new PrintDocument();
                var printerName=doc.PrinterSettings.PrinterName;
                if (UserSetting.ExpressTemplatePrinter.ContainsKey("E-"+wlbCode))
                {
                    printerName=UserSetting.ExpressTemplatePrinter["E-"+wlbCode] as string;
                }
                // Cells are name, template name and printer. The template cell is blank if the
                // default ID is not in the list, and the printer cell is blank if the printer is
                // not installed.
                var row=new XPTable.Models.Row(
                    new XPTable.Models.Cell(wlbName),
                    new XPTable.Models.Cell(GetTemplateName(DefaultTemplateIds[wlbCode],TemplateSet[wlbCode])),
                    new XPTable.Models.Cell(GetPrinterName(printerName))
                );
                // The Tag holds the company code that BeginEditing and btnOK_Click read back.
                row.Tag=wlbCode;
                this.tbCompanyRows.Rows.Add(row);
            }
            
        }
        /// <summary>
        /// Searches in order and returns the first template whose ID, as a string, equals
        /// templateId; for example "123" matches TemplateId 123. If nothing matches, the result is
        /// an empty string.
        /// </summary>
        public string GetTemplateName(string templateId,List<DlgPrintWLB.CainiaoTemplate> list)
        {
            foreach (var temple in list)
            {
                if (templateId.Equals(temple.TemplateId.ToString()))
                {
                    return temple.TemplateName;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the name only when it exactly equals an installed printer; otherwise it returns
        /// an empty string. If enumerating printers throws a Win32Exception, the error is logged
        /// and treated as no match.
        /// </summary>
        public string GetPrinterName(string defaultPrinter)
        {
            try
            {
                for (int i=0;i<PrinterSettings.InstalledPrinters.Count;i++)
                {
                    var rawPrinter=PrinterSettings.InstalledPrinters[i];
                    if (rawPrinter.Equals(defaultPrinter))
                    {
                        return rawPrinter;
                    }
                }
            }
            catch (System.ComponentModel.Win32Exception wex)
            {
                Utility.WriteLine(wex.ToString());
            }
            return string.Empty;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.chkOrderWareExplainBreak = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.txtCNPrintLimit = new System.Windows.Forms.NumericUpDown();
            this.chkBeforPrinting = new System.Windows.Forms.CheckBox();
            this.chkCNPrintLimit = new System.Windows.Forms.CheckBox();
            this.btnTemplate = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tbCompany = new XPTable.Models.Table();
            this.tbCompanyCols = new XPTable.Models.ColumnModel();
            this.colName = new XPTable.Models.TextColumn();
            this.colTemplate = new XPTable.Models.ComboBoxColumn();
            this.colPrinter = new XPTable.Models.ComboBoxColumn();
            this.tbCompanyRows = new XPTable.Models.TableModel();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCNPrintLimit)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbCompany)).BeginInit();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkOrderWareExplainBreak
            // 
            this.chkOrderWareExplainBreak.AutoSize = true;
            this.chkOrderWareExplainBreak.Location = new System.Drawing.Point(14, 22);
            this.chkOrderWareExplainBreak.Name = "chkOrderWareExplainBreak";
            this.chkOrderWareExplainBreak.Size = new System.Drawing.Size(168, 16);
            this.chkOrderWareExplainBreak.TabIndex = 0;
            this.chkOrderWareExplainBreak.Text = "物件说明里，每行一条商品";
            this.chkOrderWareExplainBreak.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.txtCNPrintLimit);
            this.groupBox3.Controls.Add(this.chkBeforPrinting);
            this.groupBox3.Controls.Add(this.chkCNPrintLimit);
            this.groupBox3.Controls.Add(this.btnTemplate);
            this.groupBox3.Controls.Add(this.chkOrderWareExplainBreak);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox3.Location = new System.Drawing.Point(10, 127);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(443, 74);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "打印选项";
            // 
            // txtCNPrintLimit
            // 
            this.txtCNPrintLimit.Location = new System.Drawing.Point(337, 20);
            this.txtCNPrintLimit.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.txtCNPrintLimit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtCNPrintLimit.Name = "txtCNPrintLimit";
            this.txtCNPrintLimit.Size = new System.Drawing.Size(40, 21);
            this.txtCNPrintLimit.TabIndex = 19;
            this.txtCNPrintLimit.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // chkBeforPrinting
            // 
            this.chkBeforPrinting.AutoSize = true;
            this.chkBeforPrinting.Location = new System.Drawing.Point(14, 48);
            this.chkBeforPrinting.Name = "chkBeforPrinting";
            this.chkBeforPrinting.Size = new System.Drawing.Size(168, 16);
            this.chkBeforPrinting.TabIndex = 18;
            this.chkBeforPrinting.Text = "打印前总是提示此设置窗口";
            this.chkBeforPrinting.UseVisualStyleBackColor = true;
            // 
            // chkCNPrintLimit
            // 
            this.chkCNPrintLimit.AutoSize = true;
            this.chkCNPrintLimit.Checked = true;
            this.chkCNPrintLimit.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCNPrintLimit.Location = new System.Drawing.Point(208, 22);
            this.chkCNPrintLimit.Name = "chkCNPrintLimit";
            this.chkCNPrintLimit.Size = new System.Drawing.Size(192, 16);
            this.chkCNPrintLimit.TabIndex = 20;
            this.chkCNPrintLimit.Text = "打印任务分组，每组        单";
            this.chkCNPrintLimit.UseVisualStyleBackColor = true;
            this.chkCNPrintLimit.CheckedChanged += new System.EventHandler(this.chkCNPrintLimit_CheckedChanged);
            // 
            // btnTemplate
            // 
            this.btnTemplate.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTemplate.Location = new System.Drawing.Point(208, 43);
            this.btnTemplate.Name = "btnTemplate";
            this.btnTemplate.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.btnTemplate.Size = new System.Drawing.Size(129, 25);
            this.btnTemplate.TabIndex = 2;
            this.btnTemplate.Text = "菜鸟云模板设计(&D)";
            this.btnTemplate.UseVisualStyleBackColor = true;
            this.btnTemplate.Click += new System.EventHandler(this.btnTemplate_Click);
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(10, 112);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(443, 15);
            this.panel1.TabIndex = 5;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tbCompany);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(10, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(443, 102);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "打印模板及打印机";
            // 
            // tbCompany
            // 
            this.tbCompany.ColumnModel = this.tbCompanyCols;
            this.tbCompany.CustomEditKey = System.Windows.Forms.Keys.F5 | System.Windows.Forms.Keys.Control;
            this.tbCompany.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbCompany.EditStartAction = XPTable.Editors.EditStartAction.SingleClick | XPTable.Editors.EditStartAction.CustomKey;
            this.tbCompany.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tbCompany.GridLines = XPTable.Models.GridLines.Both;
            this.tbCompany.HeaderFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tbCompany.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.tbCompany.Location = new System.Drawing.Point(3, 17);
            this.tbCompany.Name = "tbCompany";
            this.tbCompany.NoItemsText = "";
            this.tbCompany.Size = new System.Drawing.Size(437, 82);
            this.tbCompany.TabIndex = 9;
            this.tbCompany.TableModel = this.tbCompanyRows;
            this.tbCompany.BeginEditing += new XPTable.Events.CellEditEventHandler(this.tbCompany_BeginEditing);
            // 
            // tbCompanyCols
            // 
            this.tbCompanyCols.Columns.AddRange(new XPTable.Models.Column[] {
            this.colName,
            this.colTemplate,
            this.colPrinter});
            this.tbCompanyCols.HeaderHeight = 25;
            // 
            // colName
            // 
            this.colName.Editable = false;
            this.colName.Text = "物流公司";
            // 
            // colTemplate
            // 
            this.colTemplate.Text = "打印模板";
            this.colTemplate.Width = 150;
            // 
            // colPrinter
            // 
            this.colPrinter.Text = "打印机";
            this.colPrinter.Width = 180;
            // 
            // tbCompanyRows
            // 
            this.tbCompanyRows.RowHeight = 25;
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(10, 201);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.Size = new System.Drawing.Size(443, 70);
            this.pnlButtonBar.TabIndex = 17;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(112, 6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(218, 58);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(10, 10);
            this.btnOK.Margin = new System.Windows.Forms.Padding(10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(89, 38);
            this.btnOK.TabIndex = 0;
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
            this.btnCancel.Image = Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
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
            // DlgCaiNiaoSmartDeliverySetting
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(463, 281);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.pnlButtonBar);
            this.Icon = Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgCaiNiaoSmartDeliverySetting";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "菜鸟智能发货打印设置";
            this.Load += new System.EventHandler(this.Form2_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DlgCaiNiaoSmartDeliverySetting_FormClosed);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCNPrintLimit)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbCompany)).EndInit();
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private void tbCompany_BeginEditing(object sender, XPTable.Events.CellEditEventArgs e)
        {
            // A negative row index means no data row is being edited. The cast below assumes the
            // editable columns use combo editors; column 0 is not editable.
            if (e.Row<0)
            {
                return;
            }
            var editor=(XPTable.Editors.ComboBoxCellEditor)e.Editor;
            switch (e.Column)
            {
                case 1:
                    // Removing before adding keeps a single subscription, even though this method
                    // runs at the start of every edit.
                    editor.EndEdit-=new XPTable.Events.CellEditEventHandler(editor_EndEdit);
                    editor.EndEdit+=new XPTable.Events.CellEditEventHandler(editor_EndEdit);
                    // Items are rebuilt on every edit from this row's company code, so rows never
                    // share a template list.
                    editor.Items.Clear();
                    var wlbCode=(string)tbCompanyRows.Rows[e.Row].Tag;
                    foreach (var template in templateSet[wlbCode])
                    {
                        editor.Items.Add(template);
                    }
                    break;
                case 2:
                    // If enumeration fails, the user is told no printer is available and the list
                    // stays empty.
                    editor.Items.Clear();
                    try
                    {
                        for (int i=0;i<PrinterSettings.InstalledPrinters.Count;i++)
                        {
                            var printer=PrinterSettings.InstalledPrinters[i];
                            editor.Items.Add(printer);
                        }
                    }
                    catch (System.ComponentModel.Win32Exception wex)
                    {
                        Utility.WriteLine(wex.ToString());
                        MessageBox.Show("没有可用打印机："+wex.Message);
                    }    
                    
                    break;
                default:
                    break;
            }
        }

        private void editor_EndEdit(object sender, XPTable.Events.CellEditEventArgs e)
        {
            var editor=(XPTable.Editors.ComboBoxCellEditor)e.Editor;
            // The type check skips selections that are not templates, such as printer names. The
            // cell Tag therefore stays null unless a template was picked, which is how btnOK_Click
            // tells which rows changed.
            if (editor.SelectedItem!=null&&editor.SelectedItem is DlgPrintWLB.CainiaoTemplate)
            {
                DlgPrintWLB.CainiaoTemplate template=editor.SelectedItem as DlgPrintWLB.CainiaoTemplate;
                e.Cell.Tag=template.TemplateId.ToString();
            }
        }
        private void btnTemplate_Click(object sender, EventArgs e)
        {
            // Opens the Cainiao cloud print template page in the browser, passing the application
            // key from settings.
            Utility.OpenWebUrl(string.Format("https://cloudprint.cainiao.com/cloudprint/templates.htm?identity=seller&appKey={0}",Evmenia.DranoNo.Windows.Properties.Settings.Default.TopAppkey));
        }


        private void btnOK_Click(object sender, EventArgs e)
        {
            for (int i=0;i<tbCompanyRows.Rows.Count;i++)
            {
                var wlbCode=tbCompanyRows.Rows[i].Tag as string;
                var templateId=tbCompanyRows.Rows[i].Cells[1].Tag as string;
                // A null Tag means no template was picked for this row, so its saved template is
                // left as it was.
                if (templateId!=null)
                {
                    DefaultTemplateIds[wlbCode]=templateId;
                    UserSetting.ExpressTemplate["E-"+wlbCode]=templateId;
                    // The whole template dictionary is serialized and saved again for each changed
                    // row.
                    UserSetting.SaveSettingValue("ExpressTemplate",UserSetting.ExpressTemplateToString());
                }
                var printer=tbCompanyRows.Rows[i].Cells[2].Text;
                // The printer text is empty when the saved printer was not installed and none was
                // picked; nothing is stored then.
                if (!string.IsNullOrEmpty(printer))
                {
                    UserSetting.ExpressTemplatePrinter["E-"+wlbCode]=printer;
                    UserSetting.SaveSettingValue("ExpressTemplatePrinter",UserSetting.ExpressTemplatePrinterToString());
                }
            }
            UserSetting.OrderWareExplainBreak=chkOrderWareExplainBreak.Checked;
            UserSetting.SaveSettingValue("OrderWareExplainBreak",UserSetting.OrderWareExplainBreak);
            UserSetting.ShowCNSDSForm=chkBeforPrinting.Checked;
            UserSetting.SaveSettingValue("ShowCNSDSForm",chkBeforPrinting.Checked);
            // The control allows 1 to 9999 and shows whole numbers, so a value such as 10 becomes
            // "10" and then parses to 10.
            UserSetting.CNPrintLimit=int.Parse(txtCNPrintLimit.Value.ToString());
            UserSetting.SaveSettingValue("CNPrintLimit",UserSetting.CNPrintLimit);
            // Setting DialogResult closes the modal dialog with OK.
            this.DialogResult=DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult=DialogResult.Cancel;
        }

        private void DlgCaiNiaoSmartDeliverySetting_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void DlgCaiNiaoSmartDeliverySetting_Disposed(object sender,EventArgs e)
        {
        }

        private void chkCNPrintLimit_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking shows a warning and checks the box again, so it always ends up checked.
            // Only the group size is saved, not the checkbox.
            if (!chkCNPrintLimit.Checked)
            {
                MessageBox.Show("为了避免打印机发热，须使用任务分组。");
                chkCNPrintLimit.Checked=true;
            }
        }

    }
}
