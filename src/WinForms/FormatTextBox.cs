/*
 * A TextBox that checks its own text on demand. Empty text fails only when MustInput is set, and
 * non-empty text must match a regular expression. Match holds either a key into the shared static
 * matchExpSet table, which the static constructor fills once, or a raw pattern used as it stands.
 * Validate(bool) returns the result and, when asked, shows NoInputMessage or MatchMessage as a
 * warning tooltip through Utility.ShowToolTip.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 支持格式验证的Textbox
    /// </summary>
    public class FormatTextBox : TextBox
    {

        #region 变量

        /// <summary>
        /// Designer container, created in InitializeComponent and disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private bool mustInput = false;
        private string noInputMessage = "请输入";
        /// <summary>
        /// Starts empty, and no key in the table is empty, so the empty string itself becomes the
        /// pattern. An empty pattern matches any text, so non-empty text passes until Match is set.
        /// </summary>
        private string match = "";
        private string matchMessage = "格式错误，请重输";
        /// <summary>
        /// Shared by every instance: keys are format names and values are patterns. Because it is
        /// public, other code can add or overwrite entries, and the change applies to all boxes.
        /// </summary>
        public static Dictionary<string, string> matchExpSet;
        #endregion

        public FormatTextBox()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Runs once before the type is first used, so the table is filled before any Validate
        /// call.
        /// </summary>
        static FormatTextBox()
        {
            matchExpSet = new Dictionary<string, string>();
            loadMatchExp();
        }

        /// <summary>
        /// 验证表单是否合法
        /// </summary>
        /// <param name="showTooltip">是否显示提示</param>
        public bool Validate(bool showTooltip)
        {
            // The empty check comes first, so empty text is never tested against the pattern. With
            // MustInput false, empty text passes.
            if (this.Text.Length <= 0)//内容为空
            {
                if (this.MustInput)//不能为空
                {
                    if (showTooltip)
                        Utility.ShowToolTip(this, noInputMessage, ToolTipIcon.Warning);
                    return false;
                }
            }
            else if (this.Match != null)//验证输入格式
            {
                // A known key is looked up first, and anything else is treated as a pattern. So
                // "int" means the stored pattern, while "^a" is used as written. A value that is
                // neither a key nor a valid pattern makes the Regex constructor throw
                // ArgumentException.
                string exp = null;
                if (matchExpSet.ContainsKey(Match))
                    exp = matchExpSet[Match];
                else
                    exp = Match;

                // IsMatch succeeds on a match anywhere in the text, so the ^ and $ anchors inside
                // the patterns are what make them check the whole text.
                Regex r = new Regex(exp);
                if (!r.IsMatch(this.Text))//格式错误
                {
                    if (showTooltip)
                        Utility.ShowToolTip(this, this.MatchMessage, ToolTipIcon.Warning);
                    return false;
                }

            }
            return true;
        }
        /// <summary>
        /// 验证输入格式
        /// </summary>
        public bool Validate()
        {
            // Shorthand that always shows the tooltip on failure.
            return Validate(true);
        }

        #region 属性

        /// <summary>
        /// 是否必填项
        /// </summary>
        [Category("Data"),
        Browsable(true),
        DefaultValue("false"),
        Description("是否必填项")]
        public bool MustInput
        {
            get { return mustInput; }
            set { mustInput = value; }
        }

        /// <summary>
        /// 未输入内容时提示的消息
        /// </summary>
        [Category("Data"),
        Browsable(true),
         DefaultValue("false"),
        Description("未输入内容时提示的消息")]
        public string NoInputMessage
        {
            get { return noInputMessage; }
            set { noInputMessage = value; }
        }

        /// <summary>
        /// 格式类型或正则表达式
        /// </summary>
        [Category("Data"),
        Browsable(true),
        DefaultValue("false"),
        Description("格式类型或正则表达式，内置的格式：int,int+,int-,num，num+,float,float+,float-,double,money,email,color,url,chinese,ascii,zipcode,ip4,mobile,date")]
        public string Match
        {
            get { return match; }
            set { match = value; }
        }

        /// <summary>
        /// 格式不对时提示的消息
        /// </summary>
        [Category("Data"),
        Browsable(true),
        DefaultValue("false"),
        Description("格式不对时提示的消息")]
        public string MatchMessage
        {
            get { return matchMessage; }
            set { matchMessage = value; }
        }
        #endregion

        #region 方法重载
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region 组件设计器生成的代码
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion

        #region 加载格式列表
        private static void loadMatchExp()
        {

            // int allows an optional sign, so "-12" and "+7" pass but "1.0" fails. int+ drops the
            // minus sign, and int- requires it.
            matchExpSet["int"] = @"^([+-]?)[0-9]+$";
            matchExpSet["int+"] = @"^([+]?)[0-9]+$";
            matchExpSet["int-"] = @"^-[0-9]+$";
            // num makes the dot and the digits before it optional, so "3", ".5" and "-2.75" all
            // pass. The float patterns below require the dot, so "3" fails there.
            matchExpSet["num"] = @"^([+-]?)[0-9]*\.?[0-9]+$";
            matchExpSet["num+"] = @"^([+]?)[0-9]*\.?[0-9]+$";
            matchExpSet["num-"] = @"^-[0-9]*\.?[0-9]+$";
            matchExpSet["float"] = @"^([+-]?)[0-9]*\.[0-9]+$";
            matchExpSet["float+"] = @"^([+]?)[0-9]*\.[0-9]+$";
            matchExpSet["float-"] = @"^-[0-9]*\.[0-9]+$";
            // Accepts either plain digits or comma-separated groups of three, followed by up to 16
            // decimals. For example, "1,234.56" and "1234" pass, while "12,34" fails.
            matchExpSet["double"] = @"^[+-]?(([0-9]{1,3}(\,[0-9]{3})*)|([0-9]+))(\.[0-9]{0,16})?$";
            matchExpSet["email"] = @"^\w+((-\w+)|(\.\w+))*\@[A-Za-z0-9]+((\.|-)[A-Za-z0-9]+)*\.[A-Za-z0-9]+$";
            matchExpSet["color"] = @"^#[a-fA-F0-9]{6}";
            matchExpSet["url"] = @"^http[s]?:\/\/([\w-]+\.)+[\w-]+([\w-./?%&=]*)?$";
            matchExpSet["chinese"] = @"^[\u4E00-\u9FA5\uF900-\uFA2D]+$";
            matchExpSet["ascii"] = @"^[\x00-\xFF]+$";
            matchExpSet["zipcode"] = @"^[0-9]{6}$";
            matchExpSet["mobile"] = @"^0{0,1}1[0-9]{10}$";
            matchExpSet["ip4"] = @"^((25[0-5])|(2[0-4][0-9])|([0-1]?[0-9]{1,2}))\.((25[0-5])|(2[0-4][0-9])|([0-1]?[0-9]{1,2}))\.((25[0-5])|(2[0-4][0-9])|([0-1]?[0-9]{1,2}))\.((25[0-5])|(2[0-4][0-9])|([0-1]?[0-9]{1,2}))$";
            matchExpSet["notempty"] = @"^[^ ]+$";
            matchExpSet["picture"] = @"^(.*)\.(jpg|bmp|gif|ico|pcx|jpeg|tif|png|raw|tga)$";
            matchExpSet["rar"] = @"^(.*)\.(rar|zip|7zip|tgz)$";
            // The \1 backreference forces the second separator to equal the first, so a dash
            // followed by a slash fails. datetime adds one whitespace character and a time of one-
            // or two-digit parts separated by colons.
            matchExpSet["date"] = @"^[0-9]{4}(\-|\/|\.)[0-9]{1,2}\1[0-9]{1,2}$";
            matchExpSet["datetime"] = @"^[0-9]{4}(\-|\/|\.)[0-9]{1,2}\1[0-9]{1,2}\s{1}[0-9]{1,2}:[0-9]{1,2}:[0-9]{1,2}$";
            // Allows up to 12 digits, then optionally a dot and 1 to 6 more digits. Because the
            // dot itself is optional, a plain run of up to 18 digits also passes.
            matchExpSet["money"] = @"^[0-9]{1,12}(?:\.?[0-9]{1,6})?$";
        }
        #endregion
    }
}
