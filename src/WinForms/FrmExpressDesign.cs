/*
 * Lets a user lay out a waybill template visually: a background picture sized in centimetres sits
 * inside pnlBody, and labels are placed over it. A label is either a system field dragged from one
 * of the three list boxes or custom text added with btnAddLabel, and it is moved with the mouse or
 * arrow keys and styled from the attribute bar. Each on-canvas Label keeps its data in borrowed
 * properties: Tag holds the source ExpressLabel for system fields and stays null for custom text,
 * IsAccessible holds the codebar flag, AccessibleDescription holds "IsSingleLine", and AutoSize
 * true means no fixed size. Form2_Load converts the stored template from centimetres to pixels,
 * BuildContent converts the canvas back, and background workers download the picture or post a
 * create or modify call. currentLabel is the single selection that the attribute handlers edit.
 */
#region

using System;
using System.Net;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using System.Text.RegularExpressions;
using Evmenia.DranoNo.Windows.Trans;
using System.Drawing.Text;
using System.Collections.Specialized;
using System.Text;
using System.Drawing.Imaging;
using System.IO;
#endregion

namespace Evmenia.DranoNo.Windows.WinForms
{
	/// <summary>
	/// 修改设计快递单模板
	/// </summary>
	public partial class FrmExpressDesign : Form
	{
		/// <summary>
		/// 构造函数 初始化组件
		/// </summary>
		public FrmExpressDesign()
		{
			InitializeComponent();
			init();
		}

		private Point mousePoint = new Point();//相对拖拽标签控件的位置 
		/// <summary>
		/// 当前选中的标签
		/// </summary>
		private Label currentLabel;
		/// <summary>
		/// 标签是否处于拖拽中
		/// </summary>
		private bool mousedown1;
		/// <summary>
		/// 标签初始化
		/// </summary>
		private void init()
		{
			// Binds each field list to an ExpressMessage set, showing each item's Text with Name
			// as the value; lstReceiverSet_MouseDown later casts the selected item to
			// ExpressLabel.
			this.Text += template.Name;
			txtName.Text = template.Name;
			lstSenderSet.DataSource = ExpressMessage.SenderSet;
			lstSenderSet.DisplayMember = "Text";
			lstSenderSet.ValueMember = "Name";

			lstReceiverSet.DataSource = ExpressMessage.ReceiverSet;
			lstReceiverSet.DisplayMember = "Text";
			lstReceiverSet.ValueMember = "Name";

			lstOrderSet.DataSource = ExpressMessage.OrderSet;
			lstOrderSet.DisplayMember = "Text";
			lstOrderSet.ValueMember = "Name";

			// Only cached templates with a non-empty Background are offered, and those whose
			// OrganId is empty get the "-[内置]" suffix. The two action entries are appended last,
			// and cmbForms_SelectedIndexChanged finds them by position (Count-2 and Count-1), so
			// they must remain the final two items.
			List<Option> collection = new List<Option>();
			foreach (ExpressTemplate t in AppCache.ExpressTemplateList)
			{
				if (t.Background.Length > 0)
				{
					string note = t.OrganId.Length > 0 ? "" : "-[内置]";
					collection.Add(new Option(t.Background, t.Name + note));
				}
			}

			collection.Add(new Option("1", "→搜索在线背景图"));
			collection.Add(new Option("2", "→从本地导入图片"));
			cmbForms.DataSource = collection;
			cmbForms.DisplayMember = "Text";
			cmbForms.ValueMember = "Value";


			// Installed font families are listed by name so that SetCurrentLable can select a
			// label's family through SelectedValue.
			InstalledFontCollection col = new InstalledFontCollection();
			cmbFont.DataSource = col.Families;
			cmbFont.DisplayMember = "Name";
			cmbFont.ValueMember = "Name";
		}
		/// <summary>
		/// 构造函数 初始化组件，通过从服务器端获取的模板对象修修改
		/// </summary>
		/// <param name="template">
		/// 待修改的模板
		/// </param>
		public FrmExpressDesign(ExpressTemplate template)
		{
			// The template is stored before init runs, because init reads template.Name.
			this.template = template;
			InitializeComponent();
			init();
		}
		private ExpressTemplate template;
		/// <summary>
		/// 从url下载背景图片参数
		/// </summary>
		private string localPic;
		/// <summary>
		/// 从url下载背景图片参数
		/// </summary>
		public string LocalPic
		{
			get { return localPic; }
			set { localPic = value; }
		}

		/// <summary>
		/// 初始化 填充数据
		/// </summary>
		private void Form2_Load(object sender, EventArgs e)
		{
			// Does nothing without a template. A Background longer than 10 characters is treated
			// as a URL and downloaded asynchronously; otherwise LocalPic, if set, is read from
			// disk.
			if (template != null)
			{

				this.content = ExpressTemplateContent.ParseXml(template.Content);

				//修改时 加载背景图片
				if (template.Background.Length > 10)
				{
					LoadImage(template.Background);
					cmbForms.SelectedValue = template.Background;
				}
				else if (LocalPic != null)
				{


					FileStream f = new FileStream(localPic, FileMode.Open);

					// The whole file is kept in bgData so EncodeBackgroundImg can send the same
					// bytes on save.
					bgData = new byte[f.Length];
					f.Read(bgData, 0, bgData.Length);
					f.Close();

					Image temp_img = Image.FromStream(new MemoryStream(bgData));

					//压 缩
					if (temp_img != null && temp_img.Width > 1024)
					{
						// Images wider than 1024 px are redrawn within 1024x800 as JPEG at quality
						// 80, and bgData is replaced so the smaller bytes are uploaded.
						// GetPicThumbnail disposes temp_img, so the picture is decoded again from
						// the new bytes.
						MemoryStream ms_img = GetPicThumbnail(temp_img, 800, 1024, 80);
						if (ms_img != null)
						{
							bgData = ms_img.ToArray();
							temp_img = Image.FromStream(new MemoryStream(bgData));
							ms_img.Dispose();
						}
					}

					picBackgound.BackgroundImage = temp_img;

					cmbForms.SelectedValue = "";
				}

				// The handler is attached only after the initial SelectedValue is set, so loading
				// a template does not start a second download or set bgChanged.
				cmbForms.SelectedIndexChanged += new EventHandler(cmbForms_SelectedIndexChanged);

				txtWidth.Text = content.Width.ToString();
				txtHeight.Text = content.Height.ToString();

				// The picture's size comes from the stored centimetres, and its top-left corner is
				// the origin for every label position.
				picBackgound.Width = DPIUtil.CMToPx(content.Width);
				picBackgound.Height = DPIUtil.CMToPx(content.Height);

				foreach (ExpressLabel label in content.LabelSet)
				{
					// Stored offsets in cm are converted to pixels and shifted by the picture's
					// Left/Top, because the labels are children of pnlBody and not of the picture.
					// A label passes itself as the tag only when it has a Name, so labels without
					// a name come back as custom labels with a null Tag.
					AddLabel(label.Text, label.Font, label.IsCodebar, label.IsSingleLine, new Point(DPIUtil.CMToPx(label.X) + picBackgound.Left, DPIUtil.CMToPx(label.Y) + picBackgound.Top), new Size(DPIUtil.CMToPx(label.Width), DPIUtil.CMToPx(label.Height)), label.Name.Length > 0 ? label : null);
				}
			}
		}

		/// <summary>
		/// Returns a MemoryStream holding the image redrawn on a WhiteSmoke canvas and saved with
		/// the first encoder whose FormatDescription is "JPEG" at the given quality, or in the
		/// source's raw format when no such encoder exists. It returns null if saving throws and
		/// disposes iSource in every case, so callers must not use the source afterwards.
		/// </summary>
		public MemoryStream GetPicThumbnail(Image iSource, int dHeight, int dWidth, int quality)
		{
			ImageFormat tFormat = iSource.RawFormat;
			int sW = 0, sH = 0;
			//按比例缩放
			Size tem_size = new Size(iSource.Width, iSource.Height);

			// Only the width is compared to the bounds. The cross-multiplication decides which
			// bound limits the result. For example, a 2048x1024 source with dHeight 800 and dWidth
			// 1024 gives 2048*800 > 1024*1024, so the width is pinned to 1024 and the height
			// becomes 1024*1024/2048 = 512.
			if (tem_size.Width > dHeight || tem_size.Width > dWidth)
			{
				if ((tem_size.Width * dHeight) > (tem_size.Height * dWidth))
				{
					sW = dWidth;
					sH = (dWidth * tem_size.Height) / tem_size.Width;
				}
				else
				{
					sH = dHeight;
					sW = (tem_size.Width * dHeight) / tem_size.Height;
				}
			}
			else
			{
				sW = tem_size.Width;
				sH = tem_size.Height;
			}


			Bitmap ob = new Bitmap(sW, sH);
			Graphics g = Graphics.FromImage(ob);

			g.Clear(Color.WhiteSmoke);
			g.CompositingQuality = CompositingQuality.HighQuality;
			g.SmoothingMode = SmoothingMode.HighQuality;
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;

			g.DrawImage(iSource, new Rectangle(0, 0, sW, sH), 0, 0, iSource.Width, iSource.Height, GraphicsUnit.Pixel);

			g.Dispose();

			//以下代码为保存图片时，设置压缩质量
			EncoderParameters ep = new EncoderParameters();
			// The quality value, 80 from both callers, is passed as the single Encoder.Quality
			// parameter in the range 1-100.
			long[] qy = new long[1];
			qy[0] = quality;//设置压缩的比例1-100
			EncoderParameter eParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qy);
			ep.Param[0] = eParam;

			try
			{

				ImageCodecInfo[] arrayIci = ImageCodecInfo.GetImageEncoders();
				ImageCodecInfo jpegIcIinfo = null;
				for (int x = 0; x < arrayIci.Length; x++)
				{
					if (arrayIci[x].FormatDescription.Equals("JPEG"))
					{
						jpegIcIinfo = arrayIci[x];
						break;
					}
				}
				Stream fso = new MemoryStream();

				if (jpegIcIinfo != null)
				{
					ob.Save(fso, jpegIcIinfo, ep);
				}
				else
				{
					ob.Save(fso, tFormat);
				}

				// The stream is left positioned at its end; callers read it with ToArray, which
				// ignores the position.
				return fso as MemoryStream;
			}
			catch
			{
				return null;
			}
			finally
			{
				iSource.Dispose();
				ob.Dispose();
			}
		}

		/// <summary>
		/// 加载背景图片请求处理
		/// </summary>
		/// <param name="url">图片相对链接</param>
		private void LoadImage(string url)
		{
			// A request made while a download is still running is dropped silently. The worker is
			// created once with its handlers attached once, and the wait indicator shown here is
			// cancelled in the completion handler.
			if (requestImgWorker != null && requestImgWorker.IsBusy) return;
			Utility.ShowWait(this);
			if (requestImgWorker == null)
			{
				requestImgWorker = new BackgroundWorker();
				requestImgWorker.DoWork += requestImgWorker_DoWork;
				requestImgWorker.RunWorkerCompleted += requestImgWorker_RunWorkerCompleted;
			}
			requestImgWorker.RunWorkerAsync(url);
		}

		/// <summary>
		/// 请求处理-子线程处理
		/// </summary>
		private void requestImgWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				// Any failure, including the 15-second timeout, is logged and leaves Result null,
				// which the completion handler treats as nothing to show.
				WebRequest req = WebRequest.Create(e.Argument.ToString());
				req.Timeout = 15 * 1000;

				//返回流对象给HttpWebResponse类的实例。	
				Stream stream = req.GetResponse().GetResponseStream();
				MemoryStream output = new MemoryStream();
				byte[] b = new byte[4096];
				int bytesRead;
				// Copies the response in 4096-byte chunks until Read returns 0;
				// MemoryStream.ToArray still works after Close.
				while ((bytesRead = stream.Read(b, 0, b.Length)) > 0)
				{
					output.Write(b, 0, bytesRead);
				}
				stream.Close();
				output.Close();
				Utility.WriteLine("download img:" + e.Argument);
				e.Result = output.ToArray();
			}
			catch (Exception ex)
			{
				Utility.WriteLine("download img:" + e.Argument + " faild:" + ex.Message);
				e.Result = null;
			}
		}

		/// <summary>
		/// 请求处理-主线程 显示图片
		/// </summary>
		private void requestImgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// The wait indicator is cancelled before anything else so it also clears on failure.
			// bgData is assigned before decoding, so it holds the downloaded bytes even when they
			// fail to load as an image.
			Utility.CancelWait(this);
			if (e.Result != null)
			{
				bgData = e.Result as byte[];
				try
				{
					picBackgound.BackgroundImage = Image.FromStream(new MemoryStream(bgData));
				}
				catch (Exception)
				{
					MessageBox.Show("无法加载背景");
				}
			}
		}

		/// <summary>
		/// 设置标签的事件处理函数
		/// </summary>
		private void SetLabelEvent(Label label)
		{
			// Every label created by AddLabel gets these handlers.
			label.MouseMove += labLable_MouseMove;
			label.MouseDown += labLable_MouseDown;
			label.MouseUp += labLable_MouseUp;
			label.MouseLeave += labLabel_MouseLeave;
			label.MouseDoubleClick += label_MouseDoubleClick;
			label.PreviewKeyDown += label_PreviewKeyDown;

			label.Paint += labLabel_Paint;
		}
		/// <summary>
		/// 上下左右键可以微调
		/// </summary>
		private void label_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Arrow keys nudge the selection by one pixel without the bounds check used for mouse
			// drags. Delete asks for confirmation, then removes the label and clears the
			// selection.
			if (currentLabel != null)
			{
				//上移
				if (e.KeyCode.Equals(Keys.Up))
				{
					currentLabel.Top -= 1;
				}
					//下移
				else if (e.KeyCode.Equals(Keys.Down))
				{
					currentLabel.Top += 1;
				}
					//左移
				else if (e.KeyCode.Equals(Keys.Left))
				{
					currentLabel.Left -= 1;
				}
					//右移
				else if (e.KeyCode.Equals(Keys.Right))
				{
					currentLabel.Left += 1;
				}
					//删除
				else if (e.KeyCode.Equals(Keys.Delete))
				{
					if (Utility.ShowConfirmDialog("确定删除标签【" + currentLabel.Text + "】吗？"))
					{
						pnlBody.Controls.Remove(currentLabel);
						clearSelected();
					}
				}

				if (e.KeyCode.Equals(Keys.Up) || e.KeyCode.Equals(Keys.Down) || e.KeyCode.Equals(Keys.Left) || e.KeyCode.Equals(Keys.Right))
				{
					// The readout is in millimetres, with X floored and Y rounded. For example,
					// offsets that convert to 2.37 cm and 1.46 cm read X=23 and Y=15.
					labLocation.Text = string.Format((string)labLocation.Tag, Math.Floor(DPIUtil.PxToCM(currentLabel.Left - picBackgound.Left) * 10), Math.Round(DPIUtil.PxToCM(currentLabel.Top - picBackgound.Top) * 10));
				}
			}
		}
		/// <summary>
		/// 背景图片单机活动面板取消标签选择
		/// </summary>
		private void picBackgound_Click(object sender, EventArgs e)
		{
			clearSelected();
		}
		/// <summary>
		/// 清除所有选择
		/// </summary>
		private void clearSelected()
		{
			// Only controls whose exact type is Label are reset, so picBackgound and any Label
			// subclass are skipped. The attribute bar is disabled, and the tag text is cleared
			// with its handler detached, only when at least one label exists.
			foreach (Control ctl in pnlBody.Controls)
			{
				if (typeof(Label) == ctl.GetType())
				{
					((Label)ctl).BackColor = Color.White;
					pnlAttributes.Enabled = false;
					// The TextChanged handler is detached because currentLabel is still set at
					// this point, and clearing the box would otherwise blank that label's text.
					txtTagValue.TextChanged -= new EventHandler(txtTagValue_TextChanged);
					txtTagValue.Text = String.Empty;
					txtTagValue.TextChanged += new EventHandler(txtTagValue_TextChanged);
				}
			}
			// The selection is dropped only after the loop, so the handler detach above is what
			// protects the old label.
			currentLabel = null;
		}
		/// <summary>
		/// 双击弹出编辑框
		/// </summary>
		private void label_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (currentLabel != null)
			{
				// MouseDown has already selected the label, so the attribute dialog opens for the
				// clicked label.
				btnLabelAttr_Click(sender, e);
			}
		}
		/// <summary>
		/// 标签按下鼠表事件处理
		/// </summary>
		private void labLable_MouseDown(object sender, MouseEventArgs e)
		{
			clearSelected();
			currentLabel = (Label)sender;
			SetCurrentLable(currentLabel);
			mousedown1 = true;

			// mousePoint keeps the grab offset inside the label; MouseLable and
			// labLabel_MouseLeave subtract it so the label does not jump to the pointer.
			mousePoint = e.Location;
		}

		/// <summary>
		/// 选中标签
		/// </summary>
		/// <param name="currentLabel">
		/// 当前选定标签
		/// </param>
		private void SetCurrentLable(Label currentLabel)
		{
			// Giving the label focus lets it receive the arrow and Delete keys handled in
			// label_PreviewKeyDown, and BringToFront raises it above overlapping labels.
			this.ActiveControl = currentLabel;
			currentLabel.BackColor = Color.PowderBlue;
			currentLabel.BringToFront();
			pnlAttributes.Enabled = true;
			// Each attribute control is filled with its handler detached and then reattached, so
			// loading values does not write them back to the label or pop validation messages. The
			// -= / += pair also keeps exactly one subscription, since the designer wires none of
			// these TextChanged, SelectedIndexChanged or CheckedChanged handlers.
			txtTagValue.TextChanged -= new EventHandler(txtTagValue_TextChanged);
			txtTagValue.Text = currentLabel.Text;
			txtTagValue.TextChanged += new EventHandler(txtTagValue_TextChanged);
			// A null Tag marks a custom label whose text may be edited; system fields keep their
			// text fixed.
			if (currentLabel.Tag == null)
			{
				txtTagValue.Enabled = true;
				labLabelType.Text = "自定义标签：";
			}
			else
			{
				txtTagValue.Enabled = false;
				labLabelType.Text = "系统标签：";
			}
			cmbFont.SelectedIndexChanged -= new EventHandler(cmbFont_SelectedIndexChanged);
			cmbFont.SelectedValue = currentLabel.Font.FontFamily.Name;
			cmbFont.SelectedIndexChanged += new EventHandler(cmbFont_SelectedIndexChanged);
			txtFontSize.TextChanged -= new EventHandler(txtFontSize_TextChanged);
			txtFontSize.Text = currentLabel.Font.Size.ToString();
			txtFontSize.TextChanged += new EventHandler(txtFontSize_TextChanged);
			chkBold.CheckedChanged -= new EventHandler(chkBold_CheckedChanged);
			chkBold.Checked = currentLabel.Font.Bold;
			chkBold.CheckedChanged += new EventHandler(chkBold_CheckedChanged);
			// chkItalic shares chkBold_CheckedChanged, which rebuilds the font from both check
			// boxes.
			chkItalic.CheckedChanged -= new EventHandler(chkBold_CheckedChanged);
			chkItalic.Checked = currentLabel.Font.Italic;
			chkItalic.CheckedChanged += new EventHandler(chkBold_CheckedChanged);

			labLocation.Text = string.Format((string)labLocation.Tag, Math.Floor(DPIUtil.PxToCM(currentLabel.Left - picBackgound.Left) * 10), Math.Round(DPIUtil.PxToCM(currentLabel.Top - picBackgound.Top) * 10));
			txtLabelWidth.TextChanged -= new EventHandler(txtLabelWidth_TextChanged);
			txtLabelHeight.TextChanged -= new EventHandler(txtLabelHeight_TextChanged);
			// AutoSize labels show 0 x 0. Fixed-size labels show whole millimetres, Floor(cm *
			// 10).
			if (currentLabel.AutoSize)
			{
				txtLabelWidth.Text = "0";
				txtLabelHeight.Text = "0";
			}
			else
			{
				txtLabelWidth.Text = Math.Floor(DPIUtil.PxToCM(currentLabel.Width) * 10).ToString();
				txtLabelHeight.Text = Math.Floor(DPIUtil.PxToCM(currentLabel.Height) * 10).ToString();
			}
			txtLabelWidth.TextChanged += new EventHandler(txtLabelWidth_TextChanged);
			txtLabelHeight.TextChanged += new EventHandler(txtLabelHeight_TextChanged);
		}

		/// <summary>
		/// 标签鼠表放手事件处理
		/// </summary>
		private void labLable_MouseUp(object sender, MouseEventArgs e)
		{
			// The drag ends on release over a label; pnlBody_MouseUp covers release over the
			// canvas.
			mousedown1 = false;
		}
		private void pnlBody_MouseUp(object sender, MouseEventArgs e)
		{
			mousedown1 = false;
		}
		/// <summary>
		/// 标签鼠标移动事件处理
		/// </summary>
		private void labLable_MouseMove(object sender, MouseEventArgs e)
		{

			MouseLable(e);
		}
		/// <summary>
		/// 标签鼠标离开事件处理
		/// </summary>
		private void labLabel_MouseLeave(object sender, EventArgs e)
		{

			// When the pointer leaves a label during a drag, the label is placed under the current
			// pointer. Control.MousePosition is converted to pnlBody coordinates and the grab
			// offset is subtracted.
			if (mousedown1 && currentLabel != null)
			{

				Point downPoint = pnlBody.PointToClient(Control.MousePosition);//拖拽停止的位置
				Utility.WriteLine("labLable_MouseLeave:x=" + downPoint.X + ",y=" + downPoint.Y);
				Point newPoint = new Point(downPoint.X - mousePoint.X, downPoint.Y - mousePoint.Y);//拖拽开始位置与标签控件左上角距离差值 +拖拽停止位置 = 应该所在位置
				// The move is accepted only when the new top-left corner lies strictly inside the
				// background picture; otherwise the label stays where it was.
				if (newPoint.X > picBackgound.Left && newPoint.X < (picBackgound.Width + picBackgound.Left) && newPoint.Y > picBackgound.Top && newPoint.Y < (picBackgound.Height + picBackgound.Top))
				{
					currentLabel.Location = newPoint;
					labLocation.Text = string.Format((string)labLocation.Tag, Math.Floor(DPIUtil.PxToCM(currentLabel.Left - picBackgound.Left) * 10), Math.Round(DPIUtil.PxToCM(currentLabel.Top - picBackgound.Top) * 10));
				}
			}

		}

		/// <summary>
		/// 标签移动
		/// </summary>
		private void MouseLable(MouseEventArgs e)
		{
			if (mousedown1 && currentLabel != null)
			{
				// e is relative to the label, so its difference from the grab point is the drag
				// delta. For example, grabbing at (5,5) and moving the pointer to (12,8) shifts
				// the label 7 px right and 3 px down.
				int movex = e.X - mousePoint.X;
				int movey = e.Y - mousePoint.Y;
				Point newPoint = new Point(currentLabel.Location.X + movex, currentLabel.Location.Y + movey);
				if (newPoint.X > picBackgound.Left && newPoint.X < (picBackgound.Width + picBackgound.Left) && newPoint.Y > picBackgound.Top && newPoint.Y < (picBackgound.Height + picBackgound.Top))
				{
					currentLabel.Location = newPoint;
					labLocation.Text = string.Format((string)labLocation.Tag, Math.Floor(DPIUtil.PxToCM(currentLabel.Left - picBackgound.Left) * 10), Math.Round(DPIUtil.PxToCM(currentLabel.Top - picBackgound.Top) * 10));
				}
			}
		}

		/// <summary>
		/// 绘制选中标签的边框
		/// </summary>
		private void labLabel_Paint(object sender, PaintEventArgs e)
		{
			// A dashed blue outline is drawn on every label that has this handler, not only the
			// selected one; selection is shown by the PowderBlue background instead.
			Label label = sender as Label;
			Rectangle borderRectangle = new Rectangle(0, 0, label.Width, label.Height);
			ControlPaint.DrawBorder(e.Graphics, borderRectangle, Color.Blue, ButtonBorderStyle.Dashed);
		}
		/// <summary>
		/// 单击设计区取消标签选择
		/// </summary>
		private void pnlBody_Click(object sender, EventArgs e)
		{
			clearSelected();
		}
		/// <summary>
		/// 画布拖拽事件处理
		/// </summary>
		private void pnlBody_DragEnter(object sender, DragEventArgs e)
		{
			// Only logs; dropping a field from the lists is handled with mouse events instead of
			// drag-and-drop.
			Utility.WriteLine("pnlBody_DragEnter");
		}
		/// <summary>
		/// 右侧字段列表鼠标事件
		/// </summary>
		private void lstReceiverSet_MouseDown(object sender, MouseEventArgs e)
		{
			mousedown2 = true;
			ListBox lst = (ListBox)sender;
			// The preview shows the field's Value in brackets, and that bracketed text becomes the
			// new label's text. Tag keeps the ExpressLabel, so the drop creates a system label.
			labDropLabel.Text = string.Format("[{0}]", ((ExpressLabel)lst.SelectedItem).Value);
			labDropLabel.Tag = (ExpressLabel)lst.SelectedItem;
		}
		private bool mousedown2;
		/// <summary>
		/// 右侧字段列表鼠标事件
		/// </summary>
		private void lstReceiverSet_MouseMove(object sender, MouseEventArgs e)
		{
			if (mousedown2)
			{
				labDropLabel.Visible = true;
				ListBox lst = (ListBox)sender;
				// labDropLabel is a child of the form, so list coordinates are turned into form
				// coordinates by adding the panel and list offsets, with the preview centred
				// horizontally on the pointer.
				labDropLabel.Location = new Point(pnlLabelList.Left + lst.Left + e.X - labDropLabel.Width / 2, pnlLabelList.Top + lst.Top + e.Y);
			}
		}
		/// <summary>
		/// 右侧字段列表鼠标事件
		/// </summary>
		private void lstReceiverSet_MouseUp(object sender, MouseEventArgs e)
		{
			mousedown2 = false;
			labDropLabel.Visible = false;
			ListBox lst = (ListBox)sender;

			// The preview's form position is converted to pnlBody coordinates, subtracting
			// pnlCanvas.Top because the canvas sits below the toolbar. The drop is then accepted
			// only within the background picture's size.
			Point relativePoint = new Point(labDropLabel.Left - pnlBody.Left, labDropLabel.Top - pnlBody.Top - pnlCanvas.Top);
			if (relativePoint.X >= 0 && relativePoint.Y >= 0
				&& relativePoint.X <= picBackgound.Width
				&& relativePoint.Y <= picBackgound.Height)//判断在设计区域范围内
			{
				Size size = new Size(0, 0);
				ExpressLabel label = labDropLabel.Tag as ExpressLabel;
				// Fields whose Name ends with "Address" get a fixed 300x60 px box; any other field
				// keeps size 0 and becomes AutoSize in AddLabel.
				if (label != null && label.Name.EndsWith("Address"))
				{
					size.Width = 300;
					size.Height = 60;
				}
				AddLabel(labDropLabel.Text, new Font("宋体", 12, FontStyle.Regular), false, false, relativePoint, size, labDropLabel.Tag);
			}
		}
		/// <summary>
		/// 编辑标签属性
		/// </summary>
		private void btnLabelAttr_Click(object sender, EventArgs e)
		{
			if (currentLabel != null)
			{
				DlgLabelAttr dlg = new DlgLabelAttr();
				dlg.Font = currentLabel.Font;
				dlg.Value = currentLabel.Text;
				// The codebar flag travels in IsAccessible and the single-line flag in
				// AccessibleDescription, as set by AddLabel.
				dlg.IsCodebar = currentLabel.IsAccessible;
				dlg.ReadOnly = currentLabel.Tag != null;
				if (currentLabel.Tag != null)
				{
					ExpressLabel labAttribute = currentLabel.Tag as ExpressLabel;
					// The single-line option is loaded only for fields whose Name starts with
					// "OrderWareExplain".
					if (labAttribute.Name.StartsWith("OrderWareExplain"))
					{
						dlg.IsSingleLine = "IsSingleLine".Equals(currentLabel.AccessibleDescription);
					}
				}
				if (!currentLabel.AutoSize)
				{
					// The size is passed in millimetres after adding 3 px to each dimension; an
					// AutoSize label leaves the dialog's size fields at their defaults.
					dlg.LabelWidth = (int)Math.Floor(DPIUtil.PxToCM(currentLabel.Width + 3) * 10);
					dlg.LabelHeight = (int)Math.Floor(DPIUtil.PxToCM(currentLabel.Height + 3) * 10);
				}
				if (dlg.ShowDialog(this).Equals(DialogResult.OK))
				{
					currentLabel.Font = dlg.Font;
					currentLabel.Text = dlg.Value;
					currentLabel.IsAccessible = dlg.IsCodebar;
					if (dlg.IsSingleLine != null && dlg.IsSingleLine == true)
						currentLabel.AccessibleDescription = "IsSingleLine";
					else
						currentLabel.AccessibleDescription = null;
					// Setting the size boxes runs their TextChanged handlers while currentLabel is
					// set, which resize the label as well. The explicit branch below then applies
					// the dialog's values: for example, 45 mm becomes CMToPx(4.5), while a width
					// of 0 restores AutoSize.
					txtLabelWidth.Text = dlg.LabelWidth.ToString();
					txtLabelHeight.Text = dlg.LabelHeight.ToString();
					if (dlg.LabelWidth > 0)
					{
						currentLabel.AutoSize = false;
						currentLabel.Width = DPIUtil.CMToPx(dlg.LabelWidth / 10f);
						currentLabel.Height = DPIUtil.CMToPx(dlg.LabelHeight / 10f);
					}
					else
					{
						currentLabel.AutoSize = true;
					}
				}
			}
			else
			{
				MessageBox.Show("请在设计区选择要编辑的标签");
			}
		}
		/// <summary>
		/// 新增自定义标签
		/// </summary>
		private void btnAddLabel_Click(object sender, EventArgs e)
		{
			DlgLabelAttr dlg = new DlgLabelAttr();
			if (dlg.ShowDialog(this).Equals(DialogResult.OK))
			{
				// Dialog sizes are in millimetres, so they are divided by 10 to get centimetres.
				// The label starts at the picture's centre with a null Tag, which makes it a
				// custom label.
				int labelw = DPIUtil.CMToPx(dlg.LabelWidth / 10f);
				int labelh = DPIUtil.CMToPx(dlg.LabelHeight / 10f);
				AddLabel(dlg.Value, dlg.Font, dlg.IsCodebar, false, new Point(picBackgound.Left + picBackgound.Width / 2, picBackgound.Top + picBackgound.Height / 2), new Size(labelw, labelh), null);
			}
		}
		/// <summary>
		/// 删除标签
		/// </summary>
		private void btnDelLabel_Click(object sender, EventArgs e)
		{
			if (currentLabel != null)
			{
				// The label is removed from pnlBody without confirmation, unlike the Delete key.
				pnlBody.Controls.Remove(currentLabel);
				clearSelected();
			}
			else
			{
				MessageBox.Show("请在设计区选择要删除的标签");
			}
		}
		/// <summary>
		/// 添加标签
		/// </summary>
		/// <param name="text">
		/// 标签内容
		/// </param>
		/// <param name="font">
		/// 标签字体
		/// </param>
		/// <param name="isCodebar">
		/// 是否二维码
		/// </param>
		/// <param name="isSingleLine">
		/// 是否单行显示
		/// </param>
		/// <param name="location">
		/// 位置
		/// </param>
		/// <param name="size">
		/// 标签大小
		/// </param>
		/// <param name="tag">
		/// 标签标识
		/// </param>
		/// <returns></returns>
		private Label AddLabel(string text, Font font, bool isCodebar, bool isSingleLine, Point location, Size size, object tag)
		{
			// The label stays AutoSize unless size.Width > 0; the height is not considered for
			// that choice.
			Label lab = new Label();
			lab.AutoSize = true;
			lab.BackColor = Color.White;
			lab.Font = font;
			lab.Location = location;
			if (size.Width > 0)
			{
				lab.AutoSize = false;
				lab.Size = size;
			}
			lab.Text = text;
			if (tag != null)
				lab.Tag = tag;
			lab.IsAccessible = isCodebar;
			lab.AccessibleDescription = isSingleLine ? "IsSingleLine" : null;
			lab.Padding = new Padding(3);
			lab.Cursor = System.Windows.Forms.Cursors.SizeAll;
			pnlBody.Controls.Add(lab);
			// Child index 0 is the top of the z-order, which keeps the label drawn above
			// picBackgound.
			pnlBody.Controls.SetChildIndex(lab, 0);
			SetLabelEvent(lab);
			// The new label becomes currentLabel without SetCurrentLable. clearSelected has just
			// disabled the attribute bar, so it stays off until the label is clicked.
			clearSelected();
			this.ActiveControl = lab;
			currentLabel = lab;
			return lab;
		}

		/// <summary>
		/// 设置面单宽度
		/// </summary>
		private void txtWidth_TextChanged(object sender, EventArgs e)
		{
			// Runs on Leave. The text must be 1-9 characters, an unsigned decimal and within 1-50
			// cm. For example, "0.5" matches the pattern but is rejected by the range check, while
			// "12.5" resizes the picture to CMToPx(12.5). Only the picture is resized; labels keep
			// their pixel positions.
			if (txtWidth.Text.Length <= 0 || txtWidth.Text.Length >= 10)
			{
				txtWidth.Focus();
				return;
			}
			Regex match = new Regex(@"^([+]?)\d*\.?\d+$");
			if (!match.IsMatch(txtWidth.Text))
			{
				MessageBox.Show("宽度格式错误");
				txtWidth.Focus();
				return;
			}
			float width = (float)Utility.ParseDouble(txtWidth.Text);
			if (width < 1 || width > 50)
			{
				MessageBox.Show("宽度要介于1-50cm之间");
				txtWidth.Focus();
				return;
			}
			picBackgound.Width = DPIUtil.CMToPx(width);
		}

		/// <summary>
		/// 设置面单高度
		/// </summary>
		private void txtHeight_TextChanged(object sender, EventArgs e)
		{
			// Same checks as txtWidth_TextChanged, applied to the picture's height.
			if (txtHeight.Text.Length <= 0 || txtHeight.Text.Length >= 10)
			{
				txtHeight.Focus();
				return;
			}
			Regex match = new Regex(@"^([+]?)\d*\.?\d+$");
			if (!match.IsMatch(txtHeight.Text))
			{
				MessageBox.Show("高度格式错误");
				txtHeight.Focus();
				return;
			}
			float height = (float)Utility.ParseDouble(txtHeight.Text);
			if (height < 1 || height > 50)
			{
				MessageBox.Show("高度要介于1-50cm之间");
				txtHeight.Focus();
				return;
			}
			picBackgound.Height = DPIUtil.CMToPx(height);
		}

		/// <summary>
		/// 背景模板
		/// </summary>
		private void cmbForms_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The last entry imports a local file of at most 1,048,576 bytes. The second-to-last
			// opens the online search dialog, and any other entry's value is a background URL.
			// Each path that loads a picture sets bgChanged so that save uploads bgData.
			if (cmbForms.SelectedIndex == cmbForms.Items.Count - 1)
			{
				if (openFileDialog1.ShowDialog(this).Equals(DialogResult.OK))
				{
					FileInfo fi = new FileInfo(openFileDialog1.FileName);

					if (fi.Length > 1048576)
					{
						MessageBox.Show("图片文件须小于1MB，请选择经过压缩处理的图片");
						return;
					}
					localPic = openFileDialog1.FileName;

					FileStream f = new FileStream(localPic, FileMode.Open);

					bgData = new byte[f.Length];
					f.Read(bgData, 0, bgData.Length);
					f.Close();

					Image temp_img = Image.FromStream(new MemoryStream(bgData));

					//压 缩
					if (temp_img != null && temp_img.Width > 1024)
					{
						MemoryStream ms_img = GetPicThumbnail(temp_img, 800, 1024, 80);
						if (ms_img != null)
						{
							bgData = ms_img.ToArray();
							temp_img = Image.FromStream(new MemoryStream(bgData));
							ms_img.Dispose();
						}
					}

					picBackgound.BackgroundImage = temp_img;

					bgChanged = true;
				}
			}
			else if (cmbForms.SelectedIndex == cmbForms.Items.Count - 2)
			{
				DlgSelectExpressBg dlg = new DlgSelectExpressBg();
				if (dlg.ShowDialog(this).Equals(DialogResult.OK))
				{

					// The dialog's chosen file is read as-is, without the size limit or
					// compression used for local import.
					FileStream f = new FileStream(dlg.BackgroundPic, FileMode.Open);

					bgData = new byte[f.Length];
					f.Read(bgData, 0, bgData.Length);
					f.Close();

					picBackgound.BackgroundImage = Image.FromStream(new MemoryStream(bgData));

					bgChanged = true;
				}
			}
			else
			{
				LoadImage(cmbForms.SelectedValue.ToString());
				// bgChanged is set as soon as the download starts, before it completes.
				bgChanged = true;
			}
		}
		/// <summary>
		/// True after the user picks another background; cleared after a successful save.
		/// </summary>
		private bool bgChanged;
		/// <summary>
		/// 保存模板
		/// </summary>
		private void btnSave_Click(object sender, EventArgs e)
		{
			// The template object is updated from the form before dispatch. The picture is encoded
			// only when it changed or the template is new; otherwise an empty string is sent.
			// TemplateId <= 0 selects creation over modification.
			if (CheckData())
			{
				template.Name = txtName.Text;
				ExpressTemplateContent content = BuildContent();
				template.Content = content.ToXmlString();
				template.OrganId = Utility.Ticket.OrganId;

				string base64Data = string.Empty;
				if (bgChanged || template.TemplateId <= 0)
				{
					base64Data = EncodeBackgroundImg();
				}
				if (template.TemplateId <= 0)
				{
					AddTemplate(base64Data);
				}
				else
				{
					SaveTemplate(base64Data);
				}
			}
		}

		/// <summary>
		/// 检查数据合法性
		/// </summary>
		private bool CheckData()
		{
			// Checks that the name is present and that width and height are 1-9 characters
			// matching FormatTextBox's "num+" pattern. The 1-50 cm range is not rechecked here.
			if (txtName.Text.Length <= 0)
			{
				MessageBox.Show("请填写模板名称");
				txtName.Focus();
				return false;
			}
			if (txtWidth.Text.Length <= 0 || txtWidth.Text.Length >= 10)
			{
				MessageBox.Show("宽度格式错误，请重输");
				txtWidth.Focus();
				txtWidth.SelectAll();
				return false;
			}
			Regex fm = new Regex(FormatTextBox.matchExpSet["num+"]);
			if (!fm.IsMatch(txtWidth.Text))
			{
				MessageBox.Show("宽度格式错误，请重输");
				txtWidth.Focus();
				txtWidth.SelectAll();
				return false;
			}
			if (txtHeight.Text.Length <= 0 || txtHeight.Text.Length >= 10)
			{
				MessageBox.Show("高度格式错误，请重输");
				txtHeight.Focus();
				txtHeight.SelectAll();
				return false;
			}
			if (!fm.IsMatch(txtHeight.Text))
			{
				MessageBox.Show("高度格式错误，请重输");
				txtHeight.Focus();
				txtHeight.SelectAll();
				return false;
			}
			return true;
		}
		/// <summary>
		/// 编码背景图片
		/// </summary>
		private string EncodeBackgroundImg()
		{
			if (bgData == null)
			{
				// A template without any loaded picture sends an empty background parameter.
				return string.Empty;
			}
			string a = Convert.ToBase64String(bgData);
			return a;
		}
		/// <summary>
		/// 封装模板内容
		/// </summary>
		private ExpressTemplateContent BuildContent()
		{
			ExpressTemplateContent template = new ExpressTemplateContent();
			template.Width = float.Parse(txtWidth.Text);
			template.Height = float.Parse(txtHeight.Text);
			template.LabelSet = new List<ExpressLabel>();
			// Labels are collected in pnlBody's child order, which puts the newest first because
			// AddLabel moves each new label to index 0.
			foreach (Control ctl in pnlBody.Controls)
			{
				if (ctl.GetType().Equals(typeof(Label)))
				{
					Label label = ctl as Label;
					ExpressLabel elem = new ExpressLabel();

					elem.Text = label.Text;
					if (label.Tag != null)
					{
						// System labels copy Name and Value from their Tag; custom labels keep
						// only their text.
						ExpressLabel tmp = label.Tag as ExpressLabel;
						elem.Name = tmp.Name;
						elem.Value = tmp.Value;
					}
					elem.Font = label.Font;
					elem.X = DPIUtil.PxToCM(label.Left - picBackgound.Left);
					// Labels left of or above the picture are clamped to offset 0.
					if (elem.X < 0)
					{
						elem.X = 0;
					}
					elem.Y = DPIUtil.PxToCM(label.Top - picBackgound.Top);
					if (elem.Y < 0)
					{
						elem.Y = 0;
					}

					// Width and Height are written only for fixed-size labels, so AutoSize labels
					// keep the defaults of ExpressLabel.
					if (!label.AutoSize)
					{
						elem.Width = DPIUtil.PxToCM(label.Width);
						elem.Height = DPIUtil.PxToCM(label.Height);
					}
					elem.IsCodebar = label.IsAccessible;
					elem.IsSingleLine = "IsSingleLine".Equals(label.AccessibleDescription);
					template.LabelSet.Add(elem);
				}
			}
			return template;
		}
		#region 添加模板
		/// <summary>
		/// 添加新模板
		/// </summary>
		/// <param name="base64Data">
		/// 背景图片64为字符串
		/// </param>
		private void AddTemplate(string base64Data)
		{
			// Uses the same busy guard and lazily created worker as LoadImage. The template fields
			// are copied into an object array so the worker thread does not read the form.
			if (requestAddWorker != null && requestAddWorker.IsBusy) return;
			Utility.ShowWait(this);
			if (requestAddWorker == null)
			{
				requestAddWorker = new BackgroundWorker();
				requestAddWorker.DoWork += requestAddWorker_DoWork;
				requestAddWorker.RunWorkerCompleted += requestAddWorker_RunWorkerCompleted;
			}
			object[] parms = new object[] { template.Name, template.Note, template.Content, base64Data };
			requestAddWorker.RunWorkerAsync(parms);
		}

		/// <summary>
		/// 添加新模板请求处理-子线程处理
		/// </summary>
		private void requestAddWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			//参数组合
			object[] parms = e.Argument as object[];
			//发送请求
			MyWebClient webClient = new MyWebClient();
			webClient.Encoding = Encoding.UTF8;
			// Posts service and action names with positional parameters: name, note, content XML
			// and base64 picture.
			NameValueCollection nvc = new NameValueCollection();
			nvc.Add("service", "ExpressService");
			nvc.Add("action", "CreateTemplate");
			nvc.Add("param1", parms[0].ToString());
			nvc.Add("param2", parms[1].ToString());
			nvc.Add("param3", parms[2].ToString());
			nvc.Add("param4", parms[3].ToString());
			ResponseResult r = new ResponseResult();
			r.Text = webClient.Post(Utility.GetHttpServerAddress(), nvc);
			r.Status = webClient.StatusCode;
			webClient = null;
			e.Result = r;
		}

		/// <summary>
		/// 添加新模板请求处理-主线程处理
		/// </summary>
		private void requestAddWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Returns early if the form was closed while the request ran. An HTTP 200 can still
			// carry an error, which Utility.ParseError detects in the body text.
			if (this.IsDisposed) return;
			ResponseResult r = e.Result as ResponseResult;
			Utility.CancelWait(this);
			ResponseError error = null;

			if (r.Status.Equals(HttpStatusCode.OK))
			{
				error = Utility.ParseError(r.Text);
				if (error == null)
				{
					// A successful body has the new id on its first line and the stored background
					// on its second. The template is then added to the cache so later forms can
					// offer its background.
					string[] contents = r.Text.Split(new char[] { '\n' });
					template.TemplateId = int.Parse(contents[0]);
					template.Background = contents[1];
					template.OrganId = Utility.Ticket.OrganId;
					template.CreateDate = AppCache.SystemTime;
					AppCache.ExpressTemplateList.Add(template);
					MessageBox.Show("保存成功");
					SaveSuccess = true;
					bgChanged = false;
				}
				else
				{
					Utility.ShowError(error);
				}
			}
			else
			{
				Utility.ShowError(Utility.ParseError(r.Status));
			}
		}
		#endregion
		#region 保存模板
		/// <summary>
		/// 保存模板
		/// </summary>
		/// <param name="base64Data">
		/// 背景图片64为字符串
		/// </param>
		private void SaveTemplate(string base64Data)
		{
			// Same as AddTemplate, with TemplateId added as the first parameter so the other
			// parameters shift by one.
			if (requestModifyWorker != null && requestModifyWorker.IsBusy) return;
			Utility.ShowWait(this);
			if (requestModifyWorker == null)
			{
				requestModifyWorker = new BackgroundWorker();
				requestModifyWorker.DoWork += requestModifyWorker_DoWork;
				requestModifyWorker.RunWorkerCompleted += requestModifyWorker_RunWorkerCompleted;
			}
			object[] parms = new object[] { template.TemplateId, template.Name, template.Note, template.Content, base64Data };
			requestModifyWorker.RunWorkerAsync(parms);
		}

		/// <summary>
		/// 保存模板请求处理-子线程处理
		/// </summary>
		private void requestModifyWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			//参数组合
			object[] parms = e.Argument as object[];
			//发送请求
			MyWebClient webClient = new MyWebClient();
			webClient.Encoding = Encoding.UTF8;
			NameValueCollection nvc = new NameValueCollection();
			nvc.Add("service", "ExpressService");
			nvc.Add("action", "ModifyTemplate");
			nvc.Add("param1", parms[0].ToString());
			nvc.Add("param2", parms[1].ToString());
			nvc.Add("param3", parms[2].ToString());
			nvc.Add("param4", parms[3].ToString());
			nvc.Add("param5", parms[4].ToString());
			ResponseResult r = new ResponseResult();
			r.Text = webClient.Post(Utility.GetHttpServerAddress(), nvc);
			r.Status = webClient.StatusCode;
			webClient = null;
			e.Result = r;
		}

		/// <summary>
		/// 保存模板请求处理-主线程处理
		/// </summary>
		private void requestModifyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (this.IsDisposed) return;
			ResponseResult r = e.Result as ResponseResult;
			Utility.CancelWait(this);
			ResponseError error = null;

			// On success only the flags change; SaveSuccess tells the parent form that something
			// was saved.
			if (r.Status.Equals(HttpStatusCode.OK))
			{
				error = Utility.ParseError(r.Text);
				if (error == null)
				{
					MessageBox.Show("保存成功");
					SaveSuccess = true;
					bgChanged = false;
				}
				else
				{
					Utility.ShowError(error);
				}
			}
			else
			{
				Utility.ShowError(Utility.ParseError(r.Status));
			}
		}
		#endregion
		/// <summary>
		/// 打印预览
		/// </summary>
		private void btnPrint_Click(object sender, EventArgs e)
		{
		}
		/// <summary>
		/// 退出设计页面
		/// </summary>
		private void btnBack_Click(object sender, EventArgs e)
		{
			// Setting DialogResult closes the modal form; the parent reads SaveSuccess to learn
			// whether anything was saved.
			this.DialogResult = DialogResult.OK;
		}

		void btnHelp_Click(object sender, EventArgs e)
		{
			// Opens the help page for template design in the browser.
			Utility.OpenWebUrl("http://www.inventory-help.example/help/express_template.htm");
		}
		private void txtLabelWidth_TextChanged(object sender, EventArgs e)
		{
			if (currentLabel != null)
			{
				if (txtLabelWidth.Text.Trim().Length > 0)
				{
					// Acts only with a selection and a non-empty box that passes FormatTextBox's
					// check without messages.
					if (txtLabelWidth.Validate(false))
					{
						TxtLabelWidthChanged();
					}
				}
			}
		}

		private void TxtLabelWidthChanged()
		{
			// A width of 0 makes the label AutoSize and sets the height box to 0 with its handler
			// detached, so TxtLabelHeightChanged does not run in turn. Otherwise, an invalid or
			// zero height is first derived from the label's current pixel height + 3 in
			// millimetres, so both dimensions are fixed together; for example, "40" sets the width
			// to CMToPx(4.0).
			if (int.Parse(txtLabelWidth.Text) <= 0)
			{
				txtLabelHeight.TextChanged -= new EventHandler(txtLabelHeight_TextChanged);
				txtLabelHeight.Text = "0";
				txtLabelHeight.TextChanged += new EventHandler(txtLabelHeight_TextChanged);
				currentLabel.AutoSize = true;
			}
			else
			{
				if (!txtLabelHeight.Validate(false) || int.Parse(txtLabelHeight.Text) <= 0)
				{
					txtLabelHeight.Text = Math.Floor(DPIUtil.PxToCM(currentLabel.Height + 3) * 10).ToString();
					currentLabel.Height = DPIUtil.CMToPx(Int16.Parse(txtLabelHeight.Text) / 10f);
				}
				currentLabel.AutoSize = false;
				currentLabel.Width = DPIUtil.CMToPx(Int16.Parse(txtLabelWidth.Text) / 10f);
			}
		}
		private void txtLabelWidth_Leave(object sender, EventArgs e)
		{
			// Full validation with messages runs only when focus leaves; the TextChanged handlers
			// call Validate(false).
			txtLabelWidth.Validate();
		}
		private void txtLabelHeight_TextChanged(object sender, EventArgs e)
		{
			if (currentLabel != null)
			{
				if (txtLabelHeight.Text.Trim().Length > 0 && txtLabelHeight.Validate(false))
				{
					TxtLabelHeightChanged();
				}
			}
		}

		private void TxtLabelHeightChanged()
		{
			// Mirror of TxtLabelWidthChanged with the roles of width and height swapped.
			if (int.Parse(txtLabelHeight.Text) <= 0)
			{
				txtLabelWidth.TextChanged -= new EventHandler(txtLabelWidth_TextChanged);
				txtLabelWidth.Text = "0";
				txtLabelWidth.TextChanged += new EventHandler(txtLabelWidth_TextChanged);
				currentLabel.AutoSize = true;
			}
			else
			{
				if (!txtLabelWidth.Validate(false) || int.Parse(txtLabelWidth.Text) <= 0)
				{
					txtLabelWidth.Text = Math.Floor(DPIUtil.PxToCM(currentLabel.Width + 3) * 10).ToString();
					currentLabel.Width = DPIUtil.CMToPx(Int16.Parse(txtLabelWidth.Text) / 10f);
				}
				currentLabel.AutoSize = false;
				currentLabel.Height = DPIUtil.CMToPx(Int16.Parse(txtLabelHeight.Text) / 10f);
			}
		}
		private void txtLabelHeight_Leave(object sender, EventArgs e)
		{
			txtLabelHeight.Validate();
		}

		private void txtTagValue_TextChanged(object sender, EventArgs e)
		{
			// Live edit of the label text; the box is enabled only for custom labels.
			if (currentLabel != null)
				currentLabel.Text = txtTagValue.Text;
		}

		private void cmbFont_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (currentLabel != null && cmbFont.SelectedItem != null)
			{
				// An invalid size is reset to "12", which runs txtFontSize_TextChanged as well.
				// Sizes must be above 0 and at most 50, and the family comes from the combo's
				// SelectedValue.
				if (!txtFontSize.Validate(false))
				{
					txtFontSize.Text = "12";
				}
				if (float.Parse(txtFontSize.Text) > 50 || float.Parse(txtFontSize.Text) <= 0)
				{
					MessageBox.Show("字号错误，要介于1-50之间");
					txtFontSize.Focus();
					txtFontSize.SelectAll();
					return;
				}
				currentLabel.Font = BuildFont(cmbFont.SelectedValue.ToString(), float.Parse(txtFontSize.Text), chkBold.Checked, chkItalic.Checked);
			}
		}

		private Font BuildFont(string familyName, float size, bool bold, bool italic)
		{
			// Both flags give Bold | Italic, and a single flag gives that style alone. 134 is
			// passed as the GDI character set argument, the same value the designer's fonts use.
			FontStyle style = FontStyle.Regular;
			if (bold && italic != false)
			{
				style = FontStyle.Bold | FontStyle.Italic;
			}
			else
			{
				if (bold)
					style = FontStyle.Bold;
				if (italic)
					style = FontStyle.Italic;
			}
			return new Font(familyName, size, style, GraphicsUnit.Point, 134);
		}

		private void txtFontSize_TextChanged(object sender, EventArgs e)
		{
			if (currentLabel != null)
			{
				if (txtFontSize.Validate(false))
				{
					// Out-of-range sizes warn and leave the label's font unchanged.
					if (float.Parse(txtFontSize.Text) > 50 || float.Parse(txtFontSize.Text) <= 0)
					{
						MessageBox.Show("字号错误，要介于1-50之间");
						txtFontSize.Focus();
						txtFontSize.SelectAll();
						return;
					}
					currentLabel.Font = BuildFont(cmbFont.SelectedValue.ToString(), float.Parse(txtFontSize.Text), chkBold.Checked, chkItalic.Checked);
				}
			}

		}

		private void chkBold_CheckedChanged(object sender, EventArgs e)
		{
			// Applies only while the size box holds a valid value; chkItalic is routed here too by
			// SetCurrentLable.
			if (currentLabel != null && txtFontSize.Validate(false))
			{
				if (!txtFontSize.Validate(false))
				{
					txtFontSize.Text = "12";
				}
				if (float.Parse(txtFontSize.Text) > 50 || float.Parse(txtFontSize.Text) <= 0)
				{
					MessageBox.Show("字号错误，要介于1-50之间");
					txtFontSize.Focus();
					txtFontSize.SelectAll();
					return;
				}
				currentLabel.Font = BuildFont(cmbFont.SelectedValue.ToString(), float.Parse(txtFontSize.Text), chkBold.Checked, chkItalic.Checked);
			}
		}

		private void txtFontSize_Leave(object sender, EventArgs e)
		{
			txtFontSize.Validate();
		}


		/// <summary>
		/// 请求背景图片后台线程
		/// </summary>
		private BackgroundWorker requestImgWorker;
		/// <summary>
		/// 添加新模板线程
		/// </summary>
		private BackgroundWorker requestAddWorker;
		/// <summary>
		/// 保存快递单模板线程
		/// </summary>
		private BackgroundWorker requestModifyWorker;

		private bool saveSuccess;

		/// <summary>
		/// 保存参数，父窗体监听使用
		/// </summary>
		public bool SaveSuccess
		{
			// Set by both completion handlers after a successful save.
			get { return saveSuccess; }
			set { saveSuccess = value; }
		}
		/// <summary>
		/// 背景图片数据缓存
		/// </summary>
		private byte[] bgData;

		/// <summary>
		/// 快递面单内容
		/// </summary>
		private ExpressTemplateContent content;
	}
}
