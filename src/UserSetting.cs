/*
 * Keeps per-user client preferences in static properties and stores them in one XML file per
 * logged-in user under the application's Data folder. Load first resets most fields to their
 * defaults, then reads each named setting element, passes its text through Utility.DESDecrypt and
 * parses it back into a bool, int, string or collection. Save rebuilds the whole file from the
 * current property values, sending each through Utility.DESEncrypt. Collections are flattened to
 * delimited text by the ...ToString and ...FromString pairs before encryption. SaveSettingValue
 * rewrites a single element and falls back to a full Save; Save, Load and SaveSettingValue do
 * nothing while Utility.Ticket is null.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Drawing;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// Static settings store; SettingKey and SettingValue are its only instance members. The static
    /// constructor runs Load the first time any member is touched. If Utility.Ticket is still null
    /// at that moment, Load returns at once and the fields keep their initializer values until Load
    /// is called again.
    /// </summary>
    internal sealed class UserSetting
    {
        // One server-side setting as Utility.GetUserSettings reads it.
        public string SettingKey;
        public string SettingValue;

        /// <summary>
        /// Per-user file path, built on every read from the ticket's user name with ':' replaced by
        /// '_' and the result trimmed. For example, user name "abc:01" gives StartupPath +
        /// "\Data\abc_01.user.confing". Reading this property while Utility.Ticket is null would
        /// dereference null, which is why every caller first checks the ticket. The Data folder is
        /// not created here.
        /// </summary>
        private static string UserSettingFile
        {
            get
            {
                return Application.StartupPath + @"\Data\" + Utility.Ticket.UserName.Replace(":", "_").Trim() + ".user.confing";
            }
        }

        #region 属性

        /// <summary>
        /// Written by Save under the element name "UserPWD" after Utility.DESEncrypt. Load resets
        /// it to empty before reading, so a file without that element leaves it empty rather than
        /// keeping the value from an earlier user.
        /// </summary>
        private static string userPWD = string.Empty;
        public static string UserPWD
        {
            get { return userPWD; }
            set { userPWD = value; }
        }

        /// <summary>
        /// Same storage path as UserPWD, under "UserTicket". The default is empty, and Load
        /// restores that default before it reads.
        /// </summary>
        private static string userTicket = string.Empty;
        public static string UserTicket
        {
            get { return userTicket; }
            set { userTicket = value; }
        }

        /// <summary>
        /// Bool settings such as this one are written with bool.ToString ("True" or "False") and
        /// read back with bool.Parse, which accepts either case. Any other decrypted text throws
        /// and ends the rest of Load.
        /// </summary>
        private static bool autoRoot = false;
        public static bool AutoRoot
        {
            get { return autoRoot; }
            set { autoRoot = value; }
        }

        private static bool useEnterForTab = false;
        public static bool UseEnterForTab
        {
            get { return useEnterForTab; }
            set { useEnterForTab = value; }
        }

        /// <summary>
        /// Stored as decimal text and read with int.Parse. Non-numeric text throws inside Load's
        /// try block, so every setting after it keeps its reset default.
        /// </summary>
        private static int defaultExpress = 0;
        public static int DefaultExpress
        {
            get { return defaultExpress; }
            set { defaultExpress = value; }
        }

        /// <summary>
        /// Besides being saved on its own, this printer name is the key under which Load files the
        /// older single-pair excursion values when ExpressExcursionSet comes back empty.
        /// </summary>
        private static string defaultPrinter = String.Empty;
        public static string DefaultPrinter
        {
            get { return defaultPrinter; }
            set { defaultPrinter = value; }
        }

        /// <summary>
        /// Per-printer print offsets, keyed by printer name, with X as the left shift and Y as the
        /// top shift. Save flattens the map with FormatExpressExcursion. When the element is
        /// present, Load replaces the whole dictionary with the result of ParseExpressExcursion, so
        /// a reference a caller took earlier no longer reflects the stored state.
        /// </summary>
        private static Dictionary<string, PointF> expressExcursionSet = new Dictionary<string, PointF>();
        public static Dictionary<string, PointF> ExpressExcursionSet
        {
            get { return expressExcursionSet; }
            set { expressExcursionSet = value; }
        }

        /// <summary>
        /// Returns the left offset for a printer, or 0 when the printer has no entry. For example,
        /// with {"P1": (1.5, 2)}, "P1" gives 1.5 and "P2" gives 0. A null printer name makes
        /// ContainsKey throw ArgumentNullException.
        /// </summary>
        public static float ExpressExcursionLeft(string printer)
        {
            if (ExpressExcursionSet.ContainsKey(printer))
            {
                return ExpressExcursionSet[printer].X;
            }
            return 0;
        }

        /// <summary>
        /// Counterpart of ExpressExcursionLeft for the Y component. With {"P1": (1.5, 2)}, "P1"
        /// gives 2, and an unknown printer gives 0.
        /// </summary>
        public static float ExpressExcursionTop(string printer)
        {
            if (ExpressExcursionSet.ContainsKey(printer))
            {
                return ExpressExcursionSet[printer].Y;
            }
            return 0;
        }

        private static bool autoSendWareWhenPrinted = false; 
        public static bool AutoSendWareWhenPrinted
        {
            get { return autoSendWareWhenPrinted; }
            set { autoSendWareWhenPrinted = value; }
        }
        /// <summary>
        /// Save writes this with the pattern "yyyy-MM-dd HH:mm:ss", so fractions of a second are
        /// lost. MinValue, for instance, becomes "0001-01-01 00:00:00". Load hands the decrypted
        /// text to Utility.ParseDateTime and reads this element last among the plain settings.
        /// </summary>
        private static DateTime lastClearTradeStatusTime = DateTime.MinValue; 

        public static DateTime LastClearTradeStatusTime
        {
            get { return lastClearTradeStatusTime; }
            set { lastClearTradeStatusTime = value; }
        }
        /// <summary>
        /// Defaults to true, both here and in Load's reset, so a user with no file or no element
        /// for it gets true.
        /// </summary>
        private static bool showInitWizard = true;
        public static bool ShowInitWizard
        {
            get { return showInitWizard; }
            set { showInitWizard = value; }
        }

        private static string receiptFormTitle = string.Empty;
        public static string ReceiptFormTitle
        {
            get { return receiptFormTitle; }
            set { receiptFormTitle = value; }
        }

        private static string defaultReceiptPrinter = string.Empty;
        public static string DefaultReceiptPrinter
        {
            get { return defaultReceiptPrinter; }
            set { defaultReceiptPrinter = value;}
        }

        /// <summary>
        /// The default "Stylus" is repeated in Load's reset. Changing one without the other gives
        /// different results for a fresh process and for a Load after login.
        /// </summary>
        private static string receiptPaperType = "Stylus";
        public static string ReceiptPaperType
        {
            get { return receiptPaperType; }
            set { receiptPaperType = value; }
        }

        /// <summary>
        /// List of template names that Save stores as a single comma-joined string. Names must not
        /// contain commas, because HideExpressTemplatesFromString splits on them. Load assigns a
        /// new empty list before reading.
        /// </summary>
        private static List<string> hideExpressTemplates = new List<string>();
        public static List<string> HideExpressTemplates
        {
            get { return hideExpressTemplates; }
            set { hideExpressTemplates = value; }
        }

        /// <summary>
        /// Joins the list with commas and no trailing separator. For example, ["A","B","C"] gives
        /// "A,B,C", and an empty list gives "". The separator is added only once the builder is
        /// non-empty.
        /// </summary>
        public static string HideExpressTemplatesToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string i in HideExpressTemplates)
            {
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }
                sb.Append(i);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Rebuilds the list from the text Save stored. It clears the current list in place and
        /// then adds each non-empty piece in order, so "A,,B," gives [A, B] and "" gives an empty
        /// list. Duplicates are kept.
        /// </summary>
        private static void HideExpressTemplatesFromString(string text)
        {
            HideExpressTemplates.Clear();
            string[] expresstemplates = text.Split(new char[]{','});
            foreach (string expresstemplate in expresstemplates)
            {
                if (expresstemplate.Length > 0)
                {
                    HideExpressTemplates.Add(expresstemplate);
                }
            }
        }

        /// <summary>
        /// Map from template key to printer name, stored as tab-separated key/value lines. Neither
        /// side may contain a tab or a newline, or the pair does not parse back the same. Load
        /// assigns a fresh dictionary before reading.
        /// </summary>
        private static Dictionary<string, string> expressTemplatePrinter = new Dictionary<string, string>();
        public static Dictionary<string, string> ExpressTemplatePrinter
        {
            get { return expressTemplatePrinter; }
            set { expressTemplatePrinter = value; }
        }

        /// <summary>
        /// Writes one "key&lt;TAB&gt;value" line per entry, joined with "\n" and with no trailing
        /// newline. For example, {A:P1, B:P2} gives "A\tP1\nB\tP2", in the dictionary's enumeration
        /// order. An empty map gives "".
        /// </summary>
        public static string ExpressTemplatePrinterToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string key in ExpressTemplatePrinter.Keys)
            {
                if (sb.Length > 0)
                {
                    sb.Append("\n");
                }
                sb.AppendFormat("{0}\t{1}", key, ExpressTemplatePrinter[key]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Parses the text from ExpressTemplatePrinterToString after clearing the map in place. It
        /// skips empty lines and keeps only lines with exactly one tab. So "A\tP1\n\nX\tY\tZ\nB"
        /// yields just {A:P1}.
        /// </summary>
        private static void ExpressTemplatePrinterFromString(string text)
        {
            ExpressTemplatePrinter.Clear();
            string[] lines = text.Split(new char[] { '\n' });
            foreach (string line in lines)
            {
                if (line.Length > 0)
                {
                    string[] cols = line.Split(new char[] { '\t' });
                    // Lines with no tab (one column) or more than one tab (three or more columns)
                    // are dropped silently instead of throwing, so a damaged entry costs only that
                    // entry.
                    if (cols.Length == 2)
                    {
                        // Assigning through the indexer rather than Add means a repeated key does
                        // not throw. The later line wins, so "A\t1\nA\t2" leaves A mapped to 2.
                        ExpressTemplatePrinter[cols[0]] = cols[1];
                    }
                }
            }
        }

        /// <summary>
        /// String-to-string map using the same tab/newline text format and the same parse rules as
        /// ExpressTemplatePrinter. Load assigns a fresh dictionary before reading.
        /// </summary>
        private static Dictionary<string, string> expressTemplate = new Dictionary<string, string>();
        public static Dictionary<string, string> ExpressTemplate
        {
            get { return expressTemplate; }
            set { expressTemplate = value; }
        }

        /// <summary>
        /// Same "key&lt;TAB&gt;value" lines joined by "\n" as ExpressTemplatePrinterToString, so an
        /// empty map is stored as an empty string.
        /// </summary>
        public static string ExpressTemplateToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string key in ExpressTemplate.Keys)
            {
                if (sb.Length > 0)
                {
                    sb.Append("\n");
                }
                sb.AppendFormat("{0}\t{1}", key, ExpressTemplate[key]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Clears in place, then keeps every non-empty line that splits into exactly two
        /// tab-separated columns. The last occurrence of a key wins.
        /// </summary>
        private static void ExpressTemplateFromString(string text)
        {
            ExpressTemplate.Clear();
            string[] lines = text.Split(new char[] { '\n' });
            foreach (string line in lines)
            {
                if (line.Length > 0)
                {
                    string[] cols = line.Split(new char[] { '\t' });
                    if (cols.Length == 2)
                    {
                        ExpressTemplate[cols[0]] = cols[1];
                    }
                }
            }
        }

        /// <summary>
        /// Another tab/newline map. When its element is present, the FromString method clears and
        /// refills it in place.
        /// </summary>
        private static Dictionary<string, string> defaultELogisticsBranch = new Dictionary<string, string>();
        public static Dictionary<string, string> DefaultELogisticsBranch
        {
            get { return defaultELogisticsBranch; }
            set { defaultELogisticsBranch = value; }
        }

        /// <summary>
        /// Serialised like the other string maps. Key and value go into one line each, so neither
        /// may contain a tab or a newline.
        /// </summary>
        public static string DefaultELogisticsBranchToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string key in DefaultELogisticsBranch.Keys)
            {
                if (sb.Length > 0)
                {
                    sb.Append("\n");
                }
                sb.AppendFormat("{0}\t{1}", key, DefaultELogisticsBranch[key]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Parses the stored lines back into the map, skipping blank lines and lines that do not
        /// split into exactly two columns.
        /// </summary>
        private static void DefaultELogisticsBranchFromString(string text)
        {
            DefaultELogisticsBranch.Clear();
            string[] lines = text.Split(new char[] { '\n' });
            foreach (string line in lines)
            {
                if (line.Length > 0)
                {
                    string[] cols = line.Split(new char[] { '\t' });
                    if (cols.Length == 2)
                    {
                        DefaultELogisticsBranch[cols[0]] = cols[1];
                    }
                }
            }
        }

        /// <summary>
        /// Per-code template size text, read by JDAlphaYLDMB. It uses the same tab/newline format,
        /// and Load assigns a fresh dictionary before reading.
        /// </summary>
        private static Dictionary<string, string> jdAlphaTemplateSize = new Dictionary<string, string>();
        public static Dictionary<string, string> JDAlphaTemplateSize
        {
            get { return jdAlphaTemplateSize; }
            set { jdAlphaTemplateSize = value; }
        }

        /// <summary>
        /// Joins entries as "code&lt;TAB&gt;size" lines, which JDAlphaTemplateSizeFromString splits
        /// back apart.
        /// </summary>
        public static string JDAlphaTemplateSizeToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string key in JDAlphaTemplateSize.Keys)
            {
                if (sb.Length > 0)
                {
                    sb.Append("\n");
                }
                sb.AppendFormat("{0}\t{1}", key, JDAlphaTemplateSize[key]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Refills the map from stored text. A code that appears twice keeps its last size.
        /// </summary>
        private static void JDAlphaTemplateSizeFromString(string text)
        {
            JDAlphaTemplateSize.Clear();
            string[] lines = text.Split(new char[] { '\n' });
            foreach (string line in lines)
            {
                if (line.Length > 0)
                {
                    string[] cols = line.Split(new char[] { '\t' });
                    if (cols.Length == 2)
                    {
                        JDAlphaTemplateSize[cols[0]] = cols[1];
                    }
                }
            }
        }

        /// <summary>
        /// Tab/newline string map reset to a fresh dictionary by Load and refilled by
        /// WLBLogisticsServiceFromString when its element exists.
        /// </summary>
        private static Dictionary<string, string> wlbLogisticsService = new Dictionary<string, string>();
        public static Dictionary<string, string> WLBLogisticsService
        {
            get { return wlbLogisticsService; }
            set { wlbLogisticsService = value; }
        }

        /// <summary>
        /// Produces "key&lt;TAB&gt;value" lines joined by "\n", the shape
        /// WLBLogisticsServiceFromString expects.
        /// </summary>
        public static string WLBLogisticsServiceToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string key in WLBLogisticsService.Keys)
            {
                if (sb.Length > 0)
                {
                    sb.Append("\n");
                }
                sb.AppendFormat("{0}\t{1}", key, WLBLogisticsService[key]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Clears and refills in place; malformed lines are skipped rather than raising an error.
        /// </summary>
        private static void WLBLogisticsServiceFromString(string text)
        {
            WLBLogisticsService.Clear();
            string[] lines = text.Split(new char[] { '\n' });
            foreach (string line in lines)
            {
                if (line.Length > 0)
                {
                    string[] cols = line.Split(new char[] { '\t' });
                    if (cols.Length == 2)
                    {
                        WLBLogisticsService[cols[0]] = cols[1];
                    }
                }
            }
        }

        /// <summary>
        /// Tab/newline string map. It is filled from the file only when its element exists, because
        /// AdShowHistoryFromString is the only step in Load that changes it.
        /// </summary>
        private static Dictionary<string, string> adShowHistory = new Dictionary<string, string>();
        public static Dictionary<string, string> AdShowHistory
        {
            get { return adShowHistory; }
            set { adShowHistory = value; }
        }

        /// <summary>
        /// Same line format as the other string maps. An empty history is stored as an empty
        /// string.
        /// </summary>
        public static string AdShowHistoryToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string key in AdShowHistory.Keys)
            {
                if (sb.Length > 0)
                {
                    sb.Append("\n");
                }
                sb.AppendFormat("{0}\t{1}", key, AdShowHistory[key]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Clears the map in place before parsing, so a present but empty element leaves no
        /// entries.
        /// </summary>
        private static void AdShowHistoryFromString(string text)
        {
            AdShowHistory.Clear();
            string[] lines = text.Split(new char[] { '\n' });
            foreach (string line in lines)
            {
                if (line.Length > 0)
                {
                    string[] cols = line.Split(new char[] { '\t' });
                    if (cols.Length == 2)
                    {
                        AdShowHistory[cols[0]] = cols[1];
                    }
                }
            }
        }
        #endregion


        #region grd columns display order

        /// <summary>
        /// Grid column layouts, each held as comma-separated "column=display[:second]" entries that
        /// GetColDisplayIndex looks up, for example "colA=3:1,colB=5". They are stored as plain
        /// strings with no validation on save.
        /// </summary>
        private static string grdWaitSendedColsSort = string.Empty;
        public static string GrdWaitSendedColsSort
        {
            get { return grdWaitSendedColsSort; }
            set { grdWaitSendedColsSort = value; }
        }

        private static string grdSendedColsSort = string.Empty;
        public static string GrdSendedColsSort
        {
            get { return grdSendedColsSort; }
            set { grdSendedColsSort = value; }
        }

        private static string grdWaitOutColsSort = string.Empty;
        public static string GrdWaitOutColsSort
        {
            get { return grdWaitOutColsSort; }
            set { grdWaitOutColsSort = value; }
        }

        private static string grdTakeOutColsSort = string.Empty;
        public static string GrdTakeOutColsSort
        {
            get { return grdTakeOutColsSort; }
            set { grdTakeOutColsSort = value; }
        }

        private static string grdRefundColsSort = string.Empty;
        public static string GrdRefundColsSort
        {
            get { return grdRefundColsSort; }
            set { grdRefundColsSort = value; }
        }
        /// <summary>
        /// Finds one column's entry in a layout string. Returns {first, second}, with second set to
        /// 0 when only one number is stored, or null when the column is absent. With setting
        /// "colA=3:1,colB=5", colName "colB" gives {5,0}, "colA" gives {3,1} and "colC" gives null.
        /// For "3:1:2", only the first two numbers are used.
        /// </summary>
        public static int[] GetColDisplayIndex(string setting, string colName)
        {
            // A comma is put in front of both the pattern and the searched text so the name must
            // start an entry. ",colB=" then cannot match inside ",xcolB=5", and the first entry
            // still matches because it now follows a comma too.
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("," + colName + "=([0-9:]+)");
            System.Text.RegularExpressions.Match matchCol = reg.Match("," + setting);
            if (matchCol.Success)
            {
                string[] str_orignUnFix = matchCol.Groups[1].Value.Split(new char[] { ':' });
                // Only one number was captured, such as "5", so the second element defaults to 0.
                if (str_orignUnFix.Length == 1)
                {
                    return new int[] { int.Parse(str_orignUnFix[0]), 0 };
                }
                else
                {
                    return new int[] { int.Parse(str_orignUnFix[0]), int.Parse(str_orignUnFix[1]) };
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Stored as integer text and read with int.Parse. Load resets it to 0 first.
        /// </summary>
        private static int taobaoOrderSplitContainerDistance = 0;
        public static int TaobaoOrderSplitContainerDistance
        {
            get { return taobaoOrderSplitContainerDistance; }
            set { taobaoOrderSplitContainerDistance = value; }
        }

        private static bool autoLoadTrade = true;
        public static bool AutoLoadTrade
        {
            get { return autoLoadTrade; }
            set { autoLoadTrade = value; }
        }
        /// <summary>
        /// Kept as a string, not parsed, so whatever text was stored comes back unchanged. Load
        /// resets it to "4" through the property before reading.
        /// </summary>
        private static string defaultTradeDateRate = "4";

        public static string DefaultTradeDateRate
        {
            get { return defaultTradeDateRate; }
            set { defaultTradeDateRate = value; }
        }
        private static bool tradeIncludeGift = true;
        public static bool TradeIncludeGift
        {
            get { return tradeIncludeGift; }
            set { tradeIncludeGift = value; }
        }
        private static bool alwayOnlineLogistics = false;
        public static bool AlwayOnlineLogistics
        {
            get { return alwayOnlineLogistics; }
            set { alwayOnlineLogistics = value; }
        }

        /// <summary>
        /// Public field holding the text that EnableLogisticeCompany searches. It is saved under
        /// the element name "EnableLogisticeCompany", which differs from the field name, so
        /// SaveSettingValue must be given that element name to update it.
        /// </summary>
        public static string EnableLogisticeCompanyList = string.Empty;

        /// <summary>
        /// Decides whether a carrier name is enabled. An empty or null list enables every name.
        /// Otherwise the test is a plain substring search with no separators, so with list "AB,CD"
        /// the name "B" also counts as enabled.
        /// </summary>
        public static bool EnableLogisticeCompany(string name)
        {
            if (string.IsNullOrEmpty(EnableLogisticeCompanyList))
            {
                return true;
            }
            // One hard-coded compound name is tested by the shorter name after its dash, so a list
            // that holds only the shorter name still enables it.
            if ("极兔-原百世快递".Equals(name))
            {
                return EnableLogisticeCompanyList.IndexOf("百世快递") >= 0;
            }
            return EnableLogisticeCompanyList.IndexOf(name) >= 0;
        }

        private static string unfenxiaoNicks = string.Empty;
        /// <summary>
        /// 不是分销订单的
        /// </summary>
        public static string UnfenxiaoNicks
        {
            get { return unfenxiaoNicks; }
            set { unfenxiaoNicks = value; }
        }

        private static string fenxiaoNicks = string.Empty;
        public static string FenxiaoNicks
        {
            get { return fenxiaoNicks; }
            set { fenxiaoNicks = value; }
        }
        
        /// <summary>
        /// The default value is also the exact string that TradeSearchUIFilter1's getter compares
        /// against when deciding how to derive its value. Load resets it to this same literal.
        /// </summary>
        private static string tradeSearchUIFilter = "pnlProduct,pnlAutoFill,pnlLogisticsCompany,";
        public static string TradeSearchUIFilter
        {
            get
            {
                return tradeSearchUIFilter;
            }
            set { tradeSearchUIFilter = value; }
        }

        private static string tradeSearchUIFilter1 = string.Empty;
        /// <summary>
        /// Panel list derived lazily from TradeSearchUIFilter when nothing has been stored. Save
        /// reads it through this getter, so the derived list is what gets written. On the next Load
        /// that stored text is used as it stands.
        /// </summary>
        public static string TradeSearchUIFilter1
        {
            get
            {
                // The derivation runs only while the field is empty. Setting it to "" forces a new
                // derivation on the next read.
                if (string.IsNullOrEmpty(tradeSearchUIFilter1))
                {
                    if (!"pnlProduct,pnlAutoFill,pnlLogisticsCompany,".Equals(tradeSearchUIFilter))
                    {
                        // Non-default filter: collects, in this fixed order, every known panel
                        // name that TradeSearchUIFilter does not contain, each followed by a
                        // comma. For example, a filter of "pnlBuyer,pnlMobile," gives
                        // "pnlTradeId,pnlMailNum,pnlProduct,pnlCreateDate,pnlAreaFilter,pnlAutoFill,pnlLogisticsCompany,".
                        string[] allPnlNames = new string[] {
                            "pnlBuyer","pnlTradeId","pnlMailNum","pnlMobile","pnlProduct","pnlCreateDate","pnlAreaFilter","pnlAutoFill","pnlLogisticsCompany" };
                        StringBuilder sb = new StringBuilder();
                        foreach (string pnlName in allPnlNames)
                        {
                            if (TradeSearchUIFilter.IndexOf(pnlName) < 0)
                            {
                                sb.Append(pnlName);
                                sb.Append(",");
                            }
                        }
                        // The result is cached in the field, so later changes to
                        // TradeSearchUIFilter no longer affect it until the field is emptied
                        // again.
                        tradeSearchUIFilter1 = sb.ToString();
                    }
                    else
                    {
                        // When TradeSearchUIFilter still holds its default, a fixed list is used
                        // instead of the complement computation.
                        tradeSearchUIFilter1 = "pnlBuyer,pnlTradeId,pnlMailNum,pnlCreateDate,pnlAreaFilter,pnlProduct,pnlLogisticsCompany,";
                    }
                }
                return tradeSearchUIFilter1;
            }
            set
            {
                tradeSearchUIFilter1 = value;
            }
        }

        /// <summary>
        /// Comma-terminated list whose default literal holds one entry. Load resets it to that same
        /// literal, and Save stores it as plain text.
        /// </summary>
        private static string tradeColumnUIFilter = "能到,";
        public static string TradeColumnUIFilter
        {
            get { return tradeColumnUIFilter; }
            set { tradeColumnUIFilter = value; }
        }
       
        /// <summary>
        /// The scan settings (auto next, auto send, auto take-out, weigh first, print rear) are
        /// bools that Load resets to these same defaults and then reads with bool.Parse.
        /// </summary>
        private static bool scanExamineGoodsAutoNext = true;
        public static bool ScanExamineGoodsAutoNext
        {
            get { return scanExamineGoodsAutoNext; }
            set { scanExamineGoodsAutoNext = value; }
        }

        private static bool scanExamineGoodsAutoSend = false;
        public static bool ScanExamineGoodsAutoSend
        {
            get { return scanExamineGoodsAutoSend; }
            set { scanExamineGoodsAutoSend = value; }
        }

        private static bool scanExamineGoodsAutoTakeOut = false;
        public static bool ScanExamineGoodsAutoTakeOut
        {
            get { return scanExamineGoodsAutoTakeOut; }
            set { scanExamineGoodsAutoTakeOut = value; }
        }
        
        private static bool scanWeighFirst = false;
        public static bool ScanWeighFirst
        {
            get { return scanWeighFirst; }
            set { scanWeighFirst = value; }
        }

        private static bool scanPrintRear = false;

        public static bool ScanPrintRear
        {
            get { return scanPrintRear; }
            set { scanPrintRear = value; }
        }
        
        /// <summary>
        /// Free-form text saved next to the ScanPrintRear flag. Load resets it to empty and does
        /// not parse it.
        /// </summary>
        private static string scanPrintRearSetting = string.Empty;
        public static string ScanPrintRearSetting
        {
            get { return scanPrintRearSetting; }
            set { scanPrintRearSetting = value; }
        }

        private static bool minimizeToNotifyIcon = false;
        public static bool MinimizeToNotifyIcon
        {
            get { return minimizeToNotifyIcon; }
            set { minimizeToNotifyIcon = value; }
        }
        private static bool showWangWangStatus = true;
        public static bool ShowWangWangStatus
        {
            get { return showWangWangStatus; }
            set { showWangWangStatus = value; }
        }

        private static string localLogistics = string.Empty;
        public static string LocalLogistics
        {
            get { return localLogistics; }
            set { localLogistics = value; }
        }

        private static bool autoMasterFromMemo = false;
        public static bool AutoMasterFromMemo
        {
            get { return autoMasterFromMemo; }
            set { autoMasterFromMemo = value; }
        }

        private static bool usePayTime = false;
        public static bool UsePayTime
        {
            get { return usePayTime; }
            set { usePayTime = value; }
        }

        private static bool useRefundTime = false;
        public static bool UseRefundTime
        {
            get { return useRefundTime; }
            set { useRefundTime = value; }
        }

        private static bool autoAgreeRefund = false;
        public static bool AutoAgreeRefund
        {
            get { return autoAgreeRefund; }
            set { autoAgreeRefund = value; }
        }

        private static bool alertNotpay = false;
        public static bool AlertNotpay
        {
            get { return alertNotpay; }
            set { alertNotpay = value; }
        }

        /// <summary>
        /// Free-form option text stored without parsing. Load resets it to empty first.
        /// </summary>
        private static string distributionOption = string.Empty;
        public static string DistributionOption
        {
            get
            { return distributionOption; }
            set { distributionOption = value; }
        }

        /// <summary>
        /// The Yunda, SF, YTO, STO, UC, HTKY, ZTO and JD settings each pair a bool flag with an
        /// option string. Load resets every one of those pairs to false and empty, then reads the
        /// flag with bool.Parse and the option as raw text.
        /// </summary>
        private static bool yundaELogistics = false;
        public static bool YundaELogistics
        {
            get
            {
                return yundaELogistics;
            }
            set { yundaELogistics = value; }
        }

        private static string yundaELogisticsOption = string.Empty;
        public static string YundaELogisticsOption
        {
            get
            { return yundaELogisticsOption; }
            set { yundaELogisticsOption = value; }
        }

        private static bool sfELogistics = false;
        public static bool SFELogistics
        {
            get
            { return sfELogistics; }
            set { sfELogistics = value; }
        }

        private static string sfELogisticsOption = string.Empty;
        public static string SFELogisticsOption
        {
            get
            { return sfELogisticsOption; }
            set { sfELogisticsOption = value; }
        }

        private static bool ytoELogistics = false;
        public static bool YTOELogistics
        {
            get
            {
                return ytoELogistics;
            }
            set { ytoELogistics = value; }
        }

        private static string ytoELogisticsOption = string.Empty;
        public static string YTOELogisticsOption
        {
            get
            { return ytoELogisticsOption; }
            set { ytoELogisticsOption = value; }
        }

        private static bool stoELogistics = false;
        public static bool STOELogistics
        {
            get
            {
                return stoELogistics;
            }
            set { stoELogistics = value; }
        }

        private static string stoELogisticsOption = string.Empty;
        public static string STOELogisticsOption
        {
            get
            { return stoELogisticsOption; }
            set { stoELogisticsOption = value; }
        }

        private static bool ucELogistics = false;
        public static bool UCELogistics
        {
            get
            {
                return ucELogistics;
            }
            set { ucELogistics = value; }
        }

        private static string ucELogisticsOption = string.Empty;
        public static string UCELogisticsOption
        {
            get
            { return ucELogisticsOption; }
            set { ucELogisticsOption = value; }
        }

        private static bool htkyELogistics = false;
        public static bool HTKYELogistics
        {
            get
            {
                return htkyELogistics;
            }
            set { htkyELogistics = value; }
        }

        private static string htkyELogisticsOption = string.Empty;
        public static string HTKYELogisticsOption
        {
            get
            { return htkyELogisticsOption; }
            set { htkyELogisticsOption = value; }
        }

        private static bool ztoELogistics = false;
        public static bool ZTOELogistics
        {
            get
            {
                return ztoELogistics;
            }
            set { ztoELogistics = value; }
        }

        private static string ztoELogisticsOption = string.Empty;
        public static string ZTOELogisticsOption
        {
            get
            { return ztoELogisticsOption; }
            set { ztoELogisticsOption = value; }
        }
        private static bool jdELogistics = false;
        public static bool JDELogistics
        {
            get
            {
                return jdELogistics;
            }
            set { jdELogistics = value; }
        }

        private static string jdELogisticsOption = string.Empty;
        public static string JDELogisticsOption
        {
            get
            { return jdELogisticsOption; }
            set { jdELogisticsOption = value; }
        }
        
        /// <summary>
        /// Returns true when the code has no entry in JDAlphaTemplateSize. Otherwise it returns
        /// true only when the stored size text equals one fixed literal exactly, so any other
        /// stored size gives false.
        /// </summary>
        public static bool JDAlphaYLDMB(string cpcode)
        {
            bool yldmb = true;
            if (JDAlphaTemplateSize.ContainsKey(cpcode))
            {
                yldmb = "130".Equals(JDAlphaTemplateSize[cpcode]);
            }
            return yldmb;
        }

        /// <summary>
        /// Same bool-plus-option shape as the other carrier pairs, saved under "KYSYELogistics" and
        /// "KYSYELogisticsOption".
        /// </summary>
        private static bool kysyELogistics = false;
        public static bool KYSYELogistics
        {
            get
            {
                return kysyELogistics;
            }
            set { kysyELogistics = value; }
        }

        private static string kysyELogisticsOption = string.Empty;
        public static string KYSYELogisticsOption
        {
            get
            { return kysyELogisticsOption; }
            set { kysyELogisticsOption = value; }
        }

        /// <summary>
        /// Unlike the bool carrier flags, this and the following carrier settings are strings,
        /// saved and loaded as raw text with no parsing, and Load resets them to empty.
        /// </summary>
        private static string wlbELogistics = string.Empty;
        public static string WlbELogistics
        {
            get
            {
                return wlbELogistics;
            }
            set { wlbELogistics = value; }
        }

        private static string wlbELogisticsOption = string.Empty;
        public static string WlbELogisticsOption
        {
            get
            { return wlbELogisticsOption; }
            set { wlbELogisticsOption = value; }
        }

        private static string jdAlphaELogistics = string.Empty;
        public static string JdAlphaELogistics
        {
            get
            {
                return jdAlphaELogistics;
            }
            set { jdAlphaELogistics = value; }
        }

        /// <summary>
        /// The field is spelled differently from the property. Load resets it through the property,
        /// and Save and Load use the property name "JdAlphaELogisticsOption" as the element name.
        /// </summary>
        private static string jdAlphELogisticsOption = string.Empty;
        public static string JdAlphaELogisticsOption
        {
            get
            { return jdAlphELogisticsOption; }
            set { jdAlphELogisticsOption = value; }
        }

        private static string pddELogistics = string.Empty;
        public static string PDDELogistics
        {
            get
            {
                return pddELogistics;
            }
            set { pddELogistics = value; }
        }

        private static string pddELogisticsOption = string.Empty;
        public static string PDDELogisticsOption
        {
            get
            { return pddELogisticsOption; }
            set { pddELogisticsOption = value; }
        }

        private static string dyELogistics = string.Empty;
        public static string DYELogistics
        {
            get
            {
                return dyELogistics;
            }
            set { dyELogistics = value; }
        }

        private static string dyELogisticsOption = string.Empty;
        public static string DYELogisticsOption
        {
            get
            { return dyELogisticsOption; }
            set { dyELogisticsOption = value; }
        }

        private static string ksELogistics = string.Empty;
        public static string KSELogistics
        {
            get
            {
                return ksELogistics;
            }
            set { ksELogistics = value; }
        }

        private static string ksELogisticsOption = string.Empty;
        public static string KSELogisticsOption
        {
            get
            { return ksELogisticsOption; }
            set { ksELogisticsOption = value; }
        }

        /// <summary>
        /// Extra print option text stored next to the KS carrier pair. Load resets it to empty.
        /// </summary>
        private static string ksPrintOption = string.Empty;
        public static string KSPrintOption
        {
            get
            { return ksPrintOption; }
            set { ksPrintOption = value; }
        }

        private static string hsELogistics = string.Empty;
        public static string HSELogistics
        {
            get
            {
                return hsELogistics;
            }
            set { hsELogistics = value; }
        }

        private static string hsELogisticsOption = string.Empty;
        public static string HSELogisticsOption
        {
            get
            { return hsELogisticsOption; }
            set { hsELogisticsOption = value; }
        }

        private static string wxELogistics = string.Empty;
        public static string WXELogistics
        {
            get
            {
                return wxELogistics;
            }
            set { wxELogistics = value; }
        }

        private static string wxELogisticsOption = string.Empty;
        public static string WXELogisticsOption
        {
            get
            { return wxELogisticsOption; }
            set { wxELogisticsOption = value; }
        }

        private static string alELogistics = string.Empty;
        public static string ALELogistics
        {
            get
            {
                return alELogistics;
            }
            set { alELogistics = value; }
        }

        private static string alELogisticsOption = string.Empty;
        public static string ALELogisticsOption
        {
            get
            { return alELogisticsOption; }
            set { alELogisticsOption = value; }
        }
        /// <summary>
        /// Tab/newline string map, like the other maps. Load assigns a fresh dictionary, then
        /// PddVerifyAuthTokenFromString refills it when the element exists.
        /// </summary>
        private static Dictionary<string, string> pddVerifyAuthToken = new Dictionary<string, string>();
        public static Dictionary<string, string> PddVerifyAuthToken
        {
            get { return pddVerifyAuthToken; }
            set { pddVerifyAuthToken = value; }
        }

        /// <summary>
        /// Writes "key&lt;TAB&gt;value" lines joined by "\n". Keys and values must not contain tabs
        /// or newlines.
        /// </summary>
        public static string PddVerifyAuthTokenToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string key in PddVerifyAuthToken.Keys)
            {
                if (sb.Length > 0)
                {
                    sb.Append("\n");
                }
                sb.AppendFormat("{0}\t{1}", key, PddVerifyAuthToken[key]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Clears and refills the map. Lines without exactly two tab-separated columns are ignored,
        /// and a repeated key keeps its last value.
        /// </summary>
        private static void PddVerifyAuthTokenFromString(string text)
        {
            PddVerifyAuthToken.Clear();
            string[] lines = text.Split(new char[] { '\n' });
            foreach (string line in lines)
            {
                if (line.Length > 0)
                {
                    string[] cols = line.Split(new char[] { '\t' });
                    if (cols.Length == 2)
                    {
                        PddVerifyAuthToken[cols[0]] = cols[1];
                    }
                }
            }
        }

        private static bool searchOrderAutoDownload = true;
        public static bool SearchOrderAutoDownload
        {
            get { return searchOrderAutoDownload; }
            set { searchOrderAutoDownload = value; }
        }

        private static string defaultLogisticsOption = string.Empty;
        public static string DefaultLogisticsOption
        {
            get { return defaultLogisticsOption; }
            set { defaultLogisticsOption = value; }
        }

        /// <summary>
        /// Integer warehouse choice, saved as text and read with int.Parse. Load resets it to 0.
        /// </summary>
        private static int defaultOutWarehouse = 0;
        public static int DefaultOutWarehouse
        {
            get
            {
                return defaultOutWarehouse;
            }
            set
            { defaultOutWarehouse = value; }
        }

        private static int defaultWarehouse = 0;
        public static int DefaultWarehouse
        {
            get
            {
                return defaultWarehouse;
            }
            set
            { defaultWarehouse = value; }
        }

        /// <summary>
        /// Integer stored as text and read with int.Parse. It has no reset line in Load, so a file
        /// without the element leaves its current value unchanged.
        /// </summary>
        private static int wareExplainSortBy = 0;
        public static int WareExplainSortBy
        {
            get
            {
                return wareExplainSortBy;
            }
            set { wareExplainSortBy = value; }
        }

        //发货策略
        private static bool usePaytime = false;
        /// <summary>
        /// A separate setting from UsePayTime: the element names differ only in case, and the XPath
        /// name test is case-sensitive, so "UsePaytime" and "UsePayTime" are two distinct elements.
        /// </summary>
        public static bool UsePaytime
        {
            get
            {
                return usePaytime;
            }
            set { usePaytime = value; }
        }
        
        private static bool mergeTradesIgnoreDelivered = true;
        public static bool MergeTradesIgnoreDelivered
        {
            get
            {
                return mergeTradesIgnoreDelivered;
            }
            set
            {
                mergeTradesIgnoreDelivered = value;
            }
        }

        private static bool mergeTradesAutoChecked = true;
        public static bool MergeTradesAutoChecked
        {
            get
            {
                return mergeTradesAutoChecked;
            }
            set
            {
                mergeTradesAutoChecked = value;
            }
        }

        /// <summary>
        /// String option with default "prompt", which Load restores through the property before
        /// reading.
        /// </summary>
        private static string mergeTradesOption = "prompt";
        public static string MergeTradesOption
        {
            get
            {
                return mergeTradesOption;
            }
            set
            {
                mergeTradesOption = value;
            }
        }

        private static string defaultShop = String.Empty;
        public static string DefaultShop
        {
            get
            {
                return defaultShop;
            }
            set
            {
                defaultShop = value;
            }
        }

        /// <summary>
        /// Marked obsolete, but Save and Load still write and read it under its own name, so a
        /// stored value keeps round-tripping.
        /// </summary>
        private static string defaultWLBBranchCode = String.Empty;
        [System.Obsolete]
        public static string DefaultWLBBranchCode
        {
            get
            {
                return defaultWLBBranchCode;
            }
            set
            {
                defaultWLBBranchCode = value;
            }
        }

        private static string defaultCSDSAddress = String.Empty;
        public static string DefaultCSDSAddress
        {
            get
            {
                return defaultCSDSAddress;
            }
            set
            {
                defaultCSDSAddress = value;
            }
        }
        /// <summary>
        /// Defaults to true here and in Load's reset, then is overwritten by bool.Parse when the
        /// element is present.
        /// </summary>
        private static bool useWLBTYMB180 = true;
        public static bool UseWLBTYMB180
        {
            get
            {
                return useWLBTYMB180;
            }
            set
            {
                useWLBTYMB180 = value;
            }
        }

        private static bool askWLBTYMB180 = false;
        public static bool AskWLBTYMB180
        {
            get
            {
                return askWLBTYMB180;
            }
            set
            {
                askWLBTYMB180 = value;
            }
        }
        
        private static bool askForceWLB = true;
        public static bool AskForceWLB
        {
            get
            {
                return askForceWLB;
            }
            set
            {
                askForceWLB = value;
            }
        }
        
        /// <summary>
        /// Obsolete like DefaultWLBBranchCode, yet still saved and loaded under
        /// "DefaultPddBranchCode".
        /// </summary>
        private static string defaultPddBranchCode = String.Empty;
        [System.Obsolete]
        public static string DefaultPddBranchCode
        {
            get
            {
                return defaultPddBranchCode;
            }
            set
            {
                defaultPddBranchCode = value;
            }
        }

        /// <summary>
        /// Raw string setting. Load resets it to empty before reading.
        /// </summary>
        private static string sid = string.Empty;
        public static string SID
        {
            get { return sid; }
            set { sid = value; }
        }

        private static string pddPati = string.Empty;
        public static string PddPati
        {
            get { return pddPati; }
            set { pddPati = value; }
        }
        

        private static string beginExpressCode = string.Empty;
        public static string BeginExpressCode
        {
            get { return beginExpressCode; }
            set { beginExpressCode = value; }
        }

        private static bool alertRepeatPrint = true;
        public static bool AlertRepeatPrint
        {
            get
            {
                return alertRepeatPrint;
            }
            set
            {
                alertRepeatPrint = value;
            }
        }

        private static bool waitTakeOutAfterGoods = true;
        public static bool WaitTakeOutAfterGoods
        {
            get
            {
                return waitTakeOutAfterGoods;
            }
            set
            {
                waitTakeOutAfterGoods = value;
            }
        }

        private static bool showStockNotifyForm = true;
        public static bool ShowStockNotifyForm
        {
            get
            {
                return showStockNotifyForm;
            }
            set
            {
                showStockNotifyForm = value;
            }
        }

        private static bool showCNSDSForm = true;
        public static bool ShowCNSDSForm
        {
            get
            {
                return showCNSDSForm;
            }
            set
            {
                showCNSDSForm = value;
            }
        }

        private static bool orderWareExplainBreak = true;
        public static bool OrderWareExplainBreak
        {
            get
            {
                return orderWareExplainBreak;
            }
            set
            {
                orderWareExplainBreak = value;
            }
        }

        private static bool useLocalSenderInfoForCaiNiao = false;
        public static bool UseLocalSenderInfoForCaiNiao
        {
            get
            {
                return useLocalSenderInfoForCaiNiao;
            }
            set
            {
                useLocalSenderInfoForCaiNiao = value;
            }
        }

        private static string goodsDescription = string.Empty;
        public static string GoodsDescription 
        {
            get
            {
                return goodsDescription;
            }
            set
            {
                goodsDescription = value;
            }
        }

        private static bool useTradeColumnFilter = true;
        public static bool UseTradeColumnFilter
        {
            get
            {
                return useTradeColumnFilter;
            }
            set 
            {
                useTradeColumnFilter = value;
            }
        }

        /// <summary>
        /// The getter returns the constant true, and Save writes that value through it.
        /// </summary>
        private static bool useCainiaoCloudPrint = true;
        public static bool UseCainiaoCloudPrint
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Integer limit with default 10, saved as text and read back with int.Parse.
        /// </summary>
        private static int cNPrintLimit = 10;
        public static int CNPrintLimit
        {
            get
            {
                return cNPrintLimit;
            }
            set
            {
                cNPrintLimit = value;
            }
        }

        /// <summary>
        /// Remembered window sizes keyed by name and stored as "name,width,height" lines. Names
        /// must not contain commas, because the parser splits on them.
        /// </summary>
        private static Dictionary<string,Size> winsizeMemorys=new Dictionary<string,Size>();
        public static Dictionary<string, Size> WinsizeMemorys
        {
            get { return UserSetting.winsizeMemorys; }
            set { UserSetting.winsizeMemorys = value; }
        }
        /// <summary>
        /// Writes one "name,width,height" line per entry, joined by "\n". For example, {Main:
        /// 800x600} gives "Main,800,600".
        /// </summary>
        public static string WinsizeMemorysToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string key in WinsizeMemorys.Keys)
            {
                if (sb.Length > 0)
                {
                    sb.Append("\n");
                }
                sb.AppendFormat("{0},{1},{2}", key, WinsizeMemorys[key].Width, WinsizeMemorys[key].Height);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Clears the map in place, then keeps lines that split into exactly three comma-separated
        /// parts. "Main,800,600" becomes Size(800,600). A line with extra commas is skipped.
        /// Non-numeric sizes make int.Parse throw, which stops Load at this setting.
        /// </summary>
        private static void WinsizeMemorysFromString(string text)
        {
            WinsizeMemorys.Clear();
            string[] lines = text.Split(new char[] { '\n' });
            foreach (string line in lines)
            {
                if (line.Length > 0)
                {
                    string[] cols = line.Split(new char[] { ',' });
                    if (cols.Length == 3)
                    {
                        WinsizeMemorys[cols[0]] = new Size(int.Parse(cols[1]),int.Parse(cols[2]));
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites the whole per-user file with UTF-8 text, including the encoding's byte-order
        /// mark, which XmlDocument.Load accepts. Exceptions from the write, such as a missing Data
        /// folder, reach Save's caller.
        /// </summary>
        private static void SaveAsFile(string content)
        {
            File.WriteAllText(UserSettingFile, content, Encoding.UTF8);
        }

        /// <summary>
        /// Writes every saved setting as a &lt;setting name="..."&gt; element whose text is
        /// Utility.DESEncrypt of the property's string form. Element order is irrelevant, because
        /// Load selects each element by its name attribute. To add a setting, add a line here, a
        /// block in Load and, where wanted, a reset in Load.
        /// </summary>
        public static void Save()
        {
            // The file path depends on the ticket's user name, so without a ticket there is
            // nowhere to write.
            if (Utility.Ticket == null)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            // The XML is assembled as plain text line by line; only the encrypted values go inside
            // the element bodies.
            sb.AppendLine("<?xml version=\"1.0\"?>");
            sb.AppendLine("<configuration>");
            sb.AppendLine("   <userSettings>");
            
            // Each line follows the same pattern. The element name here must match the name Load's
            // XPath uses and the name passed to SaveSettingValue.
            sb.AppendLine(string.Format("       <setting name=\"UserPWD\">{0}</setting>", Utility.DESEncrypt(UserPWD)));
            sb.AppendLine(string.Format("       <setting name=\"UserTicket\">{0}</setting>", Utility.DESEncrypt(UserTicket)));
            sb.AppendLine(string.Format("       <setting name=\"AutoRoot\">{0}</setting>", Utility.DESEncrypt(AutoRoot.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"UseEnterForTab\">{0}</setting>", Utility.DESEncrypt(UseEnterForTab.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"DefaultExpress\">{0}</setting>", Utility.DESEncrypt(DefaultExpress.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"DefaultPrinter\">{0}</setting>", Utility.DESEncrypt(DefaultPrinter)));

            // The excursion map is flattened by FormatExpressExcursion into "printer,x,y" groups
            // separated by ';' before encryption.
            sb.AppendLine(string.Format("       <setting name=\"ExpressExcursionSet\">{0}</setting>", Utility.DESEncrypt(FormatExpressExcursion(ExpressExcursionSet))));
            sb.AppendLine(string.Format("       <setting name=\"AutoSendWareWhenPrinted\">{0}</setting>", Utility.DESEncrypt(AutoSendWareWhenPrinted.ToString())));
            // A fixed pattern keeps the stored date independent of the current culture's default
            // DateTime format.
            sb.AppendLine(string.Format("       <setting name=\"LastClearTradeStatusTime\">{0}</setting>", Utility.DESEncrypt(LastClearTradeStatusTime.ToString("yyyy-MM-dd HH:mm:ss"))));
            sb.AppendLine(string.Format("       <setting name=\"ShowInitWizard\">{0}</setting>", Utility.DESEncrypt(ShowInitWizard.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"ReceiptFormTitle\">{0}</setting>", Utility.DESEncrypt(ReceiptFormTitle)));
            sb.AppendLine(string.Format("       <setting name=\"DefaultReceiptPrinter\">{0}</setting>", Utility.DESEncrypt(DefaultReceiptPrinter)));
            sb.AppendLine(string.Format("       <setting name=\"ReceiptPaperType\">{0}</setting>", Utility.DESEncrypt(ReceiptPaperType)));
            // Collection settings are turned into text by their ToString helpers first, so what
            // gets encrypted is a single string per element.
            sb.AppendLine(string.Format("       <setting name=\"HideExpressTemplates\">{0}</setting>", Utility.DESEncrypt(HideExpressTemplatesToString())));
            sb.AppendLine(string.Format("       <setting name=\"ExpressTemplatePrinter\">{0}</setting>", Utility.DESEncrypt(ExpressTemplatePrinterToString())));
            sb.AppendLine(string.Format("       <setting name=\"ExpressTemplate\">{0}</setting>", Utility.DESEncrypt(ExpressTemplateToString())));
            sb.AppendLine(string.Format("       <setting name=\"DefaultELogisticsBranch\">{0}</setting>", Utility.DESEncrypt(DefaultELogisticsBranchToString())));
            sb.AppendLine(string.Format("       <setting name=\"JDAlphaTemplateSize\">{0}</setting>", Utility.DESEncrypt(JDAlphaTemplateSizeToString())));
            sb.AppendLine(string.Format("       <setting name=\"WLBLogisticsService\">{0}</setting>", Utility.DESEncrypt(WLBLogisticsServiceToString())));
            
            sb.AppendLine(string.Format("       <setting name=\"GrdWaitSendedColsSort\">{0}</setting>", Utility.DESEncrypt(GrdWaitSendedColsSort)));
            sb.AppendLine(string.Format("       <setting name=\"GrdSendedColsSort\">{0}</setting>", Utility.DESEncrypt(GrdSendedColsSort)));
            sb.AppendLine(string.Format("       <setting name=\"GrdWaitOutColsSort\">{0}</setting>", Utility.DESEncrypt(GrdWaitOutColsSort)));
            sb.AppendLine(string.Format("       <setting name=\"GrdTakeOutColsSort\">{0}</setting>", Utility.DESEncrypt(GrdTakeOutColsSort)));
            sb.AppendLine(string.Format("       <setting name=\"GrdRefundColsSort\">{0}</setting>", Utility.DESEncrypt(GrdRefundColsSort)));
            
            sb.AppendLine(string.Format("       <setting name=\"TaobaoOrderSplitContainerDistance\">{0}</setting>", Utility.DESEncrypt(TaobaoOrderSplitContainerDistance.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"AutoLoadTrade\">{0}</setting>", Utility.DESEncrypt(AutoLoadTrade.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"DefaultTradeDateRate\">{0}</setting>", Utility.DESEncrypt(DefaultTradeDateRate)));
            sb.AppendLine(string.Format("       <setting name=\"TradeIncludeGift\">{0}</setting>", Utility.DESEncrypt(TradeIncludeGift.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"AlwayOnlineLogistics\">{0}</setting>", Utility.DESEncrypt(AlwayOnlineLogistics.ToString())));
            // Stored under "EnableLogisticeCompany", not under the field name.
            sb.AppendLine(string.Format("       <setting name=\"EnableLogisticeCompany\">{0}</setting>", Utility.DESEncrypt(EnableLogisticeCompanyList)));
            
            sb.AppendLine(string.Format("       <setting name=\"ScanExamineGoodsAutoNext\">{0}</setting>", Utility.DESEncrypt(ScanExamineGoodsAutoNext.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"ScanExamineGoodsAutoSend\">{0}</setting>", Utility.DESEncrypt(ScanExamineGoodsAutoSend.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"ScanExamineGoodsAutoTakeOut\">{0}</setting>", Utility.DESEncrypt(ScanExamineGoodsAutoTakeOut.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"ScanWeighFirst\">{0}</setting>", Utility.DESEncrypt(ScanWeighFirst.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"ScanPrintRear\">{0}</setting>", Utility.DESEncrypt(ScanPrintRear.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"ScanPrintRearSetting\">{0}</setting>", Utility.DESEncrypt(ScanPrintRearSetting.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"UnfenxiaoNicks\">{0}</setting>", Utility.DESEncrypt(UnfenxiaoNicks)));
            sb.AppendLine(string.Format("       <setting name=\"FenxiaoNicks\">{0}</setting>", Utility.DESEncrypt(FenxiaoNicks)));
            // Reading TradeSearchUIFilter1 here can run its lazy derivation, so the saved text may
            // be computed at this moment rather than set earlier.
            sb.AppendLine(string.Format("       <setting name=\"TradeSearchUIFilter1\">{0}</setting>", Utility.DESEncrypt(TradeSearchUIFilter1)));
            sb.AppendLine(string.Format("       <setting name=\"TradeColumnUIFilter\">{0}</setting>", Utility.DESEncrypt(TradeColumnUIFilter)));
            
            sb.AppendLine(string.Format("       <setting name=\"MinimizeToNotifyIcon\">{0}</setting>", Utility.DESEncrypt(MinimizeToNotifyIcon.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"LocalLogistics\">{0}</setting>", Utility.DESEncrypt(LocalLogistics)));
            sb.AppendLine(string.Format("       <setting name=\"AutoMasterFromMemo\">{0}</setting>", Utility.DESEncrypt(AutoMasterFromMemo.ToString())));
            // Written under "UsePayTime"; the separate "UsePaytime" element is written further
            // down from the UsePaytime property.
            sb.AppendLine(string.Format("       <setting name=\"UsePayTime\">{0}</setting>", Utility.DESEncrypt(UsePayTime.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"UseRefundTime\">{0}</setting>", Utility.DESEncrypt(UseRefundTime.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"AutoAgreeRefund\">{0}</setting>", Utility.DESEncrypt(AutoAgreeRefund.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"ShowWangWangStatus\">{0}</setting>", Utility.DESEncrypt(ShowWangWangStatus.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"AlertNotpay\">{0}</setting>", Utility.DESEncrypt(AlertNotpay.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"DistributionOption\">{0}</setting>", Utility.DESEncrypt(DistributionOption)));

            sb.AppendLine(string.Format("       <setting name=\"YundaELogistics\">{0}</setting>", Utility.DESEncrypt(YundaELogistics.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"YundaELogisticsOption\">{0}</setting>", Utility.DESEncrypt(YundaELogisticsOption)));

            sb.AppendLine(string.Format("       <setting name=\"SFELogistics\">{0}</setting>", Utility.DESEncrypt(SFELogistics.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"SFELogisticsOption\">{0}</setting>", Utility.DESEncrypt(SFELogisticsOption)));

            sb.AppendLine(string.Format("       <setting name=\"YTOELogistics\">{0}</setting>", Utility.DESEncrypt(YTOELogistics.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"YTOELogisticsOption\">{0}</setting>", Utility.DESEncrypt(YTOELogisticsOption)));

            sb.AppendLine(string.Format("       <setting name=\"STOELogistics\">{0}</setting>", Utility.DESEncrypt(STOELogistics.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"STOELogisticsOption\">{0}</setting>", Utility.DESEncrypt(STOELogisticsOption)));

            sb.AppendLine(string.Format("       <setting name=\"UCELogistics\">{0}</setting>", Utility.DESEncrypt(UCELogistics.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"UCELogisticsOption\">{0}</setting>", Utility.DESEncrypt(UCELogisticsOption)));

            sb.AppendLine(string.Format("       <setting name=\"HTKYELogistics\">{0}</setting>", Utility.DESEncrypt(HTKYELogistics.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"HTKYELogisticsOption\">{0}</setting>", Utility.DESEncrypt(HTKYELogisticsOption)));

            sb.AppendLine(string.Format("       <setting name=\"ZTOELogistics\">{0}</setting>", Utility.DESEncrypt(ZTOELogistics.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"ZTOELogisticsOption\">{0}</setting>", Utility.DESEncrypt(ZTOELogisticsOption)));

            sb.AppendLine(string.Format("       <setting name=\"JDELogistics\">{0}</setting>", Utility.DESEncrypt(JDELogistics.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"JDELogisticsOption\">{0}</setting>", Utility.DESEncrypt(JDELogisticsOption)));

            sb.AppendLine(string.Format("       <setting name=\"KYSYELogistics\">{0}</setting>", Utility.DESEncrypt(KYSYELogistics.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"KYSYELogisticsOption\">{0}</setting>", Utility.DESEncrypt(KYSYELogisticsOption)));
            
            sb.AppendLine(string.Format("       <setting name=\"WlbELogistics\">{0}</setting>", Utility.DESEncrypt(WlbELogistics)));
            sb.AppendLine(string.Format("       <setting name=\"WlbELogisticsOption\">{0}</setting>", Utility.DESEncrypt(WlbELogisticsOption)));
            sb.AppendLine(string.Format("       <setting name=\"JdAlphaELogistics\">{0}</setting>", Utility.DESEncrypt(JdAlphaELogistics)));
            sb.AppendLine(string.Format("       <setting name=\"JdAlphaELogisticsOption\">{0}</setting>", Utility.DESEncrypt(JdAlphaELogisticsOption)));
            sb.AppendLine(string.Format("       <setting name=\"PDDELogistics\">{0}</setting>", Utility.DESEncrypt(PDDELogistics)));
            sb.AppendLine(string.Format("       <setting name=\"PDDELogisticsOption\">{0}</setting>", Utility.DESEncrypt(PDDELogisticsOption)));
            sb.AppendLine(string.Format("       <setting name=\"DYELogistics\">{0}</setting>", Utility.DESEncrypt(DYELogistics)));
            sb.AppendLine(string.Format("       <setting name=\"DYELogisticsOption\">{0}</setting>", Utility.DESEncrypt(DYELogisticsOption)));
            sb.AppendLine(string.Format("       <setting name=\"KSELogistics\">{0}</setting>", Utility.DESEncrypt(KSELogistics)));
            sb.AppendLine(string.Format("       <setting name=\"KSELogisticsOption\">{0}</setting>", Utility.DESEncrypt(KSELogisticsOption)));
            sb.AppendLine(string.Format("       <setting name=\"KSPrintOption\">{0}</setting>", Utility.DESEncrypt(KSPrintOption)));
            sb.AppendLine(string.Format("       <setting name=\"HSELogistics\">{0}</setting>", Utility.DESEncrypt(HSELogistics)));
            sb.AppendLine(string.Format("       <setting name=\"HSELogisticsOption\">{0}</setting>", Utility.DESEncrypt(HSELogisticsOption)));
            sb.AppendLine(string.Format("       <setting name=\"WXELogistics\">{0}</setting>", Utility.DESEncrypt(WXELogistics)));
            sb.AppendLine(string.Format("       <setting name=\"WXELogisticsOption\">{0}</setting>", Utility.DESEncrypt(WXELogisticsOption)));
            sb.AppendLine(string.Format("       <setting name=\"ALELogistics\">{0}</setting>", Utility.DESEncrypt(ALELogistics)));
            sb.AppendLine(string.Format("       <setting name=\"ALELogisticsOption\">{0}</setting>", Utility.DESEncrypt(ALELogisticsOption)));
            sb.AppendLine(string.Format("       <setting name=\"PddVerifyAuthToken\">{0}</setting>", Utility.DESEncrypt(PddVerifyAuthTokenToString())));
            sb.AppendLine(string.Format("       <setting name=\"SearchOrderAutoDownload\">{0}</setting>", Utility.DESEncrypt(SearchOrderAutoDownload.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"DefaultLogisticsOption\">{0}</setting>", Utility.DESEncrypt(DefaultLogisticsOption)));
            
            sb.AppendLine(string.Format("       <setting name=\"DefaultOutWarehouse\">{0}</setting>", Utility.DESEncrypt(DefaultOutWarehouse.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"DefaultWarehouse\">{0}</setting>", Utility.DESEncrypt(DefaultWarehouse.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"WareExplainSortBy\">{0}</setting>", Utility.DESEncrypt(WareExplainSortBy.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"UsePaytime\">{0}</setting>", Utility.DESEncrypt(UsePaytime.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"MergeTradesIgnoreDelivered\">{0}</setting>", Utility.DESEncrypt(MergeTradesIgnoreDelivered.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"MergeTradesAutoChecked\">{0}</setting>", Utility.DESEncrypt(MergeTradesAutoChecked.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"MergeTradesOption\">{0}</setting>", Utility.DESEncrypt(MergeTradesOption)));
            sb.AppendLine(string.Format("       <setting name=\"DefaultShop\">{0}</setting>", Utility.DESEncrypt(DefaultShop)));
            sb.AppendLine(string.Format("       <setting name=\"DefaultWLBBranchCode\">{0}</setting>", Utility.DESEncrypt(DefaultWLBBranchCode)));
            sb.AppendLine(string.Format("       <setting name=\"DefaultCSDSAddress\">{0}</setting>", Utility.DESEncrypt(DefaultCSDSAddress)));
            sb.AppendLine(string.Format("       <setting name=\"UseWLBTYMB180\">{0}</setting>", Utility.DESEncrypt(UseWLBTYMB180.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"AskWLBTYMB180\">{0}</setting>", Utility.DESEncrypt(AskWLBTYMB180.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"AskForceWLB\">{0}</setting>", Utility.DESEncrypt(AskForceWLB.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"BeginExpressCode\">{0}</setting>", Utility.DESEncrypt(BeginExpressCode)));
            sb.AppendLine(string.Format("       <setting name=\"DefaultPddBranchCode\">{0}</setting>", Utility.DESEncrypt(DefaultPddBranchCode)));
            sb.AppendLine(string.Format("       <setting name=\"SID\">{0}</setting>", Utility.DESEncrypt(SID)));
            sb.AppendLine(string.Format("       <setting name=\"PddPati\">{0}</setting>", Utility.DESEncrypt(PddPati)));
            sb.AppendLine(string.Format("       <setting name=\"AlertRepeatPrint\">{0}</setting>", Utility.DESEncrypt(AlertRepeatPrint.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"WaitTakeOutAfterGoods\">{0}</setting>", Utility.DESEncrypt(WaitTakeOutAfterGoods.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"ShowStockNotifyForm\">{0}</setting>", Utility.DESEncrypt(ShowStockNotifyForm.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"ShowCNSDSForm\">{0}</setting>", Utility.DESEncrypt(ShowCNSDSForm.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"OrderWareExplainBreak\">{0}</setting>", Utility.DESEncrypt(OrderWareExplainBreak.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"UseLocalSenderInfoForCaiNiao\">{0}</setting>", Utility.DESEncrypt(UseLocalSenderInfoForCaiNiao.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"GoodsDescription\">{0}</setting>", Utility.DESEncrypt(GoodsDescription)));
            sb.AppendLine(string.Format("       <setting name=\"UseTradeColumnFilter\">{0}</setting>", Utility.DESEncrypt(UseTradeColumnFilter.ToString())));
            // Always comes from the getter's constant, so this element holds the encryption of
            // "True".
            sb.AppendLine(string.Format("       <setting name=\"UseCainiaoCloudPrint\">{0}</setting>", Utility.DESEncrypt(UseCainiaoCloudPrint.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"AdShowHistory\">{0}</setting>", Utility.DESEncrypt(AdShowHistoryToString())));
            sb.AppendLine(string.Format("       <setting name=\"CNPrintLimit\">{0}</setting>", Utility.DESEncrypt(CNPrintLimit.ToString())));
            sb.AppendLine(string.Format("       <setting name=\"WinsizeMemorys\">{0}</setting>", Utility.DESEncrypt(WinsizeMemorysToString())));
           
            sb.AppendLine("   </userSettings>");
            sb.AppendLine("</configuration>");
            // Save finishes with one write of the whole document, replacing any previous file
            // contents.
            SaveAsFile(sb.ToString());
        }
        /// <summary>
        /// Loads settings on first use of the class, subject to the same Utility.Ticket check that
        /// Load makes.
        /// </summary>
        static UserSetting()
        {
            Load();
        }

        /// <summary>
        /// Joins entries as "key,x,y" with ';' between them. For example, {P1:(1.5,2), P2:(0,3)}
        /// gives "P1,1.5,2;P2,0,3". An empty map gives "".
        /// </summary>
        private static string FormatExpressExcursion(Dictionary<string, PointF> ees)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string key in ees.Keys)
            {
                if (sb.Length > 0)
                {
                    sb.Append(";");
                }
                sb.AppendFormat("{0},{1},{2}", key, ees[key].X, ees[key].Y);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Inverse of FormatExpressExcursion. Null or empty text gives an empty dictionary.
        /// Otherwise each ';' group must hold a key and two floats.
        /// </summary>
        private static Dictionary<string, PointF> ParseExpressExcursion(string txt)
        {
            Dictionary<string, PointF> ees = new Dictionary<string, PointF>();
            if (txt != null && txt.Length > 0)
            {
                string[] lines = txt.Split(new char[] { ';' });
                foreach (string line in lines)
                {
                    // There is no length check: a group with fewer than three comma parts throws
                    // IndexOutOfRangeException, and a non-numeric part makes float.Parse throw.
                    // Either stops Load at this setting.
                    string[] sps = line.Split(new char[] { ',' });
                    PointF p = new PointF();
                    p.X = float.Parse(sps[1]);
                    p.Y = float.Parse(sps[2]);
                    // Add, unlike the indexer used by the string maps, throws ArgumentException on
                    // a repeated printer key, so "P1,1,1;P1,2,2" aborts the parse.
                    ees.Add(sps[0], p);
                }
            }
            return ees;
        }

        /// <summary>
        /// Resets most fields to defaults, then returns if the per-user file is missing. Otherwise
        /// it reads each element by name and overwrites the matching setting. Reads run in a fixed
        /// order inside one try block: the first parse failure skips all later settings, which keep
        /// their reset values, and the error is logged instead of rethrown.
        /// </summary>
        public static void Load()
        {
            // Without a ticket the file path cannot be built, so nothing is reset or read.
            if (Utility.Ticket == null)
            {
                return;
            }
            // Resetting first means settings absent from this user's file do not carry over values
            // from an earlier Load. This holds only for fields listed here.
            userPWD = string.Empty;
            userTicket = string.Empty;
            autoRoot = false;
            useEnterForTab = false;
            defaultExpress = 0;
            defaultPrinter = string.Empty;
            UserSetting.DefaultTradeDateRate = "4";
            autoSendWareWhenPrinted = false;
            lastClearTradeStatusTime = DateTime.MinValue;
            showInitWizard = true;
            receiptFormTitle = string.Empty;
            defaultReceiptPrinter = string.Empty;
            receiptPaperType = "Stylus";
            // Collections are replaced with new instances rather than cleared, so references
            // callers held before Load keep pointing at the old objects.
            hideExpressTemplates = new List<string>();
            expressTemplatePrinter = new Dictionary<string, string>();
            expressTemplate = new Dictionary<string, string>();
            grdWaitSendedColsSort = string.Empty;
            grdSendedColsSort = string.Empty;
            grdTakeOutColsSort = string.Empty;
            grdRefundColsSort = string.Empty;
            taobaoOrderSplitContainerDistance = 0;
            autoLoadTrade = true;
            tradeIncludeGift = true;
            alwayOnlineLogistics = false;
            unfenxiaoNicks = string.Empty;
            fenxiaoNicks =string.Empty ;
            orderWareExplainBreak = true;
            useLocalSenderInfoForCaiNiao = false;
            goodsDescription = string.Empty;

            tradeSearchUIFilter = "pnlProduct,pnlAutoFill,pnlLogisticsCompany,";
            tradeSearchUIFilter1 = string.Empty ;
            tradeColumnUIFilter = "能到,";
            scanExamineGoodsAutoNext = true;
            scanExamineGoodsAutoSend = false;
            minimizeToNotifyIcon = false;
            showWangWangStatus = true;
            localLogistics = string.Empty;
            autoMasterFromMemo = false;
            usePayTime = false;
            useRefundTime = false;
            autoAgreeRefund = false;
            alertNotpay = false;
            distributionOption = string.Empty;
            
            yundaELogistics = false;
            yundaELogisticsOption = string.Empty;

            sfELogistics = false;
            sfELogisticsOption = string.Empty;

            ytoELogistics = false;
            ytoELogisticsOption = string.Empty;

            stoELogistics = false;
            stoELogisticsOption = string.Empty;

            ucELogistics = false;
            ucELogisticsOption = string.Empty;

            htkyELogistics = false;
            htkyELogisticsOption = string.Empty;

            ztoELogistics = false;
            ztoELogisticsOption = string.Empty;

            jdELogistics = false;
            jdELogisticsOption = string.Empty;

            jdAlphaTemplateSize = new Dictionary<string, string>();
            wlbLogisticsService = new Dictionary<string, string>();
            wlbELogistics = string.Empty;
            wlbELogisticsOption = string.Empty;
            jdAlphaELogistics = string.Empty;
            JdAlphaELogisticsOption = string.Empty;
            
            pddELogistics = string.Empty;
            pddELogisticsOption = string.Empty;

            dyELogistics = string.Empty;
            dyELogisticsOption = string.Empty;

            ksELogistics = string.Empty;
            ksELogisticsOption = string.Empty;
            ksPrintOption = string.Empty;

            hsELogistics = string.Empty;
            hsELogisticsOption = string.Empty;

            wxELogistics = string.Empty;
            wxELogisticsOption = string.Empty;

            alELogistics = string.Empty;
            alELogisticsOption = string.Empty;

            pddVerifyAuthToken = new Dictionary<string, string>();

            searchOrderAutoDownload = true;
            defaultLogisticsOption = string.Empty;
            defaultOutWarehouse = 0;
            defaultWarehouse = 0;
            usePaytime = false;
            mergeTradesIgnoreDelivered = true;
            defaultWLBBranchCode = String.Empty;
            useWLBTYMB180 = true;
            askWLBTYMB180 = false;
            askForceWLB = true;
            sid = string.Empty;
            beginExpressCode = string.Empty;
            alertRepeatPrint = true;
            waitTakeOutAfterGoods = true;
            showStockNotifyForm = true;
            useCainiaoCloudPrint = true;

            scanExamineGoodsAutoSend = false;
            scanExamineGoodsAutoTakeOut = false;
            ScanWeighFirst = false;
            ScanPrintRear = false;
            ScanPrintRearSetting = string.Empty;

            MergeTradesAutoChecked = true;
            MergeTradesIgnoreDelivered = true;
            MergeTradesOption = "prompt";

            DefaultShop = String.Empty;

            // A new user with no file keeps the defaults just assigned; the file is created by the
            // first Save.
            if (!System.IO.File.Exists(UserSettingFile))
            {
                return;
            }
            XmlDocument xml = new XmlDocument();
            try
            {
                // The file is opened read-only with FileShare.Read. Concurrent readers can share
                // it, while a writer holding it open makes this open fail into the catch below.
                using (System.IO.FileStream fs = new System.IO.FileStream(UserSettingFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    xml.Load(fs);
                    fs.Close();
                }
                // Each setting follows the same pattern: select the element by its name attribute,
                // and only when it exists, decrypt its text and assign. A missing element leaves
                // the reset default in place.
                XmlNode node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"UserPWD\"]");
                if (node != null)
                {
                    UserPWD = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"UserTicket\"]");
                if (node != null)
                {
                    UserTicket = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"AutoRoot\"]");
                if (node != null)
                {
                    // Bools are parsed from the decrypted text. "True" or "false" work, but empty
                    // text throws FormatException and stops the remaining reads.
                    AutoRoot = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"UseEnterForTab\"]");
                if (node != null)
                {
                    UseEnterForTab = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"DefaultExpress\"]");
                if (node != null)
                {
                    // int.Parse rejects empty or non-numeric text, which ends the load at this
                    // point.
                    DefaultExpress = int.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"DefaultPrinter\"]");
                if (node != null)
                {
                    DefaultPrinter = Utility.DESDecrypt(node.InnerText);
                }

                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ExpressExcursionSet\"]");
                if (node != null)
                {
                    // Assigning the parsed dictionary replaces the current map instead of merging
                    // into it.
                    ExpressExcursionSet = ParseExpressExcursion(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"AutoSendWareWhenPrinted\"]");
                if (node != null)
                {
                    AutoSendWareWhenPrinted = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ShowInitWizard\"]");
                if (node != null)
                {
                    ShowInitWizard = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ReceiptFormTitle\"]");
                if (node != null)
                {
                    ReceiptFormTitle = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"DefaultReceiptPrinter\"]");
                if (node != null)
                {
                    DefaultReceiptPrinter = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ReceiptPaperType\"]");
                if (node != null)
                {
                    ReceiptPaperType = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"HideExpressTemplates\"]");
                if (node != null)
                {
                    // The list helpers clear and refill the collection that Load has just freshly
                    // assigned.
                    HideExpressTemplatesFromString(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ExpressTemplatePrinter\"]");
                if (node != null)
                {
                    ExpressTemplatePrinterFromString(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ExpressTemplate\"]");
                if (node != null)
                {
                    ExpressTemplateFromString(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"DefaultELogisticsBranch\"]");
                if (node != null)
                {
                    DefaultELogisticsBranchFromString(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"JDAlphaTemplateSize\"]");
                if (node != null)
                {
                    JDAlphaTemplateSizeFromString(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"WLBLogisticsService\"]");
                if (node != null)
                {
                    WLBLogisticsServiceFromString(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"GrdWaitSendedColsSort\"]");
                if (node != null)
                {
                    GrdWaitSendedColsSort = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"GrdSendedColsSort\"]");
                if (node != null)
                {
                    GrdSendedColsSort = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"GrdWaitOutColsSort\"]");
                if (node != null)
                {
                    GrdWaitOutColsSort = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"GrdTakeOutColsSort\"]");
                if (node != null)
                {
                    GrdTakeOutColsSort = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"GrdRefundColsSort\"]");
                if (node != null)
                {
                    GrdRefundColsSort = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"TaobaoOrderSplitContainerDistance\"]");
                if (node != null)
                {
                    TaobaoOrderSplitContainerDistance = int.Parse(Utility.DESDecrypt(node.InnerText));
                }

                //UI
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"AutoLoadTrade\"]");
                if (node != null)
                {
                    AutoLoadTrade = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"DefaultTradeDateRate\"]");
                if (node != null)
                {
                    DefaultTradeDateRate = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"TradeIncludeGift\"]");
                if (node != null)
                {
                    TradeIncludeGift = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"AlwayOnlineLogistics\"]");
                if (node != null)
                {
                    AlwayOnlineLogistics = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"EnableLogisticeCompany\"]");
                if (node != null)
                {
                    EnableLogisticeCompanyList = Utility.DESDecrypt(node.InnerText);
                }
                
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ScanExamineGoodsAutoNext\"]");
                if (node != null)
                {
                    ScanExamineGoodsAutoNext = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ScanExamineGoodsAutoSend\"]");
                if (node != null)
                {
                    ScanExamineGoodsAutoSend = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ScanExamineGoodsAutoTakeOut\"]");
                if (node != null)
                {
                    ScanExamineGoodsAutoTakeOut = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }

                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ScanWeighFirst\"]");
                if (node != null)
                {
                    ScanWeighFirst = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ScanPrintRear\"]");
                if (node != null)
                {
                    ScanPrintRear = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ScanPrintRearSetting\"]");
                if (node != null)
                {
                    ScanPrintRearSetting = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"UnfenxiaoNicks\"]");
                if (node != null)
                {
                    UnfenxiaoNicks =  Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"FenxiaoNicks\"]");
                if (node != null)
                {
                    FenxiaoNicks = Utility.DESDecrypt(node.InnerText);
                }
                
                // TradeSearchUIFilter is read before TradeSearchUIFilter1. A stored
                // TradeSearchUIFilter1 then overrides the lazy derivation; an empty stored value
                // leaves the getter free to derive again from the filter just read.
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"TradeSearchUIFilter\"]");
                if (node != null)
                {
                    TradeSearchUIFilter = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"TradeSearchUIFilter1\"]");
                if (node != null)
                {
                    TradeSearchUIFilter1 = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"TradeColumnUIFilter\"]");
                if (node != null)
                {
                    TradeColumnUIFilter = Utility.DESDecrypt(node.InnerText);
                }

                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"MinimizeToNotifyIcon\"]");
                if (node != null)
                {
                    MinimizeToNotifyIcon = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"LocalLogistics\"]");
                if (node != null)
                {
                    LocalLogistics = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"AutoMasterFromMemo\"]");
                if (node != null)
                {
                    AutoMasterFromMemo = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"UsePayTime\"]");
                if (node != null)
                {
                    UsePayTime = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"UseRefundTime\"]");
                if (node != null)
                {
                    UseRefundTime = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"AutoAgreeRefund\"]");
                if (node != null)
                {
                    AutoAgreeRefund = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }

                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"MergeTradesIgnoreDelivered\"]");
                if (node != null)
                {
                    MergeTradesIgnoreDelivered = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"MergeTradesAutoChecked\"]");
                if (node != null)
                {
                    MergeTradesAutoChecked = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"MergeTradesOption\"]");
                if (node != null)
                {
                    MergeTradesOption = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"DefaultShop\"]");
                if (node != null)
                {
                    DefaultShop = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ShowWangWangStatus\"]");
                if (node != null)
                {
                    ShowWangWangStatus = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"AlertNotpay\"]");
                if (node != null)
                {
                    AlertNotpay = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"DistributionOption\"]");
                if (node != null)
                {
                    DistributionOption = Utility.DESDecrypt(node.InnerText);
                }

                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"YundaELogistics\"]");
                if (node != null)
                {
                    YundaELogistics = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"YundaELogisticsOption\"]");
                if (node != null)
                {
                    YundaELogisticsOption = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"SFELogistics\"]");
                if (node != null)
                {
                    SFELogistics = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"SFELogisticsOption\"]");
                if (node != null)
                {
                    SFELogisticsOption = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"YTOELogistics\"]");
                if (node != null)
                {
                    YTOELogistics = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"YTOELogisticsOption\"]");
                if (node != null)
                {
                    YTOELogisticsOption = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"STOELogistics\"]");
                if (node != null)
                {
                    STOELogistics = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"STOELogisticsOption\"]");
                if (node != null)
                {
                    STOELogisticsOption = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"UCELogistics\"]");
                if (node != null)
                {
                    UCELogistics = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"UCELogisticsOption\"]");
                if (node != null)
                {
                    UCELogisticsOption = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"HTKYELogistics\"]");
                if (node != null)
                {
                    HTKYELogistics = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"HTKYELogisticsOption\"]");
                if (node != null)
                {
                    HTKYELogisticsOption = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ZTOELogistics\"]");
                if (node != null)
                {
                    ZTOELogistics = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ZTOELogisticsOption\"]");
                if (node != null)
                {
                    ZTOELogisticsOption = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"JDELogistics\"]");
                if (node != null)
                {
                    JDELogistics = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"JDELogisticsOption\"]");
                if (node != null)
                {
                    JDELogisticsOption = Utility.DESDecrypt(node.InnerText);
                }

                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"KYSYELogistics\"]");
                if (node != null)
                {
                    KYSYELogistics = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"KYSYELogisticsOption\"]");
                if (node != null)
                {
                    KYSYELogisticsOption = Utility.DESDecrypt(node.InnerText);
                }

                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"WlbELogistics\"]");
                if (node != null)
                {
                    WlbELogistics = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"WlbELogisticsOption\"]");
                if (node != null)
                {
                    WlbELogisticsOption = Utility.DESDecrypt(node.InnerText);
                }

                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"JdAlphaELogistics\"]");
                if (node != null)
                {
                    JdAlphaELogistics = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"JdAlphaELogisticsOption\"]");
                if (node != null)
                {
                    JdAlphaELogisticsOption = Utility.DESDecrypt(node.InnerText);
                }

                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"PDDELogistics\"]");
                if (node != null)
                {
                    PDDELogistics = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"PDDELogisticsOption\"]");
                if (node != null)
                {
                    PDDELogisticsOption = Utility.DESDecrypt(node.InnerText);
                }

                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"DYELogistics\"]");
                if (node != null)
                {
                    DYELogistics = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"DYELogisticsOption\"]");
                if (node != null)
                {
                    DYELogisticsOption = Utility.DESDecrypt(node.InnerText);
                }

                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"KSELogistics\"]");
                if (node != null)
                {
                    KSELogistics = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"KSELogisticsOption\"]");
                if (node != null)
                {
                    KSELogisticsOption = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"KSPrintOption\"]");
                if (node != null)
                {
                    KSPrintOption = Utility.DESDecrypt(node.InnerText);
                }

                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"HSELogistics\"]");
                if (node != null)
                {
                    HSELogistics = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"HSELogisticsOption\"]");
                if (node != null)
                {
                    HSELogisticsOption = Utility.DESDecrypt(node.InnerText);
                }

                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"WXELogistics\"]");
                if (node != null)
                {
                    WXELogistics = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"WXELogisticsOption\"]");
                if (node != null)
                {
                    WXELogisticsOption = Utility.DESDecrypt(node.InnerText);
                }

                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ALELogistics\"]");
                if (node != null)
                {
                    ALELogistics = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ALELogisticsOption\"]");
                if (node != null)
                {
                    ALELogisticsOption = Utility.DESDecrypt(node.InnerText);
                }

                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"PddVerifyAuthToken\"]");
                if (node != null)
                {
                    PddVerifyAuthTokenFromString(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"SearchOrderAutoDownload\"]");
                if (node != null)
                {
                    SearchOrderAutoDownload = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"DefaultLogisticsOption\"]");
                if (node != null)
                {
                    DefaultLogisticsOption = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"DefaultOutWarehouse\"]");
                if (node != null)
                {
                    DefaultOutWarehouse = int.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"DefaultWarehouse\"]");
                if (node != null)
                {
                    DefaultWarehouse = int.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"WareExplainSortBy\"]");
                if (node != null)
                {
                    WareExplainSortBy = int.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"UsePaytime\"]");
                if (node != null)
                {
                    UsePaytime = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"DefaultWLBBranchCode\"]");
                if (node != null)
                {
                    DefaultWLBBranchCode = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"DefaultCSDSAddress\"]");
                if (node != null)
                {
                    DefaultCSDSAddress = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"UseWLBTYMB180\"]");
                if (node != null)
                {
                    UseWLBTYMB180 = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"AskWLBTYMB180\"]");
                if (node != null)
                {
                    AskWLBTYMB180 = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"AskForceWLB\"]");
                if (node != null)
                {
                    AskForceWLB = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"DefaultPddBranchCode\"]");
                if (node != null)
                {
                    DefaultPddBranchCode = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"SID\"]");
                if (node != null)
                {
                    SID = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"PddPati\"]");
                if (node != null)
                {
                    PddPati = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"BeginExpressCode\"]");
                if (node != null)
                {
                    BeginExpressCode = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"AlertRepeatPrint\"]");
                if (node != null)
                {
                    AlertRepeatPrint = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"WaitTakeOutAfterGoods\"]");
                if (node != null)
                {
                    WaitTakeOutAfterGoods = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ShowStockNotifyForm\"]");
                if (node != null)
                {
                    ShowStockNotifyForm = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ShowCNSDSForm\"]");
                if (node != null)
                {
                    ShowCNSDSForm = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"OrderWareExplainBreak\"]");
                if (node != null)
                {
                    OrderWareExplainBreak = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"UseLocalSenderInfoForCaiNiao\"]");
                if (node != null)
                {
                    UseLocalSenderInfoForCaiNiao = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"GoodsDescription\"]");
                if (node != null)
                {
                    GoodsDescription = Utility.DESDecrypt(node.InnerText);
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"UseTradeColumnFilter\"]");
                if (node != null)
                {
                    UseTradeColumnFilter = bool.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"AdShowHistory\"]");
                if (node != null)
                {
                    AdShowHistoryFromString(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"CNPrintLimit\"]");
                if (node != null)
                {
                    CNPrintLimit = int.Parse(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"WinsizeMemorys\"]");
                if (node != null)
                {
                    WinsizeMemorysFromString(Utility.DESDecrypt(node.InnerText));
                }
                node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"LastClearTradeStatusTime\"]");
                if (node != null)
                {
                    // The date text is parsed by Utility.ParseDateTime rather than DateTime.Parse,
                    // matching the fixed pattern Save writes.
                    LastClearTradeStatusTime = Utility.ParseDateTime(Utility.DESDecrypt(node.InnerText));
                }

                // Runs only when no per-printer offsets were loaded and a default printer is
                // known. It then reads the single ExpressExcursionLeft/ExpressExcursionTop pair,
                // elements that Save never writes, and files it under the default printer.
                if (ExpressExcursionSet.Count <= 0 && DefaultPrinter.Length > 0)
                {
                    float expressExcursionLeft = 0;
                    float expressExcursionTop = 0;
                    node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ExpressExcursionLeft\"]");
                    if (node != null)
                    {
                        expressExcursionLeft = float.Parse(Utility.DESDecrypt(node.InnerText));
                    }
                    node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"ExpressExcursionTop\"]");
                    if (node != null)
                    {
                        expressExcursionTop = float.Parse(Utility.DESDecrypt(node.InnerText));
                    }

                    // The pair is kept only when left plus top is positive. Left 1.5 and top -0.5
                    // sum to 1.0 and are kept; left 2 and top -2 sum to 0 and are dropped. After
                    // the next Save the offsets are stored in ExpressExcursionSet, so this branch
                    // is skipped from then on.
                    if (expressExcursionLeft + expressExcursionTop > 0)
                    {
                        PointF p = new PointF();
                        p.X = expressExcursionLeft;
                        p.Y = expressExcursionTop;
                        ExpressExcursionSet.Add(DefaultPrinter, p);
                    }
                }
            }
            catch (TypeInitializationException ex)
            {
                // A type initialisation failure is shown to the user in a message box, while other
                // errors are only logged. Neither is rethrown, so Load's caller sees a normal
                // return.
                MessageBox.Show(ex.Message);
            }
            catch (Exception ex)
            {
                Utility.LogErr(ex.ToString());
            }
            // Drops the reference to the parsed document once all values have been copied into the
            // static fields.
            xml = null;
        }

        /// <summary>
        /// Updates one element in the existing file without rewriting the others. The name must be
        /// the element name Save uses, and value.ToString() must give the text Load parses: pass
        /// "True"/"False" for bools, a ...ToString() result for collections, and an already
        /// formatted string for dates.
        /// </summary>
        public static void SaveSettingValue(string name, Object value)
        {
            if (Utility.Ticket == null)
            {
                return;
            }
            // With no file yet, the full Save writes the current property values, not the passed
            // value, so the matching property should already hold it.
            if (!System.IO.File.Exists(UserSettingFile))
            {
                Save();//一次性保存所有值
                return;
            }
            XmlDocument xml = new XmlDocument();
            try
            {
                xml.Load(UserSettingFile);
                // The name is inserted directly into the XPath name test, so it must match the
                // name attribute exactly, including case.
                XmlNode node = xml.SelectSingleNode("/configuration/userSettings/setting[@name=\"" + name + "\"]");
                if (node != null)
                {
                    // Replaces the element's content with the encrypted text of value, then saves
                    // the whole document back to the same path.
                    node.InnerXml = Utility.DESEncrypt(value.ToString());
                    xml.Save(UserSettingFile);
                    Utility.WriteLine("SaveSettingValueByNode:" + name);
                }
                else
                {
                    // An unknown element name triggers a full rewrite from the properties, which
                    // also adds any elements the file lacks.
                    Save();//一次性保存所有值
                }
                
            }
            catch (Exception ex)//文件产生异常就一次性保存所有值
            {
                // Any failure, such as an unreadable file, a null value or a locked file, is
                // logged twice and answered with a full Save from the current properties, which
                // can itself throw to the caller.
                Utility.WriteLine(ex.ToString());
                Utility.LogErr(ex.ToString());
                Save();
            }
            finally
            {
                xml = null;
            }
        }
    }
}
