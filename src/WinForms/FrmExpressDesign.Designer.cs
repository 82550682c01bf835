namespace Evmenia.DranoNo.Windows.WinForms
{
	partial class FrmExpressDesign
	{
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		/// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码

		private void InitializeComponent()
		{
			this.pnlCanvas = new System.Windows.Forms.Panel();
			this.pnlAttributes = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.chkItalic = new System.Windows.Forms.CheckBox();
			this.txtTagValue = new FormatTextBox();
			this.chkBold = new System.Windows.Forms.CheckBox();
			this.txtFontSize = new FormatTextBox();
			this.cmbFont = new System.Windows.Forms.ComboBox();
			this.labLabelType = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.txtLabelHeight = new FormatTextBox();
			this.txtLabelWidth = new FormatTextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.labLocation = new System.Windows.Forms.Label();
			this.pnlBody = new System.Windows.Forms.Panel();
			this.picBackgound = new System.Windows.Forms.PictureBox();
			this.pnlLeftRuler = new System.Windows.Forms.Panel();
			this.layoutRuler2 = new LayoutRuler();
			this.pnlTopRuler = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.layoutRuler1 = new LayoutRuler();
			this.pnlLabelList = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.lstOrderSet = new System.Windows.Forms.ListBox();
			this.label3 = new System.Windows.Forms.Label();
			this.lstReceiverSet = new System.Windows.Forms.ListBox();
			this.label2 = new System.Windows.Forms.Label();
			this.lstSenderSet = new System.Windows.Forms.ListBox();
			this.labDropLabel = new System.Windows.Forms.Label();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.btnSave = new System.Windows.Forms.ToolStripButton();
			this.btnPrint = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripLabel5 = new System.Windows.Forms.ToolStripLabel();
			this.txtName = new System.Windows.Forms.ToolStripTextBox();
			this.labBackgroud = new System.Windows.Forms.ToolStripLabel();
			this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
			this.txtWidth = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
			this.txtHeight = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripLabel4 = new System.Windows.Forms.ToolStripLabel();
			this.btnAddLabel = new System.Windows.Forms.ToolStripButton();
			this.btnDelLabel = new System.Windows.Forms.ToolStripButton();
			this.btnLabelAttr = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.btnBack = new System.Windows.Forms.ToolStripButton();
			this.btnHelp = new System.Windows.Forms.ToolStripButton();
			this.cmbForms = new System.Windows.Forms.ComboBox();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.pnlCanvas.SuspendLayout();
			this.pnlAttributes.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.pnlBody.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picBackgound)).BeginInit();
			this.pnlLeftRuler.SuspendLayout();
			this.pnlTopRuler.SuspendLayout();
			this.pnlLabelList.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlCanvas
			// 
			this.pnlCanvas.AutoScroll = true;
			this.pnlCanvas.Controls.Add(this.pnlAttributes);
			this.pnlCanvas.Controls.Add(this.pnlBody);
			this.pnlCanvas.Controls.Add(this.pnlLeftRuler);
			this.pnlCanvas.Controls.Add(this.pnlTopRuler);
			this.pnlCanvas.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlCanvas.Location = new System.Drawing.Point(0, 55);
			this.pnlCanvas.Name = "pnlCanvas";
			this.pnlCanvas.Size = new System.Drawing.Size(1223, 595);
			this.pnlCanvas.TabIndex = 0;
			// 
			// pnlAttributes
			// 
			this.pnlAttributes.BackColor = System.Drawing.SystemColors.Control;
			this.pnlAttributes.Controls.Add(this.panel2);
			this.pnlAttributes.Controls.Add(this.panel3);
			this.pnlAttributes.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlAttributes.Location = new System.Drawing.Point(20, 545);
			this.pnlAttributes.Name = "pnlAttributes";
			this.pnlAttributes.Size = new System.Drawing.Size(1203, 50);
			this.pnlAttributes.TabIndex = 8;
			// 
			// panel2
			// 
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel2.Controls.Add(this.chkItalic);
			this.panel2.Controls.Add(this.txtTagValue);
			this.panel2.Controls.Add(this.chkBold);
			this.panel2.Controls.Add(this.txtFontSize);
			this.panel2.Controls.Add(this.cmbFont);
			this.panel2.Controls.Add(this.labLabelType);
			this.panel2.Controls.Add(this.label5);
			this.panel2.Controls.Add(this.label1);
			this.panel2.Controls.Add(this.label7);
			this.panel2.Controls.Add(this.label6);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(681, 50);
			this.panel2.TabIndex = 19;
			// 
			// chkItalic
			// 
			this.chkItalic.AutoSize = true;
			this.chkItalic.Location = new System.Drawing.Point(524, 16);
			this.chkItalic.Name = "chkItalic";
			this.chkItalic.Size = new System.Drawing.Size(48, 16);
			this.chkItalic.TabIndex = 17;
			this.chkItalic.Text = "斜体";
			this.chkItalic.UseVisualStyleBackColor = true;
			// 
			// txtTagValue
			// 
			this.txtTagValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtTagValue.Location = new System.Drawing.Point(76, 14);
			this.txtTagValue.Match = "";
			this.txtTagValue.MatchMessage = "格式错误，请重输";
			this.txtTagValue.MustInput = true;
			this.txtTagValue.Name = "txtTagValue";
			this.txtTagValue.NoInputMessage = "请输入";
			this.txtTagValue.Size = new System.Drawing.Size(116, 21);
			this.txtTagValue.TabIndex = 10;
			// 
			// chkBold
			// 
			this.chkBold.AutoSize = true;
			this.chkBold.Location = new System.Drawing.Point(470, 16);
			this.chkBold.Name = "chkBold";
			this.chkBold.Size = new System.Drawing.Size(48, 16);
			this.chkBold.TabIndex = 16;
			this.chkBold.Text = "粗体";
			this.chkBold.UseVisualStyleBackColor = true;
			// 
			// txtFontSize
			// 
			this.txtFontSize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtFontSize.Location = new System.Drawing.Point(371, 14);
			this.txtFontSize.Match = "int+";
			this.txtFontSize.MatchMessage = "格式错误，请填写整数";
			this.txtFontSize.MustInput = true;
			this.txtFontSize.Name = "txtFontSize";
			this.txtFontSize.NoInputMessage = "请输入";
			this.txtFontSize.Size = new System.Drawing.Size(24, 21);
			this.txtFontSize.TabIndex = 15;
			this.txtFontSize.Text = "10";
			this.txtFontSize.Leave += new System.EventHandler(this.txtFontSize_Leave);
			// 
			// cmbFont
			// 
			this.cmbFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFont.FormattingEnabled = true;
			this.cmbFont.Location = new System.Drawing.Point(242, 14);
			this.cmbFont.Name = "cmbFont";
			this.cmbFont.Size = new System.Drawing.Size(74, 20);
			this.cmbFont.TabIndex = 13;
			// 
			// labLabelType
			// 
			this.labLabelType.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labLabelType.Location = new System.Drawing.Point(4, 18);
			this.labLabelType.Margin = new System.Windows.Forms.Padding(0);
			this.labLabelType.Name = "labLabelType";
			this.labLabelType.Size = new System.Drawing.Size(78, 12);
			this.labLabelType.TabIndex = 11;
			this.labLabelType.Text = "系统标签：";
			this.labLabelType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.label5.Location = new System.Drawing.Point(207, 18);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(41, 12);
			this.label5.TabIndex = 9;
			this.label5.Text = "字体：";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(401, 17);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(17, 12);
			this.label1.TabIndex = 14;
			this.label1.Text = "pt";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.label7.Location = new System.Drawing.Point(336, 18);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(41, 12);
			this.label7.TabIndex = 12;
			this.label7.Text = "字号：";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.label6.Location = new System.Drawing.Point(435, 18);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(41, 12);
			this.label6.TabIndex = 8;
			this.label6.Text = "样式：";
			// 
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.Color.LightCyan;
			this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel3.Controls.Add(this.txtLabelHeight);
			this.panel3.Controls.Add(this.txtLabelWidth);
			this.panel3.Controls.Add(this.label9);
			this.panel3.Controls.Add(this.labLocation);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel3.Location = new System.Drawing.Point(681, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(522, 50);
			this.panel3.TabIndex = 20;
			this.panel3.Leave += new System.EventHandler(this.txtLabelHeight_Leave);
			// 
			// txtLabelHeight
			// 
			this.txtLabelHeight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtLabelHeight.Location = new System.Drawing.Point(124, 12);
			this.txtLabelHeight.Match = "int+";
			this.txtLabelHeight.MatchMessage = "格式错误，请填写整数";
			this.txtLabelHeight.MustInput = true;
			this.txtLabelHeight.Name = "txtLabelHeight";
			this.txtLabelHeight.NoInputMessage = "请输入";
			this.txtLabelHeight.Size = new System.Drawing.Size(33, 21);
			this.txtLabelHeight.TabIndex = 16;
			this.txtLabelHeight.Text = "0";
			this.txtLabelHeight.Leave += new System.EventHandler(this.txtLabelHeight_Leave);
			// 
			// txtLabelWidth
			// 
			this.txtLabelWidth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtLabelWidth.Location = new System.Drawing.Point(76, 12);
			this.txtLabelWidth.Match = "int+";
			this.txtLabelWidth.MatchMessage = "格式错误，请填写整数";
			this.txtLabelWidth.MustInput = true;
			this.txtLabelWidth.Name = "txtLabelWidth";
			this.txtLabelWidth.NoInputMessage = "请输入";
			this.txtLabelWidth.Size = new System.Drawing.Size(33, 21);
			this.txtLabelWidth.TabIndex = 15;
			this.txtLabelWidth.Text = "0";
			this.txtLabelWidth.Leave += new System.EventHandler(this.txtLabelWidth_Leave);
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.label9.ForeColor = System.Drawing.Color.MediumBlue;
			this.label9.Location = new System.Drawing.Point(11, 16);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(180, 12);
			this.label9.TabIndex = 8;
			this.label9.Text = "标签尺寸：     x      毫米";
			// 
			// labLocation
			// 
			this.labLocation.AutoSize = true;
			this.labLocation.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labLocation.Location = new System.Drawing.Point(201, 16);
			this.labLocation.Name = "labLocation";
			this.labLocation.Size = new System.Drawing.Size(125, 12);
			this.labLocation.TabIndex = 8;
			this.labLocation.Tag = "位置：X={0},Y={1} 毫米";
			this.labLocation.Text = "位置：X=20,Y=35 毫米";
			// 
			// pnlBody
			// 
			this.pnlBody.AllowDrop = true;
			this.pnlBody.AutoScroll = true;
			this.pnlBody.BackColor = System.Drawing.SystemColors.Control;
			this.pnlBody.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pnlBody.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlBody.Controls.Add(this.picBackgound);
			this.pnlBody.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlBody.Location = new System.Drawing.Point(20, 20);
			this.pnlBody.Margin = new System.Windows.Forms.Padding(30);
			this.pnlBody.Name = "pnlBody";
			this.pnlBody.Size = new System.Drawing.Size(1203, 575);
			this.pnlBody.TabIndex = 5;
			this.pnlBody.Click += new System.EventHandler(this.pnlBody_Click);
			this.pnlBody.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnlBody_MouseUp);
			this.pnlBody.DragEnter += new System.Windows.Forms.DragEventHandler(this.pnlBody_DragEnter);
			// 
			// picBackgound
			// 
			this.picBackgound.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.picBackgound.Location = new System.Drawing.Point(4, 4);
			this.picBackgound.Name = "picBackgound";
			this.picBackgound.Size = new System.Drawing.Size(100, 100);
			this.picBackgound.TabIndex = 0;
			this.picBackgound.TabStop = false;
			this.picBackgound.Click += new System.EventHandler(this.picBackgound_Click);
			// 
			// pnlLeftRuler
			// 
			this.pnlLeftRuler.Controls.Add(this.layoutRuler2);
			this.pnlLeftRuler.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlLeftRuler.Location = new System.Drawing.Point(0, 20);
			this.pnlLeftRuler.Name = "pnlLeftRuler";
			this.pnlLeftRuler.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
			this.pnlLeftRuler.Size = new System.Drawing.Size(20, 575);
			this.pnlLeftRuler.TabIndex = 4;
			// 
			// layoutRuler2
			// 
			this.layoutRuler2.BackColor = System.Drawing.Color.White;
			this.layoutRuler2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.layoutRuler2.Dock = System.Windows.Forms.DockStyle.Left;
			this.layoutRuler2.Horizontal = false;
			this.layoutRuler2.Location = new System.Drawing.Point(2, 0);
			this.layoutRuler2.Name = "layoutRuler2";
			this.layoutRuler2.Size = new System.Drawing.Size(18, 575);
			this.layoutRuler2.StartMargin = 4;
			this.layoutRuler2.TabIndex = 0;
			// 
			// pnlTopRuler
			// 
			this.pnlTopRuler.BackColor = System.Drawing.SystemColors.Control;
			this.pnlTopRuler.Controls.Add(this.panel1);
			this.pnlTopRuler.Controls.Add(this.layoutRuler1);
			this.pnlTopRuler.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTopRuler.Location = new System.Drawing.Point(0, 0);
			this.pnlTopRuler.Name = "pnlTopRuler";
			this.pnlTopRuler.Padding = new System.Windows.Forms.Padding(20, 2, 0, 0);
			this.pnlTopRuler.Size = new System.Drawing.Size(1223, 20);
			this.pnlTopRuler.TabIndex = 3;
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Location = new System.Drawing.Point(3, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(15, 15);
			this.panel1.TabIndex = 1;
			// 
			// layoutRuler1
			// 
			this.layoutRuler1.BackColor = System.Drawing.Color.White;
			this.layoutRuler1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.layoutRuler1.Dock = System.Windows.Forms.DockStyle.Top;
			this.layoutRuler1.Horizontal = true;
			this.layoutRuler1.Location = new System.Drawing.Point(20, 2);
			this.layoutRuler1.Name = "layoutRuler1";
			this.layoutRuler1.Size = new System.Drawing.Size(1203, 15);
			this.layoutRuler1.StartMargin = 4;
			this.layoutRuler1.TabIndex = 0;
			// 
			// pnlLabelList
			// 
			this.pnlLabelList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlLabelList.Controls.Add(this.groupBox1);
			this.pnlLabelList.Dock = System.Windows.Forms.DockStyle.Right;
			this.pnlLabelList.Location = new System.Drawing.Point(1003, 55);
			this.pnlLabelList.Name = "pnlLabelList";
			this.pnlLabelList.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
			this.pnlLabelList.Size = new System.Drawing.Size(220, 595);
			this.pnlLabelList.TabIndex = 2;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.lstOrderSet);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.lstReceiverSet);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.lstSenderSet);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Location = new System.Drawing.Point(0, 6);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(216, 585);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "请拖拽字段到右侧设计区";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold);
			this.label4.Location = new System.Drawing.Point(6, 388);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(57, 12);
			this.label4.TabIndex = 1;
			this.label4.Text = "订单字段";
			// 
			// lstOrderSet
			// 
			this.lstOrderSet.Font = new System.Drawing.Font("宋体", 10F);
			this.lstOrderSet.FormattingEnabled = true;
			this.lstOrderSet.Location = new System.Drawing.Point(6, 406);
			this.lstOrderSet.Name = "lstOrderSet";
			this.lstOrderSet.Size = new System.Drawing.Size(200, 160);
			this.lstOrderSet.TabIndex = 0;
			this.lstOrderSet.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lstReceiverSet_MouseUp);
			this.lstOrderSet.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lstReceiverSet_MouseMove);
			this.lstOrderSet.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lstReceiverSet_MouseDown);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold);
			this.label3.Location = new System.Drawing.Point(6, 213);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(70, 12);
			this.label3.TabIndex = 1;
			this.label3.Text = "收件人字段";
			// 
			// lstReceiverSet
			// 
			this.lstReceiverSet.Font = new System.Drawing.Font("宋体", 10F);
			this.lstReceiverSet.FormattingEnabled = true;
			this.lstReceiverSet.Location = new System.Drawing.Point(6, 231);
			this.lstReceiverSet.Name = "lstReceiverSet";
			this.lstReceiverSet.Size = new System.Drawing.Size(200, 147);
			this.lstReceiverSet.TabIndex = 0;
			this.lstReceiverSet.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lstReceiverSet_MouseUp);
			this.lstReceiverSet.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lstReceiverSet_MouseMove);
			this.lstReceiverSet.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lstReceiverSet_MouseDown);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold);
			this.label2.Location = new System.Drawing.Point(6, 21);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(70, 12);
			this.label2.TabIndex = 1;
			this.label2.Text = "寄件人字段";
			// 
			// lstSenderSet
			// 
			this.lstSenderSet.Font = new System.Drawing.Font("宋体", 10F);
			this.lstSenderSet.FormattingEnabled = true;
			this.lstSenderSet.Location = new System.Drawing.Point(6, 39);
			this.lstSenderSet.Name = "lstSenderSet";
			this.lstSenderSet.Size = new System.Drawing.Size(200, 160);
			this.lstSenderSet.TabIndex = 0;
			this.lstSenderSet.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lstReceiverSet_MouseUp);
			this.lstSenderSet.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lstReceiverSet_MouseMove);
			this.lstSenderSet.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lstReceiverSet_MouseDown);
			// 
			// labDropLabel
			// 
			this.labDropLabel.AutoSize = true;
			this.labDropLabel.BackColor = System.Drawing.Color.PowderBlue;
			this.labDropLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labDropLabel.Cursor = System.Windows.Forms.Cursors.SizeAll;
			this.labDropLabel.Font = new System.Drawing.Font("宋体", 12F);
			this.labDropLabel.Location = new System.Drawing.Point(0, 0);
			this.labDropLabel.Name = "labDropLabel";
			this.labDropLabel.Size = new System.Drawing.Size(90, 18);
			this.labDropLabel.TabIndex = 2;
			this.labDropLabel.Text = "[拖拽标签]";
			this.labDropLabel.Visible = false;
			// 
			// toolStrip1
			// 
			this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.btnSave,
			this.btnPrint,
			this.toolStripSeparator1,
			this.toolStripLabel5,
			this.txtName,
			this.labBackgroud,
			this.toolStripLabel2,
			this.txtWidth,
			this.toolStripLabel3,
			this.txtHeight,
			this.toolStripLabel4,
			this.btnAddLabel,
			this.btnDelLabel,
			this.btnLabelAttr,
			this.toolStripSeparator2,
			this.btnBack,
			this.btnHelp});
			this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(1223, 55);
			this.toolStrip1.TabIndex = 8;
			this.toolStrip1.Text = "工具栏";
			// 
			// btnSave
			// 
			this.btnSave.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_save;
			this.btnSave.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnSave.Margin = new System.Windows.Forms.Padding(1);
			this.btnSave.Name = "btnSave";
			this.btnSave.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnSave.Size = new System.Drawing.Size(71, 53);
			this.btnSave.Text = "保存(&S)";
			this.btnSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.btnSave.ToolTipText = "保存模板";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnPrint
			// 
			this.btnPrint.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_find;
			this.btnPrint.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnPrint.Margin = new System.Windows.Forms.Padding(1);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnPrint.Size = new System.Drawing.Size(72, 53);
			this.btnPrint.Text = "预览(&V)";
			this.btnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.btnPrint.ToolTipText = "打印预览";
			this.btnPrint.Visible = false;
			this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 55);
			// 
			// toolStripLabel5
			// 
			this.toolStripLabel5.Name = "toolStripLabel5";
			this.toolStripLabel5.Size = new System.Drawing.Size(32, 52);
			this.toolStripLabel5.Text = "名称";
			// 
			// txtName
			// 
			this.txtName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtName.ForeColor = System.Drawing.Color.Blue;
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(90, 55);
			this.txtName.Text = "EMS";
			// 
			// labBackgroud
			// 
			this.labBackgroud.Margin = new System.Windows.Forms.Padding(1, 1, 0, 2);
			this.labBackgroud.Name = "labBackgroud";
			this.labBackgroud.Size = new System.Drawing.Size(32, 52);
			this.labBackgroud.Text = "背景";
			// 
			// toolStripLabel2
			// 
			this.toolStripLabel2.Margin = new System.Windows.Forms.Padding(130, 1, 0, 2);
			this.toolStripLabel2.Name = "toolStripLabel2";
			this.toolStripLabel2.Size = new System.Drawing.Size(32, 52);
			this.toolStripLabel2.Text = "宽度";
			// 
			// txtWidth
			// 
			this.txtWidth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtWidth.Name = "txtWidth";
			this.txtWidth.Size = new System.Drawing.Size(30, 55);
			this.txtWidth.Text = "0.0";
			this.txtWidth.Leave += new System.EventHandler(this.txtWidth_TextChanged);
			// 
			// toolStripLabel3
			// 
			this.toolStripLabel3.Name = "toolStripLabel3";
			this.toolStripLabel3.Size = new System.Drawing.Size(57, 52);
			this.toolStripLabel3.Text = "cm  高度";
			// 
			// txtHeight
			// 
			this.txtHeight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtHeight.Name = "txtHeight";
			this.txtHeight.Size = new System.Drawing.Size(30, 55);
			this.txtHeight.Text = "0.0";
			this.txtHeight.Leave += new System.EventHandler(this.txtHeight_TextChanged);
			// 
			// toolStripLabel4
			// 
			this.toolStripLabel4.Name = "toolStripLabel4";
			this.toolStripLabel4.Size = new System.Drawing.Size(25, 52);
			this.toolStripLabel4.Text = "cm";
			// 
			// btnAddLabel
			// 
			this.btnAddLabel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_font_add;
			this.btnAddLabel.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnAddLabel.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnAddLabel.Margin = new System.Windows.Forms.Padding(1);
			this.btnAddLabel.Name = "btnAddLabel";
			this.btnAddLabel.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnAddLabel.Size = new System.Drawing.Size(72, 53);
			this.btnAddLabel.Text = "新建(&A)";
			this.btnAddLabel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.btnAddLabel.ToolTipText = "新增自定义标签";
			this.btnAddLabel.Click += new System.EventHandler(this.btnAddLabel_Click);
			// 
			// btnDelLabel
			// 
			this.btnDelLabel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_font_delete;
			this.btnDelLabel.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnDelLabel.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnDelLabel.Margin = new System.Windows.Forms.Padding(1);
			this.btnDelLabel.Name = "btnDelLabel";
			this.btnDelLabel.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnDelLabel.Size = new System.Drawing.Size(73, 53);
			this.btnDelLabel.Text = "删除(&D)";
			this.btnDelLabel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.btnDelLabel.ToolTipText = "删除标签";
			this.btnDelLabel.Click += new System.EventHandler(this.btnDelLabel_Click);
			// 
			// btnLabelAttr
			// 
			this.btnLabelAttr.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_Properties;
			this.btnLabelAttr.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnLabelAttr.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnLabelAttr.Margin = new System.Windows.Forms.Padding(1);
			this.btnLabelAttr.Name = "btnLabelAttr";
			this.btnLabelAttr.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnLabelAttr.Size = new System.Drawing.Size(71, 53);
			this.btnLabelAttr.Text = "属性(&P)";
			this.btnLabelAttr.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.btnLabelAttr.ToolTipText = "标签属性";
			this.btnLabelAttr.Click += new System.EventHandler(this.btnLabelAttr_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 55);
			// 
			// btnBack
			// 
			this.btnBack.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Previous;
			this.btnBack.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnBack.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnBack.Margin = new System.Windows.Forms.Padding(1);
			this.btnBack.Name = "btnBack";
			this.btnBack.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnBack.Size = new System.Drawing.Size(72, 53);
			this.btnBack.Text = "返回(&C)";
			this.btnBack.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.btnBack.ToolTipText = "返回主界面";
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Help;
			this.btnHelp.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnHelp.Margin = new System.Windows.Forms.Padding(1);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnHelp.Size = new System.Drawing.Size(73, 53);
			this.btnHelp.Text = "帮助(&H)";
			this.btnHelp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.btnHelp.ToolTipText = "在线帮助";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// cmbForms
			// 
			this.cmbForms.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbForms.FormattingEnabled = true;
			this.cmbForms.Location = new System.Drawing.Point(247, 17);
			this.cmbForms.Name = "cmbForms";
			this.cmbForms.Size = new System.Drawing.Size(126, 20);
			this.cmbForms.TabIndex = 9;
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "图片文件|*.jpg;*.gif;*.png";
			// 
			// FrmExpressDesign
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.ClientSize = new System.Drawing.Size(1223, 650);
			this.Controls.Add(this.cmbForms);
			this.Controls.Add(this.labDropLabel);
			this.Controls.Add(this.pnlLabelList);
			this.Controls.Add(this.pnlCanvas);
			this.Controls.Add(this.toolStrip1);
			this.Name = "FrmExpressDesign";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "快递单模板设计 - ";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.Form2_Load);
			this.pnlCanvas.ResumeLayout(false);
			this.pnlAttributes.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.pnlBody.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picBackgound)).EndInit();
			this.pnlLeftRuler.ResumeLayout(false);
			this.pnlTopRuler.ResumeLayout(false);
			this.pnlLabelList.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Panel pnlCanvas;
		private System.Windows.Forms.Panel pnlLeftRuler;
		private LayoutRuler layoutRuler2;
		private System.Windows.Forms.Panel pnlTopRuler;
		private LayoutRuler layoutRuler1;
		private System.Windows.Forms.Panel pnlBody;
		private System.Windows.Forms.PictureBox picBackgound;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ListBox lstSenderSet;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ListBox lstOrderSet;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ListBox lstReceiverSet;
		private System.Windows.Forms.Label labDropLabel;
		private System.Windows.Forms.Panel pnlLabelList;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton btnPrint;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton btnBack;
		private System.Windows.Forms.ToolStripButton btnHelp;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripLabel labBackgroud;
		private System.Windows.Forms.ToolStripButton btnSave;
		private System.Windows.Forms.ToolStripButton btnAddLabel;
		private System.Windows.Forms.ToolStripButton btnLabelAttr;
		private System.Windows.Forms.ToolStripLabel toolStripLabel2;
		private System.Windows.Forms.ToolStripTextBox txtWidth;
		private System.Windows.Forms.ToolStripLabel toolStripLabel3;
		private System.Windows.Forms.ToolStripTextBox txtHeight;
		private System.Windows.Forms.ToolStripLabel toolStripLabel4;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ComboBox cmbForms;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.ToolStripButton btnDelLabel;
		private System.Windows.Forms.ToolStripTextBox txtName;
		private System.Windows.Forms.ToolStripLabel toolStripLabel5;
		private System.Windows.Forms.CheckBox chkItalic;
		private System.Windows.Forms.CheckBox chkBold;
		private System.Windows.Forms.ComboBox cmbFont;
		private System.Windows.Forms.Label label1;
		private FormatTextBox txtFontSize;
		private FormatTextBox txtTagValue;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label labLabelType;
		private System.Windows.Forms.Panel pnlAttributes;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label labLocation;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private FormatTextBox txtLabelHeight;
		private FormatTextBox txtLabelWidth;
	}
}
