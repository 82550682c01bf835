/*
 * Holds the application's user settings in static fields and saves them to an XML file under the
 * program folder. The static constructor sets defaults and then calls Load, so the first use of
 * any member reads the file and overrides only the settings it finds. Save rewrites the whole file
 * from the current in-memory values, each in a CDATA section. SaveSettingValue replaces one node
 * in place or falls back to Save. Sender goes out through its string form and comes back through
 * Sender.Parse.
 */
using System;
using System.Text;
using System.IO;

namespace WSHelper
{
    using WSHelper.Entities;
    using System.Xml;
    using System.Windows.Forms;
    /// <summary>
    /// 系统“配置”文件操作类
    /// </summary>
    internal sealed class UserSetting
    {
        //自动填充默认值
        static bool autoFill;
        /// <summary>
        /// A comma-separated list of goods keywords, which WareParser splits into its Keywords
        /// array.
        /// </summary>
        static string wareKeywords;
        /// <summary>
        /// A comma-separated list of grid column names to show.
        /// </summary>
        static string showColumns;

        static Sender sender;
        static string electronicPlatform;
        static bool wareExplainInDialog;
        static string lastPrintEPlatform;

        private static string UserSettingFile
        {
            // The path is relative to the executable's folder, not the working directory, and the
            // Data subfolder must exist for writes to succeed.
            get { return Path.Combine(Application.StartupPath, "Data\\wshelper.confing"); }
        }
        public static bool AutoFill
        {
            get { return UserSetting.autoFill; }
            set { UserSetting.autoFill = value; }
        }
        public static string WareKeywords
        {
            get { return UserSetting.wareKeywords; }
            set { UserSetting.wareKeywords = value; }
        }
        public static string ShowColumns
        {
            get { return UserSetting.showColumns; }
            set { UserSetting.showColumns = value; }
        }
        public static Sender Sender
        {
            get { return UserSetting.sender; }
            set { UserSetting.sender = value; }
        }
        public static string ElectronicPlatform
        {
            get { return UserSetting.electronicPlatform; }
            set { UserSetting.electronicPlatform = value; }
        }
        public static bool WareExplainInDialog
        {
            get { return UserSetting.wareExplainInDialog; }
            set { UserSetting.wareExplainInDialog = value; }
        }
        public static string LastPrintEPlatform
        {
            get { return UserSetting.lastPrintEPlatform; }
            set { UserSetting.lastPrintEPlatform = value; }
        }

        private static void SaveAsFile(string content)
        {
            // FileMode.Create truncates an existing file, so the new content replaces the old
            // settings completely.
            FileStream file = new FileStream(UserSettingFile, FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(file, Encoding.UTF8);
            sw.Write(content);
            sw.Close();
            file.Close();
        }

        public static void Save()
        {
            StringBuilder content = new StringBuilder();
            content.AppendLine("<?xml version=\"1.0\"?>");
            content.AppendLine("<configuration>");
            content.AppendLine("   <userSettings>");
            // Booleans are written with bool.ToString, giving True or False, which bool.Parse in
            // Load accepts.
            content.AppendLine(string.Format("       <setting name=\"AutoFill\"><![CDATA[{0}]]></setting>", AutoFill.ToString()));
            content.AppendLine(string.Format("       <setting name=\"WareKeywords\"><![CDATA[{0}]]></setting>", WareKeywords));
            // Sender is written through its ToString, and Load rebuilds it with Sender.Parse, so
            // those two formats must stay in step.
            content.AppendLine(string.Format("       <setting name=\"Sender\"><![CDATA[{0}]]></setting>", Sender));
            content.AppendLine(string.Format("       <setting name=\"ShowColumns\"><![CDATA[{0}]]></setting>", ShowColumns));
            content.AppendLine(string.Format("       <setting name=\"ElectronicPlatform\"><![CDATA[{0}]]></setting>", ElectronicPlatform));
            content.AppendLine(string.Format("       <setting name=\"LastPrintEPlatform\"><![CDATA[{0}]]></setting>", LastPrintEPlatform));
            content.AppendLine(string.Format("       <setting name=\"WareExplainInDialog\"><![CDATA[{0}]]></setting>", WareExplainInDialog));
            content.AppendLine("   </userSettings>");
            content.AppendLine("</configuration>");
            SaveAsFile(content.ToString());
        }

        static UserSetting()
        {
            UserSetting.autoFill = true;
            UserSetting.wareKeywords = "火龙果,芒果,鸭蛋,木瓜,山竹,大青芒,贵妃芒,大贵妃";
            UserSetting.showColumns = "colOrderId,colReceiverName,colReceiverMobile,colReceiverProvince,colReceiverCity,colReceiverTown,colReceiverAddress,colOrderWareExplain,colSenderName,colSenderMobile,colOrderNote,colExpressCode";
            UserSetting.sender = new Sender();
            UserSetting.electronicPlatform = string.Empty;
            UserSetting.wareExplainInDialog = true;
            lastPrintEPlatform = string.Empty;
            // Load runs after the defaults are set, so values from the file win; a missing file
            // leaves the defaults in place.
            Load();
        }

        /// <summary>
        /// 装载设定值
        /// </summary>
        public static void Load()
        {
            if (!File.Exists(UserSettingFile))
                return;

            XmlDocument document = new XmlDocument();
            // With no resolver, the document does not fetch external DTDs or entities that the
            // file may reference.
            document.XmlResolver = null;
            try
            {
                FileStream fileStream = new FileStream(UserSettingFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                document.Load(fileStream);
                fileStream.Close();

                // Each setting is optional, and a missing node keeps the current value.
                XmlNode node = document.SelectSingleNode("/configuration/userSettings/setting[@name=\"AutoFill\"]");
                if (node != null)
                    UserSetting.AutoFill = bool.Parse(node.InnerText);
                node = document.SelectSingleNode("/configuration/userSettings/setting[@name=\"WareKeywords\"]");
                if (node != null)
                    UserSetting.WareKeywords = node.InnerText;
                node = document.SelectSingleNode("/configuration/userSettings/setting[@name=\"Sender\"]");
                if (node != null)
                    UserSetting.Sender = Sender.Parse(node.InnerText);
                node = document.SelectSingleNode("/configuration/userSettings/setting[@name=\"ShowColumns\"]");
                if (node != null)
                    ShowColumns = node.InnerText;
                node = document.SelectSingleNode("/configuration/userSettings/setting[@name=\"ElectronicPlatform\"]");
                if (node != null)
                    ElectronicPlatform = node.InnerText;
                node = document.SelectSingleNode("/configuration/userSettings/setting[@name=\"LastPrintEPlatform\"]");
                if (node != null)
                    LastPrintEPlatform = node.InnerText;
                node = document.SelectSingleNode("/configuration/userSettings/setting[@name=\"WareExplainInDialog\"]");
                if (node != null)
                    WareExplainInDialog = bool.Parse(node.InnerText);
            }
            catch (TypeInitializationException ex)
            {
                MessageBox.Show(ex.Message);
            }
            catch (Exception ex)
            {
                // Other failures are only written to the console, and settings read before the
                // failure keep their loaded values.
                Console.WriteLine(ex.ToString());
            }
            document = null;
        }

        /// <summary>
        /// 保存单个设定值
        /// </summary>
        public static void SaveSettingValue(string name, object value)
        {
            // With no file yet, Save writes all current values, so the caller must already have
            // set the matching property; name and value are not used on this path.
            if (!File.Exists(UserSettingFile))
            {
                Save();
                return;
            }

            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            try
            {
                document.Load(UserSettingFile);
                // name is placed directly into the XPath and must match a setting name that Save
                // writes.
                XmlNode node = document.SelectSingleNode("/configuration/userSettings/setting[@name=\"" + name + "\"]");
                if (node != null)
                {
                    // Only this node changes, and the other settings in the file keep their stored
                    // text even if the in-memory values differ.
                    node.InnerXml = "<![CDATA[" + value.ToString() + "]]>";
                    document.Save(UserSettingFile);
                }
                else
                {
                    // A file that lacks this setting is rewritten in full from the in-memory
                    // values.
                    Save();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            finally
            {
                document = null;
            }
        }    
    }
}
