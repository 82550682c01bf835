/*
 * A check box whose caption can be edited in place. Checking it lays a borderless text box over
 * the caption with the text selected, and unchecking it or pressing Enter copies the edit back.
 * ReadOnly stops the editor but not the checking itself, and Text reads from whichever of the two
 * is showing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace Evmenia.DranoNo.Windows.WinForms.PropertyControl
{
    public partial class CheckboxPlus : UserControl
    {
        public bool readOnly;
        public string value;

        public CheckboxPlus()
        {
            InitializeComponent();
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (ReadOnly)
            {
                return;
            }
            if (this.checkBox1.Checked)
            {
                // The editor is 25 pixels narrower than the check box, so at the designer's width
                // of 72 pixels it is 47 wide.
                textBox1.Width = checkBox1.Width - 25;
                textBox1.Visible = true;
                textBox1.Text = checkBox1.Text;
                textBox1.Focus();
                textBox1.SelectAll();
            }
            else
            {
                if (textBox1.Visible)
                {
                    textBox1.Visible = false;
                    checkBox1.Text = textBox1.Text;
                }

                // When Value is "[Temp]", unchecking removes the control from its parent, after
                // any edit has been copied back.
                if (Value != null && Value.Equals("[Temp]"))
                {
                    this.Parent.Controls.Remove(this);
                }
            }
        }

        [Browsable(true),
        Description("是否只读，非只读时可以编辑选项框的文本"),
        Category("自定义"),//类目
        DefaultValue("false")]
        public Boolean ReadOnly
        {
            get { return this.readOnly; }
            set { readOnly = value; }
        }

        [Category("自定义"),//类目
        DefaultValue("false"),
        Browsable(true),
        Description("是否选中")]
        public Boolean Checked
        {
            get { return checkBox1.Checked; }
            set { this.checkBox1.Checked = value; }
        }

        [Category("自定义"),//类目
        DefaultValue("false"),
        Description("文本内容"),
        Browsable(true)]
        public override string Text
        {
            get
            {
                if (textBox1.Visible)
                {
                    return textBox1.Text;
                }
                else
                {
                    return checkBox1.Text;
                }
            }
            set { this.checkBox1.Text = value; }
        }

        [Browsable(true),
        Description("控件的值"),
        DefaultValue("false"),
        Category("自定义")]
        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }


        /// <summary>
        /// Hides the inherited Width and reports only the check box's width; this property cannot
        /// set it.
        /// </summary>
        public int Width
        {
            get
            {
                return checkBox1.Width;
            }
        }


        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter commits the edit but leaves the box checked, so a later uncheck finds the
            // editor hidden and copies nothing.
            if (e.KeyChar == '\r')
            {
                textBox1.Visible = false;
                checkBox1.Text = textBox1.Text;
            }
        }
    }
}
