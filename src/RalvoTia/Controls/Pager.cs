// Stands in for the pager control of the RalvoTia controls library (only its EventPagingArg is in the repository):
// first/previous/next/last buttons and a page box; turning the page raises EventPaging, whose answer is the row total.
using System;
using System.Windows.Forms;

namespace RalvoTia.Controls
{
    public delegate int EventPagingHandler(EventPagingArg e);

    public class Pager : UserControl
    {
        private readonly Label labInfo = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
        private readonly Button btnFirst = new Button { Text = "首页", AutoSize = true };
        private readonly Button btnPrev = new Button { Text = "上一页", AutoSize = true };
        private readonly Button btnNext = new Button { Text = "下一页", AutoSize = true };
        private readonly Button btnLast = new Button { Text = "末页", AutoSize = true };
        private readonly TextBox txtPage = new TextBox { Width = 50 };
        private readonly Button btnGo = new Button { Text = "跳转", AutoSize = true };

        public Pager()
        {
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
            panel.Controls.AddRange(new Control[] { labInfo, btnFirst, btnPrev, btnNext, btnLast, txtPage, btnGo });
            Controls.Add(panel);
            btnFirst.Click += (s, e) => GoTo(1);
            btnPrev.Click += (s, e) => GoTo(PageCurrent - 1);
            btnNext.Click += (s, e) => GoTo(PageCurrent + 1);
            btnLast.Click += (s, e) => GoTo(PageCount);
            btnGo.Click += (s, e) =>
            {
                int page;
                if (int.TryParse(txtPage.Text.Trim(), out page))
                {
                    GoTo(page);
                }
            };
            Bind(false);
        }

        public event EventPagingHandler EventPaging;

        /// <summary>Total number of rows.</summary>
        public int NMax { get; set; }
        public int PageCount { get; set; }
        public int PageCurrent { get; set; } = 1;
        public int PageSize { get; set; } = 20;

        /// <summary>Shows the current page; with paging the page is asked for first and its answer becomes the total.</summary>
        public void Bind(bool paging)
        {
            if (paging && EventPaging != null)
            {
                NMax = EventPaging(new EventPagingArg(PageCurrent));
                PageCount = PageSize > 0 ? Math.Max(1, (NMax + PageSize - 1) / PageSize) : 1;
            }
            labInfo.Text = string.Format("共{0}条  每页{1}条  第{2}/{3}页", NMax, PageSize, PageCurrent, PageCount);
            txtPage.Text = PageCurrent.ToString();
            btnFirst.Enabled = btnPrev.Enabled = PageCurrent > 1;
            btnNext.Enabled = btnLast.Enabled = PageCurrent < PageCount;
        }

        private void GoTo(int page)
        {
            page = Math.Max(1, Math.Min(PageCount, page));
            if (page != PageCurrent)
            {
                PageCurrent = page;
                Bind(true);
            }
        }
    }
}
