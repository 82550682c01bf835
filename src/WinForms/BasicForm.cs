/*
 * Remembers each opted-in form's last closed size in a text file, keyed by the short runtime class
 * name. InitializeLastSize turns on saving and applies any stored size. On close, it saves only in
 * the normal window state. It reloads the whole file, replaces this form's entry and rewrites all
 * lines, so other forms' entries survive.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 窗体基类：记住窗体上次关闭时的大小，子类在 InitializeComponent 之后调用 InitializeLastSize 恢复。
    /// 大小按窗体类名保存在 Data\FormSize.dat，每行 "类名=宽,高"。
    /// </summary>
    public class BasicForm : Form
    {
        private static readonly string sizeFile = Path.Combine(Application.StartupPath, "Data", "FormSize.dat");
        /// <summary>
        /// Stays false unless InitializeLastSize runs, so forms that never call it neither restore
        /// nor save a size.
        /// </summary>
        private bool rememberSize = false;

        public BasicForm()
        {
        }

        /// <summary>
        /// 恢复上次关闭时的窗体大小，并在关闭时记住新的大小
        /// </summary>
        protected void InitializeLastSize()
        {
            rememberSize = true;
            Size size;
            if (LoadSizes().TryGetValue(GetType().Name, out size))
            {
                this.Size = size;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // A maximized or minimized size is not stored, so the last normal size is kept.
            if (rememberSize && WindowState == FormWindowState.Normal)
            {
                try
                {
                    // Reloading just before writing keeps entries that other forms saved after
                    // this one opened.
                    Dictionary<string, Size> sizes = LoadSizes();
                    sizes[GetType().Name] = this.Size;
                    List<string> lines = new List<string>();
                    foreach (KeyValuePair<string, Size> pair in sizes)
                    {
                        lines.Add(pair.Key + "=" + pair.Value.Width + "," + pair.Value.Height);
                    }
                    // Creates the Data folder on first save, since WriteAllLines does not create
                    // directories.
                    Directory.CreateDirectory(Path.GetDirectoryName(sizeFile));
                    File.WriteAllLines(sizeFile, lines.ToArray());
                }
                catch (Exception ex)
                {
                    // Any read or write failure is only logged, and closing goes on.
                    Utility.WriteLine(ex.ToString());
                }
            }
            base.OnFormClosed(e);
        }

        private static Dictionary<string, Size> LoadSizes()
        {
            Dictionary<string, Size> sizes = new Dictionary<string, Size>();
            if (File.Exists(sizeFile))
            {
                foreach (string line in File.ReadAllLines(sizeFile))
                {
                    // For example, "MainForm=800,600" gives three parts; lines with extra '=' or
                    // ',' or non-numbers are skipped, and a repeated name keeps its last line.
                    string[] parts = line.Split('=', ',');
                    int width, height;
                    if (parts.Length == 3 && int.TryParse(parts[1], out width) && int.TryParse(parts[2], out height))
                    {
                        sizes[parts[0]] = new Size(width, height);
                    }
                }
            }
            return sizes;
        }
    }
}
