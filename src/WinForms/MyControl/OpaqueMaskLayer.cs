/*
 * Draws a translucent overlay with a loading image near its middle. The control paints its own
 * background: OnPaint fills the whole area with BackColor at the chosen alpha. The window's
 * transparent extended style lets whatever lies beneath show through that fill.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;


using System.ComponentModel.Design;


using Evmenia.DranoNo.Windows.Properties;

namespace Evmenia.DranoNo.Windows.WinForms.MyControl {
	[ToolboxBitmap(typeof(OpaqueMaskLayer))]
	public class OpaqueMaskLayer : System.Windows.Forms.Control {
		/// <summary>
		/// Alpha of the fill, from 0 (clear) to 255 (solid); Color.FromArgb throws for values
		/// outside that range.
		/// </summary>
		private int alpha = 125;

		private bool transparentBG = true;
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = new System.ComponentModel.Container();

		public OpaqueMaskLayer() : this(125, null) { }

		public OpaqueMaskLayer(int alpha, string message) {
			// The Opaque style stops the base class from painting a background, leaving the whole
			// area to OnPaint.
			this.SetStyle(ControlStyles.Opaque, true);
			CreateControl();
			this.alpha = alpha;
			PictureBox pb = new PictureBox();
			pb.Image = Properties.Resources.loading;
			pb.Location = new Point(26, 5);
			pb.Size = new Size(48, 48);
			pb.TabStop = false;
			System.Drawing.Point controlBoxLocatoion = this.Location;
			// Centers the image using the size the control has at construction; Anchor None then
			// keeps it in that relative place as the mask is resized.
			Point p = new Point(controlBoxLocatoion.X + (Width - pb.Width) / 2, this.Location.Y + (Height - pb.Height) / 2);
			pb.Location = p;
			pb.Anchor = AnchorStyles.None;
			this.Controls.Add(pb);
		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnPaint(PaintEventArgs e) {
			Pen p; SolidBrush brush; Color c;

			if (transparentBG) {
				c = Color.FromArgb(alpha, this.BackColor);
				p = new Pen(c, 0);
				brush = new SolidBrush(c);
			} else {
				p = new Pen(this.BackColor, 0);
				brush = new SolidBrush(this.BackColor);
			}

			base.OnPaint(e);

			float x = this.Size.Width, y = this.Size.Height;
			e.Graphics.DrawRectangle(p, 0, 0, x, y);
			e.Graphics.FillRectangle(brush, 0, 0, x, y);
		}

		protected override CreateParams CreateParams {
			get {
				CreateParams createParams = base.CreateParams;
				// 添加背景透明标志
				createParams.ExStyle |= 0x00000020;
				return createParams;
			}
		}

		[Category(@"OpaqueMaskLayer"), Description("是否使用透明,默认为True")]
		public bool TransparentBG {
			get { return transparentBG; }
			// Setting either property invalidates the control, so the new fill is drawn on the
			// next paint.
			set { transparentBG = value; Invalidate(); }
		}

        [Category(@"OpaqueMaskLayer"), Description("设置透明度")]
        public int Alpha {
            get { return alpha; }
            set { alpha = value; Invalidate(); }
        }
    }
}
