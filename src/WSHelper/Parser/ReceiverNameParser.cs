/*
 * Runs the base parser's matching with each pattern's {Surname} placeholder swapped for the
 * surname alternation. The original pattern list is then put back.
 */
using System.Collections.Generic;
using Evmenia.DranoNo.Windows.Entities;
using WSHelper.Entities;

namespace WSHelper.Parser
{
    /// <summary>
    /// 收货人姓名解析器: matches like SenderParser once {Surname} in each pattern stands for the
    /// common Chinese surnames (compound ones first).
    /// </summary>
    internal class ReceiverNameParser : SenderParser
    {
        /// <summary>
        /// A non-capturing group, so inserting it doesn't shift the group numbers of the patterns.
        /// Two-character surnames come first because alternation takes the first branch that fits,
        /// so 欧阳 is matched whole instead of 欧 alone.
        /// </summary>
        private const string Surnames = "(?:欧阳|司马|上官|诸葛|东方|皇甫|尉迟|公孙|慕容|令狐|长孙|宇文|司徒|夏侯|端木|"
            + "王|李|张|刘|陈|杨|黄|赵|吴|周|徐|孙|马|朱|胡|郭|何|高|林|罗|郑|梁|谢|宋|唐|许|韩|冯|邓|曹|彭|曾|肖|田|董|袁|潘|于|蒋|蔡|余|杜|叶|程|"
            + "苏|魏|吕|丁|任|沈|姚|卢|姜|崔|钟|谭|陆|汪|范|金|石|廖|贾|夏|韦|付|傅|方|白|邹|孟|熊|秦|邱|江|尹|薛|闫|严|段|雷|侯|龙|史|陶|黎|贺|顾|"
            + "毛|郝|龚|邵|万|钱|覃|武|戴|莫|孔|向|汤|常|温|康|施|文|牛|樊|葛|邢|安|齐|易|乔|伍|庞|颜|倪|庄|聂|章|鲁|岳|翟|殷|詹|申|欧|耿|关|兰|焦|"
            + "俞|左|柳|甘|祝|包|宁|尚|符|舒|阮|柯|纪|梅|童|凌|毕|单|季|裴|霍|涂|成|苗|谷|盛|曲|翁|冉|骆|蓝|路|游|辛|靳|管|柴|蒙|鲍|华|喻|祁|蒲|"
            + "房|滕|屈|饶|解|牟|艾|尤|阳|时|穆|农|卓|古|吉|缪|简|车|项|连|褚|娄|窦|戚|岑|景|党|宫|费|卜|冷|晏|席|卫|米|柏|宗|瞿|桂|全|佟|应|臧|"
            + "闵|苟|邬|边|卞|姬|师|仇|栾|隋|商|刁|沙|荣|巫|寇|桑|郎|甄|丛|仲|虞|敖|巩|明|佘|池|查|麻|苑|迟|邝)";

        public ReceiverNameParser(BaseParser parser)
            : base(parser)
        {
        }

        public ReceiverNameParser(ExpressMessage form, string content)
            : base(form, content)
        {
        }

        public override void Do()
        {
            List<ParserMatch> matchs = ParserMatchs;
            ParserMatchs = new List<ParserMatch>();
            foreach (ParserMatch pm in matchs)
            {
                ParserMatchs.Add(new ParserMatch(pm.Regex.Replace("{Surname}", Surnames), pm.Groups.ToArray()));
            }
            base.Do();
            // Restoring the list means ParserMatchs looks the same after Do as before it,
            // placeholders included.
            ParserMatchs = matchs;
        }
    }
}
