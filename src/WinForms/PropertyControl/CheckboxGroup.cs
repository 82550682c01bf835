/*
 * Shows a list of options as CheckboxPlus boxes in a flow panel, sizes itself to fit them, and
 * hands their state back as new Option lists. Boxes come from the list constructor or the BindData
 * setter, both through loadCheckbox. CheckedOptions and FinalOptions read whatever boxes the panel
 * holds at that moment. When not read-only, moving the mouse inside the panel shows an add button
 * after the last box, and clicking it adds a checked box. ReadOnly and DefaultText are read only
 * while boxes are created, so they must be set before the data.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms.PropertyControl
{
    public partial class CheckboxGroup : UserControl
    {

        /// <summary>
        /// Backing store for DefaultText: box texts separated by commas that start out checked.
        /// </summary>
        public string defaultText = string.Empty;

        public CheckboxGroup()
        {
            InitializeComponent();
        }

        public CheckboxGroup(List<Option> data)
        {
            InitializeComponent();
            // Data loads here before any property can be set, so these boxes are always editable
            // and no default text applies.
            loadCheckbox(data);
        }


        /// <summary>
        /// Appends boxes after any that are already there and never clears them, so binding a
        /// second time adds a second set.
        /// </summary>
        private void loadCheckbox(List<Option> data)
        {
            Utility.WriteLine("loadCheckbox:" + (data == null ? 0 : data.Count));
            // The panel gets the control's width before boxes are added, so the flow layout wraps
            // rows at that width.
            this.pnlBox.Width = this.Width;
            if (data != null)
            {
                foreach (Option value in data)
                {
                    CheckboxPlus box = new CheckboxPlus();
                    box.Value = value.Value;
                    box.Text = value.Text;
                    box.ReadOnly = this.ReadOnly;
                    box.Checked = value.Selected;
                    System.Windows.Forms.Control ctl = (System.Windows.Forms.Control)box;
                    this.pnlBox.Controls.Add(ctl);


                    // A trailing comma is added to both sides and the test is a substring search.
                    // For example, DefaultText "red,blue" becomes "red,blue,", so "blue" matches
                    // and so does "ue". A box with empty text searches for "," and always matches.
                    // The match can only check a box, never uncheck one that Selected already set.
                    if ((this.DefaultText + ",").IndexOf(box.Text + ",") >= 0)
                    {
                        box.Checked = true;
                    }
                }
                if (this.pnlBox.Controls.Count > 0)
                {
                    System.Windows.Forms.Control last = this.pnlBox.Controls[this.pnlBox.Controls.Count - 1];
                    // Height is the bottom of the last box plus its top margin. For example, Top
                    // 50, Height 20 and Margin.Top 3 give 73, and the whole control takes that
                    // height.
                    this.pnlBox.Height = last.Top + last.Height + last.Margin.Top;
                    this.Height = this.pnlBox.Height;
                }
                // Recomputes the height when a box is removed. This is subscribed only when the
                // data is not null.
                this.pnlBox.ControlRemoved += new ControlEventHandler(this.pnlBox_ControlChanged);
            }

        }



        public List<Option> BindData
        {
            set
            {
                loadCheckbox(value);
            }
        }

        public List<Option> CheckedOptions
        {
            get
            {
                List<Option> datas = new List<Option>();
                // The foreach casts every child of the panel to CheckboxPlus; only such boxes are
                // ever added to the panel.
                foreach (CheckboxPlus box in this.pnlBox.Controls)
                {
                    if (box.Checked)
                    {
                        // Creates new Option objects rather than returning the ones bound; boxes
                        // added through the button carry the value "[Temp]".
                        Option option = new Option(box.Value, box.Text);
                        option.Selected = true;
                        datas.Add(option);
                    }

                }
                return datas;
            }
        }

        /// <summary>
        /// Returns every box, in panel order, with its current checked state.
        /// </summary>
        public List<Option> FinalOptions
        {
            get
            {
                List<Option> datas = new List<Option>();
                foreach (CheckboxPlus box in this.pnlBox.Controls)
                {
                    Option option = new Option(box.Value, box.Text);
                    option.Selected = box.Checked;
                    datas.Add(option);

                }
                return datas;
            }
        }

        bool readOnly;

        /// <summary>
        /// Only boxes created after this is set take it up; it also decides whether the add button
        /// can appear.
        /// </summary>
        [Category("自定义")]
        [Browsable(true)]
        [Description("是否只读，非只读时可以编辑选项框的文本")]
        [DefaultValue("false")]
        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }
            set
            {
                this.readOnly = value;
            }
        }


        [Description("默认文本内容，多项文本用逗号间隔")]
        [Category("自定义")]
        [DefaultValue("false")]
        [Browsable(true)]
        public string DefaultText
        {
            get
            {
                return this.defaultText;
            }
            set
            {
                this.defaultText = value;
            }
        }


        private void pnlBox_MouseHover(object sender, EventArgs e)
        {
        }

        private void pnlBox_MouseLeave(object sender, EventArgs e)
        {
        }

        private void pnlBox_MouseMove(object sender, MouseEventArgs e)
        {

            if (!ReadOnly && pnlBox.Controls.Count > 0)
            {
                // The mouse position is in panel coordinates while the bounds use the panel's Left
                // and Top; with the panel at (0,0) these agree. The hot zone is the panel inset by
                // 5 px left and right and 3 px top and bottom, e.g. X 6–152 and Y 4–36 for a
                // 158×40 panel.
                if (e.X > pnlBox.Left + 5 && e.X < pnlBox.Width + pnlBox.Left - 5
                    && e.Y > pnlBox.Top + 3 && e.Y < pnlBox.Height + pnlBox.Top - 3)
                {
                    Control last = this.pnlBox.Controls[this.pnlBox.Controls.Count - 1] as Control;
                    // Puts the button just to the right of the last box and 4 px above it.
                    btnAdd.Left = last.Left + last.Width;
                    btnAdd.Top = last.Top - 4;
                    btnAdd.Visible = true;
                }
                else
                {
                    btnAdd.Visible = false;
                }
            }



        }

        private void CheckboxGroup_MouseLeave(object sender, EventArgs e)
        {
            // Leaving the whole control hides the button, even when the pointer goes straight from
            // the panel to the outside.
            btnAdd.Visible = false;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            btnAdd.Visible = false;
            CheckboxPlus box = new CheckboxPlus();
            box.Value = "[Temp]";
            box.Text = "新标签";
            box.ReadOnly = this.ReadOnly;
            this.pnlBox.Controls.Add(box);
            // The box is checked only after it has been added to the panel.
            box.Checked = true;

            // A Left under 10 means the new box wrapped onto a new row, so the height must grow.
            // On the same row the height is unchanged. No ControlAdded handler exists, so the
            // resize is called by hand, and its null arguments are never read.
            if (box.Left < 10)
            {
                pnlBox_ControlChanged(null, null);

            }
        }

        private void pnlBox_ControlChanged(object sender, ControlEventArgs e)
        {
            // Needs at least one box left in the panel; if the last one is removed, Controls[-1]
            // throws.
            Control last = this.pnlBox.Controls[this.pnlBox.Controls.Count - 1];
            this.pnlBox.Height = last.Top + last.Height + last.Margin.Top;
            this.Height = this.pnlBox.Height;

        }
    }
}
