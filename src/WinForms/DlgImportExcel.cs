/*
 * Runs a three-step import wizard: the user picks an Excel file, binds its columns to the
 * destination fields in DestFields, then previews, edits and imports the rows. Each step lives in
 * a panel named pnlStep1 to pnlStep3, and the step field selects which one OnStepChanged shows.
 * The chosen sheet is kept in dtSource and bound to grdPreview, while fieldBoundMap links
 * destination fields to source column names. Row checks are handed to OnRowValidate subscribers,
 * and the import runs on a BackgroundWorker that passes each row to OnImport and posts per-row
 * status back to the grid. A second worker downloads a template workbook from TemplateUrl.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Properties;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgImportExcel : Form
    {
        /// <summary>
        /// Public so code outside the dialog, such as an OnRowValidate handler, can read it.
        /// PreRowValidate resets each row to white before validation, so a colour set by a handler
        /// only lasts until the next check.
        /// </summary>
        public static readonly Color ERROR_BGCOLOR = System.Drawing.Color.FromArgb(0xff, 0xe5, 0xe5);


        /// <summary>
        /// Ordered list of target fields. The row order of grdColumns matches this list, and
        /// CheckFieldBind and btnNext2_Click index both with the same integer.
        /// </summary>
        private List<ImportField> destinationFields;
        /// <summary>
        /// The first sheet with at least this many columns is imported. For example, with sheets of
        /// 2 and 5 columns and the default of 3, the second sheet is used.
        /// </summary>
        private int minColumnCount = 3;
        /// <summary>
        /// One-based wizard step whose value is appended to "pnlStep" to find the panel to show.
        /// The next buttons raise it and both previous buttons lower it.
        /// </summary>
        private int step = 1;
        private int successRows;
        private string templateUrl;
        private DataTable dtSource;
        /// <summary>
        /// Key is the destination index, which is both the grdColumns row and the DestFields
        /// position. Value is the source column name bound to it. Only fields that were given a
        /// source appear.
        /// </summary>
        private Dictionary<int, string> fieldBoundMap;
        /// <summary>
        /// Public message texts meant for validation and import handlers; this class does not read
        /// them itself.
        /// </summary>
        public const string ERROR_EMPTY = "数据不能为空";
        public const string ERROR_ROW = "本行数据有错误";
        public const string ERROR_GROSS_ROW = "本行数据有严重错误，将不会被导入";
        public const string ERROR_FORMAT = "格式错误";
        private OnRowValidateEventHandler rowValidateHandler;
        private OnImportEventHandler importHandler;
        private OnImportCompletedEventHandler importCompletedHandler;
        private BackgroundWorker requestImportWorker;
        private BackgroundWorker requestTemplateWorker;

        public delegate void OnImportCompletedEventHandler(object sender, ImportCompletedEventArgs e);

        public delegate void OnImportEventHandler(BackgroundWorker sender, ImportEventArgs e);

        public delegate void OnRowValidateEventHandler(DataGridView sender, DataGridViewRowEventArgs e);

        public int MinColumnCount
        {
            get { return this.minColumnCount; }
            set { this.minColumnCount = value; }
        }

        public List<ImportField> DestFields
        {
            get { return this.destinationFields; }
            set { this.destinationFields = value; }
        }

        public int SuccessRows
        {
            get { return this.successRows; }
            set { this.successRows = value; }
        }

        public string TemplateUrl
        {
            get { return this.templateUrl; }
            set { this.templateUrl = value; }
        }

        public event OnRowValidateEventHandler OnRowValidate
        {
            // Synchronized accessors lock on the dialog instance while the delegate is combined or
            // removed.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.rowValidateHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.rowValidateHandler -= value;
            }
        }

        public event OnImportEventHandler OnImport
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.importHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.importHandler -= value;
            }
        }

        public event OnImportCompletedEventHandler OnImportCompleted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.importCompletedHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.importCompletedHandler -= value;
            }
        }

        /// <summary>
        /// Turning off column generation keeps grdPreview limited to the columns built in
        /// btnNext2_Click, rather than showing every column of dtSource. The call to OnStepChanged
        /// then shows step 1 and sizes the form to it.
        /// </summary>
        public DlgImportExcel()
        {
            InitializeComponent();
            this.grdPreview.AutoGenerateColumns = false;
            this.OnStepChanged();
        }

        private void DlgImportExcel_Load(object sender, EventArgs e)
        {
            // The template link is offered only for an http or https address, compared after
            // trimming and lower-casing. Any other value hides the link, so requestTemplateWorker
            // is never started for it.
            if (TemplateUrl != null && (TemplateUrl.Trim().ToLower().StartsWith("http://") || TemplateUrl.Trim().ToLower().StartsWith("https://")))
            {
                btnTemplate.Visible = true;
            }
            else
            {
                btnTemplate.Visible = false;
            }
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Excel文件|*.xls;*.xlsx;";
            dialog.CheckPathExists = true;
            dialog.CheckFileExists = true;
            dialog.Multiselect = false;
            if (dialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                this.txtFile.Text = dialog.FileName;
            }
        }

        /// <summary>
        /// Step 1 to 2. It loads the workbook, keeps the first qualifying sheet as dtSource, and
        /// fills grdColumns with one row per destination field. Any exception from loading is
        /// logged and shown, and the wizard stays on step 1.
        /// </summary>
        private void btnNext1_Click(object sender, EventArgs e)
        {
            if (this.txtFile.Text.Length <= 0)
            {
                MessageBox.Show("请先选择要导入的数据文件");
            }
            else if (!File.Exists(this.txtFile.Text))
            {
                MessageBox.Show(string.Format("文件“{0}”不存在", this.txtFile.Text));
            }
            else
            {
                try
                {
                    DataSet dataSet = ExcelManager.ImportExcel(this.txtFile.Text);
                    int index = -1;
                    for (int i = 0; i < dataSet.Tables.Count; i++)
                    {
                        if (dataSet.Tables[i].Columns.Count >= this.MinColumnCount)
                        {
                            index = i;
                            break;
                        }
                    }
                    // index stays -1 when the workbook has no tables, or when none has
                    // MinColumnCount columns.
                    if (index < 0)
                    {
                        MessageBox.Show("该Excel文件为空，或者数据不符合要求");
                    }
                    else
                    {
                        // A table from an earlier pass through this step is disposed before it is
                        // replaced.
                        if (this.dtSource != null)
                        {
                            this.dtSource.Dispose();
                        }
                        this.dtSource = dataSet.Tables[index];
                        this.grdColumns.Rows.Clear();
                        List<ImportField> sourceFields = new List<ImportField>();
                        for (int j = 0; j < this.dtSource.Columns.Count; j++)
                        {
                            // Columns with an empty name are left out, because an empty Name is
                            // kept for the "do not import" choice added below.
                            if (this.dtSource.Columns[j].ColumnName.Length > 0)
                            {
                                sourceFields.Add(new ImportField(this.dtSource.Columns[j].ColumnName, false));
                            }
                        }
                        // The empty Name is the value the combo stores for "do not import".
                        // btnNext2_Click and CheckFieldBind treat a cell value of zero length as
                        // unbound.
                        sourceFields.Add(new ImportField(string.Empty, "[不导入此列]"));
                        this.colSourceFields.DataSource = sourceFields;
                        this.colSourceFields.DisplayMember = "Caption";
                        this.colSourceFields.ValueMember = "Name";
                        // Column 0 holds "*" for required fields. Column 1 shows the caption, and
                        // its Tag keeps the ImportField. Column 2 is pre-selected with a source
                        // column whose name equals the caption, or with the empty "do not import"
                        // value.
                        for (int k = 0; k < this.DestFields.Count; k++)
                        {
                            int rowIndex = this.grdColumns.Rows.Add(new object[] { this.DestFields[k].MustRequest ? "*" : null, this.DestFields[k].Caption, this.MatchColumn(sourceFields, this.DestFields[k].Caption) });
                            this.grdColumns.Rows[rowIndex].Cells[1].Tag = this.DestFields[k];
                        }
                        this.step++;
                        this.OnStepChanged();
                    }
                }
                catch (Exception exception)
                {
                    Utility.WriteLine(exception.ToString());
                    MessageBox.Show("导入失败:" + exception.Message);
                }
            }
        }

        /// <summary>
        /// Matches by exact, case-sensitive equality between a source column name and the
        /// destination caption (not its Name). With no match it returns the empty string, which
        /// selects the "do not import" entry.
        /// </summary>
        private string MatchColumn(List<ImportField> sourceFields, string destField)
        {
            foreach (ImportField field in sourceFields)
            {
                if (field.Name.Length > 0 && field.Name.Equals(destField))
                {
                    return field.Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Hides every pnlStepN panel, counting from 1 and stopping at the first missing name, then
        /// shows the current one. It moves that panel to pnlStep1's position and sizes the form
        /// around it: a 406x148 panel gives a 466x228 form.
        /// </summary>
        private void OnStepChanged()
        {
            for (int i = 1; i < 5; i++)
            {
                Control control = this.Controls["pnlStep" + i];
                if (control == null)
                {
                    break;
                }
                control.Visible = false;
            }
            Control stepPanel = this.Controls["pnlStep" + this.step];
            if (stepPanel != null)
            {
                stepPanel.Visible = true;
                stepPanel.Location = this.pnlStep1.Location;
                this.Width = stepPanel.Width + 60;
                this.Height = stepPanel.Height + 80;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Step 2 to 3. It checks required bindings, records which destination fields were bound to
        /// which source columns, builds the preview columns and binds dtSource to grdPreview. At
        /// least one field must be bound to move on.
        /// </summary>
        private void btnNext2_Click(object sender, EventArgs e)
        {
            string unboundFields = this.CheckFieldBind();
            if (unboundFields.Length > 0)
            {
                MessageBox.Show("以下数据列必需绑定数据源：\n" + unboundFields);
            }
            else
            {
                this.fieldBoundMap = new Dictionary<int, string>();
                for (int i = 0; i < this.grdColumns.Rows.Count; i++)
                {
                    // The combo value is the source column Name. Zero length means "do not
                    // import", so that field gets no entry in fieldBoundMap.
                    string sourceColumn = this.grdColumns.Rows[i].Cells[2].Value.ToString();
                    if (sourceColumn.Length > 0)
                    {
                        this.fieldBoundMap.Add(i, sourceColumn);
                    }
                }
                if (this.fieldBoundMap.Count <= 0)
                {
                    MessageBox.Show("没有选定源数据列");
                }
                else
                {
                    this.step++;
                    this.OnStepChanged();
                    // Step 3 is reset to an editable state with the import button enabled and the
                    // finish button hidden. btnNext3_Click and the import completion undo these
                    // settings.
                    this.btnNext3.Enabled = true;
                    this.grdPreview.ReadOnly = false;
                    this.btnOK.Visible = false;
                    this.grdPreview.Columns.Clear();
                    foreach (int fieldIndex in this.fieldBoundMap.Keys)
                    {
                        DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                        column.HeaderText = this.DestFields[fieldIndex].Caption;
                        // Name and Tag hold the destination field name, which becomes the column
                        // name of the import table. DataPropertyName binds the column to the
                        // source column in dtSource.
                        column.Name = this.DestFields[fieldIndex].Name;
                        column.DataPropertyName = this.fieldBoundMap[fieldIndex];
                        column.Tag = this.DestFields[fieldIndex].Name;
                        this.grdPreview.Columns.Add(column);
                    }
                    // Walks backwards so that RemoveAt does not shift the rows still to be
                    // checked. The rows are removed from dtSource itself, so they are gone for the
                    // rest of the dialog's life.
                    for (int j = this.dtSource.Rows.Count - 1; j >= 0; j--)
                    {
                        if (IsEmptyRow(this.dtSource.Rows[j]))
                        {
                            this.dtSource.Rows.RemoveAt(j);
                        }
                    }
                    this.grdPreview.DataSource = this.dtSource;
                }
            }
        }

        /// <summary>
        /// Marks each required row that has no source with an error and clears the error on every
        /// other row. It returns the unbound captions, each followed by a comma, so unbound "A" and
        /// "B" give "A,B,". An empty result means all required fields are bound.
        /// </summary>
        private string CheckFieldBind()
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < this.grdColumns.Rows.Count; i++)
            {
                if (this.DestFields[i].MustRequest && this.grdColumns.Rows[i].Cells[2].Value.ToString().Length <= 0)
                {
                    this.grdColumns.Rows[i].ErrorText = "该数据列必需绑定";
                    builder.Append(this.grdColumns.Rows[i].Cells[1].Value + ",");
                    continue;
                }
                this.grdColumns.Rows[i].ErrorText = null;
            }
            return builder.ToString();
        }

        private int FindSourceField(string name)
        {
            for (int i = 0; i < this.dtSource.Columns.Count; i++)
            {
                if (this.dtSource.Columns[i].ColumnName.Equals(name))
                {
                    return i;
                }
            }
            return -1;
        }

        private void btnPrev1_Click(object sender, EventArgs e)
        {
            this.step--;
            this.OnStepChanged();
        }

        /// <summary>
        /// Handles RowPostPaint for both grids and draws a one-based row number near the left edge
        /// of the row. For example, row index 0 is drawn as "1", at 12 pixels right and 5 down from
        /// the row's corner.
        /// </summary>
        private void grdColumns_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(Color.Black))
            {
                string s = e.RowIndex.ToString();
                int rowNumber = 0;
                rowNumber = Convert.ToInt32(s) + 1;
                string rowNumberText = rowNumber.ToString();
                e.Graphics.DrawString(rowNumberText, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, brush, (float)(e.RowBounds.Location.X + 12), (float)(e.RowBounds.Location.Y + 5));
            }
        }

        private void grdColumns_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only edits to the source combo column (index 2) can change the binding, so only
            // those recheck the required fields.
            if ((e.RowIndex >= 0) && (e.ColumnIndex == 2))
            {
                this.CheckFieldBind();
            }
        }

        private void grdPreview_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // An edited preview cell clears its own error and then runs the whole row through
            // validation again. Without an OnRowValidate subscriber, nothing is checked.
            if ((e.RowIndex >= 0) && (this.rowValidateHandler != null))
            {
                this.grdPreview.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = null;
                this.PreRowValidate(this.grdPreview.Rows[e.RowIndex]);
            }
        }

        /// <summary>
        /// Runs after grdPreview has been bound to dtSource, so every row is validated once before
        /// the user edits anything.
        /// </summary>
        private void grdPreview_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            for (int i = 0; i < this.grdPreview.Rows.Count; i++)
            {
                if (this.rowValidateHandler != null)
                {
                    this.PreRowValidate(this.grdPreview.Rows[i]);
                }
            }
        }

        /// <summary>
        /// Clears the row's error text and background before calling the handler. Whatever the
        /// handler sets is then the row's whole state, and btnNext3_Click counts a row as faulty
        /// only if its ErrorText is not empty.
        /// </summary>
        private void PreRowValidate(DataGridViewRow row)
        {
            row.ErrorText = null;
            row.DefaultCellStyle.BackColor = Color.White;
            this.rowValidateHandler(this.grdPreview, new DataGridViewRowEventArgs(row));
        }

        /// <summary>
        /// Step 3 import. It asks for confirmation when rows carry errors, copies the grid into a
        /// string table, inserts a status column and starts the background import. The button and
        /// grid are then locked so the same rows cannot be imported twice.
        /// </summary>
        private void btnNext3_Click(object sender, EventArgs e)
        {
            int index;
            if (this.grdPreview.Rows.Count <= 0)
            {
                MessageBox.Show("没有可导入的数据行");
            }
            else
            {
                int errorRowCount = 0;
                for (index = 0; index < this.grdPreview.Rows.Count; index++)
                {
                    if ((this.grdPreview.Rows[index].ErrorText != null) && (this.grdPreview.Rows[index].ErrorText.Length > 0))
                    {
                        errorRowCount++;
                    }
                }
                if (((errorRowCount <= 0) || Utility.ShowConfirmDialog(string.Format("有 {0} 行数据有异常，可能在导入时被忽略，是否继续？", errorRowCount))))
                {
                    // The import table has an "Error" column first, then one column per preview
                    // column named by its destination field Name. Error holds "1" when the row had
                    // validation errors and "0" otherwise.
                    DataTable table = new DataTable();
                    table.Columns.Add("Error", typeof(string));
                    for (index = 0; index < this.grdPreview.Columns.Count; index++)
                    {
                        if (this.grdPreview.Columns[index].Tag != null)
                        {
                            table.Columns.Add(this.grdPreview.Columns[index].Tag.ToString(), typeof(string));
                            Utility.WriteLine("Column:" + this.grdPreview.Columns[index].Tag.ToString());
                        }
                    }
                    for (index = 0; index < this.grdPreview.Rows.Count; index++)
                    {
                        // One slot for the Error flag plus one for each preview column, with
                        // values trimmed. The status column has not been inserted yet, so cell i
                        // here matches table column i + 1.
                        string[] values = new string[this.grdPreview.Columns.Count + 1];
                        if (!string.IsNullOrEmpty(this.grdPreview.Rows[index].ErrorText))
                        {
                            values[0] = "1";
                        }
                        else
                        {
                            values[0] = "0";
                        }
                        for (int i = 0; i < this.grdPreview.Columns.Count; i++)
                        {
                            values[i + 1] = this.grdPreview.Rows[index].Cells[i].Value.ToString().Trim();
                        }
                        table.Rows.Add(values);
                    }
                    // The status column is inserted only after the table is built, so that it
                    // stays out of the data. From now on Cells[0] of each row is the status cell
                    // written by requestImportWorker_ProgressChanged.
                    DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                    column.HeaderText = "导入状态";
                    column.Name = "grdPreview_Column_Status";
                    column.Width = 0x4c;
                    column.ReadOnly = true;
                    column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    column.DefaultCellStyle.ForeColor = Color.SlateGray;
                    this.grdPreview.Columns.Insert(0, column);
                    this.ImportData(table);
                    this.btnNext3.Enabled = false;
                    this.grdPreview.ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// The worker is created once and reused. If it is still running, a second request is
        /// refused with a message and nothing new starts. The progress bar is shown only when the
        /// worker is first created.
        /// </summary>
        private void ImportData(DataTable dt)
        {
            if (this.requestImportWorker == null)
            {
                Utility.ShowProgressBar(this, dt.Rows.Count, "准备导入...");
                this.requestImportWorker = new BackgroundWorker();
                this.requestImportWorker.DoWork += new DoWorkEventHandler(this.requestImportWorker_DoWork);
                this.requestImportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.requestImportWorker_RunWorkerCompleted);
                this.requestImportWorker.WorkerReportsProgress = true;
                this.requestImportWorker.ProgressChanged += new ProgressChangedEventHandler(this.requestImportWorker_ProgressChanged);
            }
            else if (this.requestImportWorker.IsBusy)
            {
                MessageBox.Show("系统正忙，请不要重复提交请求");
                return;
            }
            this.requestImportWorker.RunWorkerAsync(dt);
        }

        /// <summary>
        /// Runs off the UI thread and passes each table row to OnImport. Every UI update goes
        /// through ReportProgress, whose state array holds the success count so far, a grid row
        /// index, an error flag (null means "in progress") and an error message. With no OnImport
        /// subscriber, every row counts as failed.
        /// </summary>
        private void requestImportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            int processedCount = 0;
            int successCount = 0;
            DataTable argument = e.Argument as DataTable;
            for (int i = 0; i < argument.Rows.Count; i++)
            {
                processedCount++;
                this.requestImportWorker.ReportProgress(processedCount, new object[] { successCount, i, null });
                bool isError = true;
                string errorMsg = null;
                int rowIndex = i;
                if (this.importHandler != null)
                {
                    ImportEventArgs importArgs = new ImportEventArgs();
                    importArgs.DataRow = argument.Rows[i];
                    importArgs.RowIndex = i;
                    this.importHandler(this.requestImportWorker, importArgs);
                    isError = importArgs.IsError;
                    errorMsg = importArgs.ErrorMsg;
                    // A handler may redirect the status to another grid row. A negative RowIndex
                    // keeps the current row.
                    if (importArgs.RowIndex >= 0)
                    {
                        rowIndex = importArgs.RowIndex;
                    }
                    // A handler may report results for extra rows too. These are posted as status
                    // updates only and are not added to successCount.
                    if (importArgs.OtherRowsArgs.Count > 0)
                    {
                        foreach (ImportEventArgs otherArgs in importArgs.OtherRowsArgs)
                        {
                            this.requestImportWorker.ReportProgress(processedCount, new object[] { successCount, otherArgs.RowIndex, otherArgs.IsError, otherArgs.ErrorMsg });
                        }
                    }
                }
                if (!isError)
                {
                    successCount++;
                }
                // processedCount counts processed rows from 1 to N, matching the progress bar maximum set to
                // the row count in ImportData.
                this.requestImportWorker.ReportProgress(processedCount, new object[] { successCount, rowIndex, isError, errorMsg });
            }
            argument.Dispose();
            // The result holds the total row count and the number of rows the handler reported as
            // successful, read in requestImportWorker_RunWorkerCompleted.
            e.Result = new int[] { argument.Rows.Count, successCount };
        }

        /// <summary>
        /// Runs on the UI thread and writes the row's status text into Cells[0], the status column,
        /// in blue for success and red for failure. The progress bar only moves on final reports; a
        /// null flag just marks the row as being imported.
        /// </summary>
        private void requestImportWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            object[] userState = e.UserState as object[];
            int index = (int)userState[1];
            if (userState[2] == null)
            {
                this.grdPreview.Rows[index].Cells[0].Value = "导入中...";
            }
            else
            {
                bool isError = (bool)userState[2];
                if (!isError)
                {
                    this.grdPreview.Rows[index].Cells[0].Value = "成功";
                    this.grdPreview.Rows[index].Cells[0].Style.ForeColor = Color.Blue;
                }
                else
                {
                    string errorMsg = (string)userState[3];
                    if (string.IsNullOrEmpty(errorMsg))
                    {
                        this.grdPreview.Rows[index].Cells[0].Value = "失败";
                    }
                    else
                    {
                        this.grdPreview.Rows[index].Cells[0].Value = "失败:" + errorMsg;
                    }
                    this.grdPreview.Rows[index].Cells[0].Style.ForeColor = Color.Red;
                }
                Utility.SetProgressBar(this, e.ProgressPercentage, string.Concat(new object[] { "正在导入，已成功 ", userState[0], " 行..." }));
            }
        }

        /// <summary>
        /// Hides the progress bar and shows the finish button whatever the outcome. Without an
        /// OnImportCompleted subscriber, it reports full success, partial success or total failure
        /// itself. Otherwise the subscriber gets the totals and may close the dialog with OK by
        /// setting CloseDialog.
        /// </summary>
        private void requestImportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Utility.CancelProgressBar(this);
            this.btnOK.Visible = true;
            if (e.Error != null)
            {
                Utility.WriteLine(e.Error.ToString());
                MessageBox.Show("导入失败:" + e.Error.Message);
            }
            else if (e.Result != null)
            {
                int[] result = e.Result as int[];
                this.SuccessRows = result[1];
                int total = result[0];
                if (this.importCompletedHandler == null)
                {
                    if (this.SuccessRows == total)
                    {
                        MessageBox.Show("成功导入 " + this.SuccessRows + " 行数据！");
                    }
                    else if (this.SuccessRows > 0)
                    {
                        MessageBox.Show("成功导入 " + this.SuccessRows + " 行数据，有 " + (total - this.SuccessRows) + " 行失败了！");
                    }
                    else
                    {
                        MessageBox.Show("导入失败，请重新选择导入的数据文件！");
                    }
                }
                else
                {
                    ImportCompletedEventArgs args = new ImportCompletedEventArgs();
                    args.Total = total;
                    args.Success = this.SuccessRows;
                    this.importCompletedHandler(this, args);
                    if (args.CloseDialog)
                    {
                        this.DialogResult = DialogResult.OK;
                    }
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void DlgImportExcel_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.dtSource != null)
            {
                this.dtSource.Dispose();
            }
        }

        /// <summary>
        /// Returns the value cast to string when the row's table has the column, otherwise an empty
        /// string.
        /// </summary>
        public static string GetCellData(DataRow row, string columnName)
        {
            if (row.Table.Columns.Contains(columnName))
            {
                return (string)row[columnName];
            }
            return string.Empty;
        }

        /// <summary>
        /// A row is empty when every value is null, DBNull, or blank after trimming. A single
        /// non-blank cell makes it non-empty.
        /// </summary>
        public static bool IsEmptyRow(DataRow row)
        {
            bool isEmpty = true;
            for (int i = 0; i < row.Table.Columns.Count; i++)
            {
                object value = row[i];
                if (((value != null) && !value.Equals(DBNull.Value)) && (value.ToString().Trim().Length > 0))
                {
                    isEmpty = false;
                    break;
                }
            }
            return isEmpty;
        }

        public static bool ContainColumn(DataRow row, string columnName)
        {
            return row.Table.Columns.Contains(columnName);
        }

        /// <summary>
        /// Returns the column names of the row's table, in column order.
        /// </summary>
        public static List<string> GetColumnNames(DataRow row)
        {
            List<string> names = new List<string>();
            for (int i = 0; i < row.Table.Columns.Count; i++)
            {
                names.Add(row.Table.Columns[i].ColumnName);
            }
            return names;
        }

        /// <summary>
        /// Requests cancellation of any earlier download worker, then starts a new one while a wait
        /// indicator is shown. requestTemplateWorker_DoWork does not check for cancellation, so
        /// only the newest worker is kept in the field.
        /// </summary>
        private void btnTemplate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (this.requestTemplateWorker != null)
            {
                this.requestTemplateWorker.CancelAsync();
            }
            Utility.ShowWait(this, null);
            this.requestTemplateWorker = new BackgroundWorker();
            this.requestTemplateWorker.WorkerSupportsCancellation = true;
            this.requestTemplateWorker.DoWork += new DoWorkEventHandler(this.requestTemplateWorker_DoWork);
            this.requestTemplateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.requestTemplateWorker_RunWorkerCompleted);
            this.requestTemplateWorker.RunWorkerAsync();
        }

        private void requestTemplateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Evmenia.DranoNo.Windows.Trans.MyWebClient client = new Trans.MyWebClient();
            byte[] data = client.GetData(this.TemplateUrl);
            e.Result = data;
        }

        /// <summary>
        /// The disposed check skips all UI work when the dialog closed before the download
        /// finished. A null result, including when the download threw, is reported as a failed
        /// download.
        /// </summary>
        private void requestTemplateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!this.IsDisposed)
            {
                Utility.CancelWait(this);
                byte[] result = e.Result as byte[];
                if (result != null)
                {
                    SaveFileDialog dialog = new SaveFileDialog();
                    dialog.Filter = "Excel文件|*.xls;*.xlsx";
                    dialog.AddExtension = true;
                    // The default extension is taken from the URL, so a template ending in .xlsx
                    // is saved as .xlsx.
                    dialog.DefaultExt = Path.GetExtension(this.TemplateUrl);
                    dialog.CheckPathExists = true;
                    dialog.FileName = "模板文件";
                    if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                    {
                        string fileName = dialog.FileName;
                        try
                        {
                            FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                            stream.Write(result, 0, result.Length);
                            stream.Close();
                            // After a successful save the user may open the file straight away
                            // with its associated program.
                            if (Utility.ShowQuestionDialog("下载成功，已将模板存至:" + fileName + "\n\n是否现在开始填写数据？"))
                            {
                                Utility.ProcessStart(fileName);
                            }
                        }
                        catch (Exception exception)
                        {
                            MessageBox.Show("保存文件失败：" + exception.Message);
                        }
                    }
                }
                else
                {
                    MessageBox.Show("下载失败");
                }
            }
        }
    }
}
