/*
 * Describes one positioned label on an express slip, with its text, font and codebar or
 * single-line flags. The constructors fill name, value and text, and Clone copies a label for
 * editing.
 */
using System.Drawing;

namespace Evmenia.DranoNo.Windows.Entities
{
    /// <summary>
    /// 快递单上的一个标签：Name 是 ExpressMessage 的字段名（自定义文字为空），Value 是字段的简称，
    /// Text 是显示（设计时）或打印（套打时）的文字；位置和大小以厘米计
    /// </summary>
    public class ExpressLabel
    {
        public ExpressLabel()
        {
        }

        /// <summary>
        /// Text is set to the value, so a label built from a name and value shows the value until
        /// Text is changed.
        /// </summary>
        public ExpressLabel(string name, string value)
            : this(name, value, value)
        {
        }

        public ExpressLabel(string name, string value, string text)
        {
            Name = name;
            Value = value;
            Text = text;
        }

        /// <summary>
        /// Name and Value start empty rather than null. Text stays null when the parameterless
        /// constructor is used.
        /// </summary>
        public string Name { get; set; } = string.Empty;

        public string Value { get; set; } = string.Empty;

        public string Text { get; set; }

        public float X { get; set; }

        public float Y { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public Font Font { get; set; }

        public bool IsCodebar { get; set; }

        public bool IsSingleLine { get; set; }

        public ExpressLabel Clone()
        {
            // This is a shallow copy, so both labels share one Font object, and disposing it
            // through one label affects the other.
            return (ExpressLabel)MemberwiseClone();
        }
    }
}
