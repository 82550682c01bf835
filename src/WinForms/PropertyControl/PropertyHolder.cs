/*
 * Hosts one editor chosen by a bound CustomProperty's input mode (a FormatTextBox for text input,
 * a drop-down-only ComboBox for a list, or a CheckboxGroup for a checkbox group) and reads the
 * user's answer back. Assigning BindData builds the editor and copies ReadOnly, DefaultText and
 * the holder's current Width into it, so those must be set first. Result and ResultOptions then
 * read Controls[0], apply the property's MustInput rule, and return null after warning the user
 * when the input fails it.
 */
#region
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Evmenia.DranoNo.Components.Enumerations;
using Evmenia.DranoNo.DataProviders.Entities;

#endregion

namespace Evmenia.DranoNo.Windows.WinForms.PropertyControl
{
    /// <summary>
    ///     属性显示和编辑控件，其中包含一个编辑控件，可以根据输入模式绑定自定义属性，进行编辑或只读。
    /// </summary>
    public class PropertyHolder : UserControl
    {
        /// <summary>
        ///     当前控件所绑定的CustomProperty
        /// </summary>
        private CustomProperty data;

        /// <summary>
        ///     只读状态
        /// </summary>
        public bool readOnly;

        /// <summary>
        ///     当前编辑内容的文本
        /// </summary>
        public string defaultText = string.Empty;

        /// <summary>
        ///     构造函数
        /// </summary>
        public PropertyHolder()
        {
            // Sets the default 150 by 20 size; editors created later take the holder's Width as it
            // is when BindData is assigned.
            InitializeComponent();
        }

        /// <summary>
        ///     绑定当前视图的数据--自定义属性
        /// </summary>
        [Description("数据绑定，指定控件绑定的CustomProperty对象")]
        [Browsable(true)]
        [Category("Data")]
        public CustomProperty BindData
        {
            get { return data; }
            set
            {
                // The reference is stored before the null check, so assigning null changes what
                // the getter returns but leaves any editor already in Controls.
                data = value;

                if (data != null)
                {
                    // Only a null or "normal" Control value builds an editor; any other value
                    // leaves the holder without one.
                    if (data.Control == null || data.Control == "normal")
                    {
                        switch (data.InputMode)
                        {
                            case InputMode.文本输入:
                                // The required flag, match pattern and optional error message go
                                // to the text box, which Result later checks by calling Validate.
                                var matchedPanel = new FormatTextBox();
                                matchedPanel.MustInput = data.MustInput;
                                matchedPanel.Match = data.Match;

                                if (data.ErrorMsg != null)
                                {
                                    matchedPanel.MatchMessage = data.ErrorMsg;
                                }

                                matchedPanel.ReadOnly = ReadOnly;

                                if (Text != null)
                                {
                                    matchedPanel.Text = DefaultText;
                                }

                                matchedPanel.Left = 0;
                                matchedPanel.Top = 0;
                                // Only the width is copied; the box keeps its own height and is
                                // not anchored, so it does not follow later resizes of the holder.
                                matchedPanel.Width = Width;

                                Controls.Add(matchedPanel);
                                break;
                            case InputMode.下拉列表:
                                Utility.WriteLine("this.Text=" + DefaultText);

                                var comboBox = new ComboBox();
                                // DropDownList blocks free typing, so the answer is always one of
                                // the option texts or nothing.
                                comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                                comboBox.Width = Width;
                                comboBox.Left = 0;
                                comboBox.Top = 0;
                                for (int i = 0; i < data.Options.Count; i++)
                                {
                                    comboBox.Items.Add(data.Options[i].Text);

                                    // Each match overwrites SelectedIndex, so the last option
                                    // meeting either rule wins: with option 0 flagged Selected and
                                    // DefaultText equal to option 2's text, index 2 ends up
                                    // selected.
                                    if (DefaultText == data.Options[i].Text || data.Options[i].Selected)
                                    {
                                        comboBox.SelectedIndex = i;
                                    }
                                }

                                Controls.Add(comboBox);
                                break;
                            case InputMode.选择框组:
                                var group = new CheckboxGroup();
                                group.Width = Width;
                                group.Left = 0;
                                group.Top = 0;
                                // DefaultText and ReadOnly are given to the group, and the group
                                // is parented, before its options are assigned.
                                group.DefaultText = DefaultText;
                                group.ReadOnly = ReadOnly;
                                Controls.Add(group);
                                group.BindData = data.Options;
                                // Height is taken after the options are bound, so the holder
                                // matches the group as it is after binding.
                                Height = group.Height;

                                // Later height tracking is wired only in editable mode; a
                                // read-only holder keeps the height taken above.
                                if (!ReadOnly)
                                {
                                    group.SizeChanged += group_SizeChanged;
                                }
                                break;
                        }
                    }
                }
            }
        }

        private void group_SizeChanged(object sender, EventArgs e)
        {
            // Copies the group's new height so the holder stays the same height as its group.
            Height = ((Control) sender).Height;
        }

        /// <summary>
        ///     获取或设置当前编辑状态--是否只读
        /// </summary>
        [Category("自定义")]
        [Description("是否只读，非只读时可以编辑选项框的文本")]
        [DefaultValue("false")]
        [Browsable(true)]
        public bool ReadOnly
        {
            get { return readOnly; }
            // Only the field changes; an editor already built by BindData keeps the value copied
            // at binding time.
            set { readOnly = value; }
        }
        [Category("自定义")]
        [DefaultValue("false")]
        [Browsable(true)]
        [Description("默认文本内容，多项文本用逗号间隔")]
        public string DefaultText
        {
            get { return defaultText; }
            // As with ReadOnly, an existing editor is not updated; the text is read only while
            // BindData builds one.
            set { defaultText = value; }
        }
        /// <summary>
        /// 获取编辑框选中文本
        /// 当输入模式为文本输入、下拉列表时，这个属性会返回输入框的值。
        /// </summary>
        public string Result
        {
            get
            {
                // BindData must have been set before reading, since data is used without a null
                // check.
                switch (data.InputMode)
                {
                    case InputMode.文本输入:
                        var panel = Controls[0] as FormatTextBox;
                        // On failed validation the box is focused and control falls through to
                        // return null, so null signals invalid input.
                        if (panel.Validate())
                        {
                            return panel.Text;
                        }
                        else
                        {
                            panel.Focus();
                        }

                        break;
                    case InputMode.下拉列表:
                        var combo = Controls[0] as ComboBox;
                        // A required list with nothing selected shows a warning tooltip and yields
                        // null; an optional one with nothing selected also yields null through the
                        // SelectedItem check.
                        if (data.MustInput && combo.SelectedIndex < 0)
                        {
                            Utility.ShowToolTip(combo, "请选择一个选项", ToolTipIcon.Warning);
                            combo.Focus();
                        }
                        else
                        {
                            return combo.SelectedItem == null ? null : combo.SelectedItem.ToString();
                        }

                        break;
                }

                // Checkbox-group mode and failed checks end here; checkbox answers come from
                // ResultOptions instead.
                return null;
            }
        }

        /// <summary>
        /// 获取选项框组选中的选项列表
        /// 仅当输入模式为选项框组时，可读取此属性，且选中的个数必须大于0
        /// </summary>
        public List<Option> ResultOptions
        {
            get
            {
                if (data.InputMode.Equals(InputMode.选择框组))
                {
                    var group = Controls[0] as CheckboxGroup;
                    // An empty selection is rejected only when MustInput is set; otherwise
                    // FinalOptions is returned even with nothing checked.
                    if (group.CheckedOptions.Count <= 0 && data.MustInput)
                    {
                        Utility.ShowToolTip(group, "请至少选择一个选项", ToolTipIcon.Warning);
                        return null;
                    }
                    else
                    {
                        return group.FinalOptions;
                    }
                }

                return null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal; child editors in
            // Controls are disposed by the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Suspends layout, sets font-based scaling and the 150 by 20 size, then resumes without
        /// forcing an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PropertyHolder";
            this.Size = new System.Drawing.Size(150, 20);
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
    }
}
