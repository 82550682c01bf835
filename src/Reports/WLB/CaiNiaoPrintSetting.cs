/*
 * Holds the layout settings for a CaiNiao waybill print and round-trips them through a UTF-8 JSON
 * file. SaveTo writes every field except TemplateName under a key of the same name. ImportFrom
 * builds a fresh instance with the defaults and overwrites only the fields whose keys it finds, so
 * a partial file still loads. ImportFrom never throws: any failure is logged through
 * Utility.WriteLine and the object is returned as far as it got.
 */
using System;
using System.Linq;
using System.Text;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Entities;
using System.IO;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    public class CaiNiaoPrintSetting
    {
        /// <summary>
        /// 面单模板Code
        /// </summary>
        public string TemplateName = string.Empty;
        /// <summary>
        /// 面单宽度
        /// </summary>
        public float Width = 10;
        /// <summary>
        /// 面单高度
        /// </summary>
        public float Height = 18;
        /// <summary>
        /// 上边距
        /// </summary>
        public float Top=0;
        /// <summary>
        /// 左边距
        /// </summary>
        public float Left = 0;
        /// <summary>
        /// 面单商品与说明打印内容
        /// </summary>
        public bool OrderWareExplainBreak = true;
        /// <summary>
        /// 自定义数据标签以逗号分隔
        /// </summary>
        public string DataTags = "CP_OrderWareExplain,";
        /// <summary>
        /// 打印商家logo
        /// </summary>
        public bool PrintLogo;
        /// <summary>
        /// 打印预估重量
        /// </summary>
        public bool PrintWeight;
        /// <summary>
        /// Opaque string that SaveTo writes and ImportFrom reads back unchanged under the
        /// ProgramData key.
        /// </summary>
        public string ProgramData = "@w0Luru1dt1vovf0ncLzatfvfptencG0kw1astLrpuf0ncKLuru1qyw5LBfaqveW9mb0ksvrftte9nty4dqOncLTquK5mruzuxq0ksvrftvaHBMvSufautd0WdqPjvevnmt00dqOncLTquK5xsurusf0ncKLuru1qyw5LBfaqveW9mZC4dqPjvevnmt0ZnZbncG0kw1astKHfsuDivf0ncKLuru1qyw5LBfaqveW9nJGWdqPjvevnmt0XmdbncG0kw0nmqvntsu5ervHDdqPjvevnmt0YdqOncLTdB250zw50xq0ksvrftte9ENuRoc9ZDtf3l2nVmtLtmNj5AZ0ncG0kw0L0zw1oyw1Lxq0ksvrftte9q1aFt3jKzxjxyxjLrxHWBgfPBG0kdqPBve1wrvjtsu9oxq0kve1wrvjtsu9optiWmtuTmdKTmtiTmtiTmtGncLTjvevnru5exq0k";

        public void SaveTo(string path)
        {
            // The bool fields go in as JSON booleans and the floats as numbers, which is the form
            // the parsing in ImportFrom expects.
            JsonObject obj = new JsonObject();
            obj.Put("Width", this.Width);
            obj.Put("Height", this.Height);
            obj.Put("Top", this.Top);
            obj.Put("Left", this.Left);
            obj.Put("OrderWareExplainBreak", this.OrderWareExplainBreak);
            obj.Put("PrintWeight", this.PrintWeight);
            obj.Put("PrintLogo", this.PrintLogo);
            obj.Put("DataTags", this.DataTags);
            obj.Put("ProgramData", this.ProgramData);
            System.IO.FileInfo fileInfo = new FileInfo(path);
            // FileInfo.Create overwrites any existing file at the path, so the file holds only
            // this object afterwards; a missing directory makes it throw, and SaveTo lets that
            // reach the caller.
            using (FileStream fs = fileInfo.Create())
            {
                // Encoding.UTF8 writes a byte-order mark first; OpenText in ImportFrom reads UTF-8
                // and skips it.
                TextWriter tw = new StreamWriter(fs, Encoding.UTF8);
                tw.Write(obj.ToString());
                tw.Flush();
                tw.Close();
                fs.Close();
            }
        }

        public static CaiNiaoPrintSetting ImportFrom(string path)
        {
            // Starts from the defaults, so a missing file gives Width 10, Height 18, Top 0, Left 0
            // and the default flags and tags.
            CaiNiaoPrintSetting setting = new CaiNiaoPrintSetting();
            try
            {
                System.IO.FileInfo fileInfo = new FileInfo(path);
                if (fileInfo.Exists)
                {
                    string jsonString = null;
                    using (TextReader tr = fileInfo.OpenText())
                    {
                        jsonString = tr.ReadToEnd();
                        tr.Close();
                    }
                    if (jsonString != null)
                    {
                        JsonObject obj = new JsonObject();

                        // All keys are applied in turn inside one try, so a bad value stops the
                        // rest: {"Width":8,"Height":"x","Top":2} yields Width 8, while Height
                        // stays 18 and Top stays 0 because parsing "x" throws first.
                        try
                        {
                            obj.Import(new JsonTextReader(new System.IO.StringReader(jsonString)));
                            if (obj.Contains("Width"))
                            {
                                // Each value is read back through its text form, so the JSON
                                // number 8.5 becomes "8.5" and then the float 8.5.
                                setting.Width = float.Parse(obj["Width"].ToString());
                            }
                            if (obj.Contains("Height"))
                            {
                                setting.Height = float.Parse(obj["Height"].ToString());
                            } 
                            if (obj.Contains("Top"))
                            {
                                setting.Top = float.Parse(obj["Top"].ToString());
                            }
                            if (obj.Contains("Left"))
                            {
                                setting.Left = float.Parse(obj["Left"].ToString());
                            }
                            if (obj.Contains("OrderWareExplainBreak"))
                            {
                                // bool.Parse accepts True or False in any letter case, so the text
                                // form of a JSON boolean parses back.
                                setting.OrderWareExplainBreak = bool.Parse(obj["OrderWareExplainBreak"].ToString());
                            }
                            if (obj.Contains("PrintLogo"))
                            {
                                setting.PrintLogo = bool.Parse(obj["PrintLogo"].ToString());
                            }
                            if (obj.Contains("PrintWeight"))
                            {
                                setting.PrintWeight = bool.Parse(obj["PrintWeight"].ToString());
                            }
                            if (obj.Contains("DataTags"))
                            {
                                setting.DataTags = obj["DataTags"].ToString();
                            }
                            if (obj.Contains("ProgramData"))
                            {
                                setting.ProgramData = obj["ProgramData"].ToString();
                            }
                        }
                        catch (Exception ce)
                        {
                            Utility.WriteLine(ce.ToString());
                        }
                    }

                }
            }
            catch (Exception ce)
            {
                Utility.WriteLine(ce.ToString());
            }
            // Reached both on success and after a logged failure, so a caller cannot tell a
            // defaulted result from a loaded one.
            return setting;
        }


    }
}
