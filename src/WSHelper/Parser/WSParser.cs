/*
 * Extracts province, city, town and street address from the free text in Content into Form, using
 * a shared area table with parent and child links. Do tries each area's Match1, Match2 and Match3
 * patterns in three passes and keeps one CandidateArea. It prefers a candidate whose child area
 * also appears after the match. Depending on the winning area's Type, it fills the city or town
 * fields and hands off to ParseTown or ParseAddress, which find the next level and the address
 * details. These methods read and trim Content from StartPosition onward, so the positions passed
 * between them are indexes into the current Content.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WSHelper.Entities;
using Evmenia.DranoNo.DataProviders.Entities;

namespace WSHelper.Parser
{
    internal class AddressParser : BaseParser
    {
        /// <summary>
        /// When true, ParseTown and ParseAddress take the whole rest of Content from the current
        /// position as ReceiverAddress instead of matching patterns, and leave Content untrimmed.
        /// </summary>
        bool onlyAddress;

        public bool OnlyAddress
        {
            get { return onlyAddress; }
            set { onlyAddress = value; }
        }

        /// <summary>
        /// Area table built by the first constructor to run and then shared by every instance. Do,
        /// TestTown and ParseTown look up parents and children in it.
        /// </summary>
        private static List<AreaPlus> AreaMap;

        /// <summary>
        /// Index in Content where the winning area match begins. Every removal starts here, so each
        /// cut runs from the area name through the consumed address text.
        /// </summary>
        public int StartPosition;
        /// <summary>
        /// Index just past the last text consumed by a pattern match; it is set only when a removal
        /// happens.
        /// </summary>
        public int EndPosition;

        /// <summary>
        /// Takes Form and Content from an existing parser.
        /// </summary>
        public AddressParser(BaseParser parser)
        {
            Form = parser.Form;
            Content = parser.Content;
            InitAreaMap();
        }

        public AddressParser(Evmenia.DranoNo.Windows.Entities.ExpressMessage form, string content)
        {
            Form = form;
            Content = content;
            InitAreaMap();

        }

        private void InitAreaMap()
        {
            if (AreaMap == null)
            {
                AreaMap = BuildAreasMap.Build();
            }
        }

        /// <summary>
        /// Picks one area match, then fills Form from it. If no pattern matches anywhere, Form and
        /// Content are left unchanged.
        /// </summary>
        public override void Do()
        {
            CandidateArea bestCandidateArea = null;

            // Pass j uses each area's Match{j} pattern, so the whole table is tried with Match1
            // before any Match2.
            for (int j = 1; j <= 3; j++)
            {
                foreach (var area in AreaMap)
                {
                    string areaRegex = null;
                    switch (j)
                    {
                        case 1: areaRegex = area.Match1; break;
                        case 2: areaRegex = area.Match2; break;
                        case 3: areaRegex = area.Match3; break;
                    }

                    // Areas without a pattern at this level are skipped.
                    if (!String.IsNullOrEmpty(areaRegex))
                    {

                        Regex reg = new Regex(areaRegex);

                        Match mc = reg.Match(Content);

                        if (mc.Success)
                        {
                            if (bestCandidateArea == null)
                            {
                                // The first hit anywhere becomes the candidate, and its TestTown
                                // records whether a child of that area appears after the match.
                                bestCandidateArea = new CandidateArea();
                                bestCandidateArea.Area = area;
                                bestCandidateArea.StartPosition = mc.Index;
                                bestCandidateArea.Length = mc.Groups[0].Length;
                                bestCandidateArea.TestTown = TestTown(area, mc.Index + mc.Groups[0].Length);
                            }
                            else
                            {
                                // A later hit replaces the candidate when it finds a child town
                                // and the candidate did not. When both or neither found one, the
                                // hit must end earlier in Content and come from a lower pass than
                                // the candidate's MLevel. A hit without a town never replaces one
                                // with a town.
                                bool better = false;

                                var town = TestTown(area, mc.Index + mc.Groups[0].Length);

                                if (town != null && bestCandidateArea.TestTown == null)
                                {
                                    better = true;
                                }
                                else if ((bestCandidateArea.TestTown == null
                                    && town == null)
                                    ||
                                    (bestCandidateArea.TestTown != null
                                    && town != null))
                                {
                                    //确认更短为佳
                                    if (mc.Index + mc.Groups[0].Length < bestCandidateArea.StartPosition + bestCandidateArea.Length
                                        && j < bestCandidateArea.MLevel)
                                    {
                                        better = true;
                                    }
                                }

                                if (better)
                                {
                                    bestCandidateArea.Area = area;
                                    bestCandidateArea.StartPosition = mc.Index;
                                    bestCandidateArea.Length = mc.Groups[0].Length;
                                    bestCandidateArea.TestTown = town;
                                    bestCandidateArea.MLevel = j;
                                }

                            }

                            // Once the candidate has a town, the rest of this pass's areas are
                            // skipped. The break leaves only the area loop, so later passes still
                            // run and may replace the candidate through the both-have-town rule.
                            if (bestCandidateArea != null && bestCandidateArea.TestTown != null)
                            {
                                break;
                            }
                        }
                    }

                }
            }

            if (bestCandidateArea != null)
            {
                var area = bestCandidateArea.Area;
                AreaPlus parent = BuildAreasMap.GetParent(AreaMap, area.ParentId);

                // 县级市少数特殊情况
                if (area.Type == 3 || parent.Type == 2)
                {
                    // A type 3 area, or an area whose parent is type 2, is taken as the city with
                    // its parent as province. The child town is then looked for after the match.
                    Form.ReceiverCity = area.Name;
                    Form.ReceiverProvince = parent.Name;
                    this.StartPosition = bestCandidateArea.StartPosition;
                    ParseTown(area, this.StartPosition + bestCandidateArea.Length);
                }
                else if (area.Type == 4)
                {
                    //省 - 市 - 区县 - 镇
                    Form.ReceiverTown = area.Name;
                    // For a type 4 area the match is the town, its parent the city and its
                    // grandparent the province, and parsing goes straight to the address. Any
                    // other type fills nothing.
                    Form.ReceiverCity = parent.Name;
                    AreaPlus pp = BuildAreasMap.GetParent(AreaMap, parent.ParentId);
                    Form.ReceiverProvince = pp.Name;
                    this.StartPosition = bestCandidateArea.StartPosition;
                    ParseAddress(this.StartPosition + bestCandidateArea.Length);

                }
            }
        }

        /// <summary>
        /// Returns the name of the first child of city, in table order, whose full name or short
        /// form occurs at or after cityEndPosition, or null. It only reads Content and never writes
        /// Form.
        /// </summary>
        private string TestTown(AreaPlus city, int cityEndPosition)
        {
            var x = BuildAreasMap.GetChildrens(AreaMap, city.Id);
            string town = null;
            foreach (var a in x)
            {
                int p = Content.IndexOf(a.Name, cityEndPosition);
                if (p >= 0)
                {
                    town = a.Name;
                    break;
                }
                else if (a.Name.EndsWith("自治县"))
                {
                    // The short form starts as the full name and is swapped for a fixed
                    // abbreviation for two names. It is then replaced again if any CountySuffixs
                    // entry ends the name, even after that swap.
                    string d = a.Name;
                    if (a.Name.Equals("喀喇沁左翼蒙古族自治县"))
                    {
                        d = "喀左县";
                    }
                    else if (a.Name.Equals("塔什库尔干塔吉克自治县"))
                    {
                        d = "塔县";
                    }

                    foreach (string suffix in BuildAreasMap.CountySuffixs)
                    {
                        if (a.Name.EndsWith(suffix))
                        {
                            // Remove keeps the suffix's last character: for a 9-character name
                            // ending in a 5-character suffix, Remove(4, 4) leaves the first four
                            // characters plus the final one.
                            d = a.Name.Remove(a.Name.Length - suffix.Length, suffix.Length - 1);
                            break;
                        }
                    }

                    p = Content.IndexOf(d, cityEndPosition);
                    if (p >= 0)
                    {
                        // The full name is returned even when only the short form was found.
                        town = a.Name;
                        break;
                    }
                }
            }
            return town;
        }

        /// <summary>
        /// Works like TestTown but acts on the first child found. It records the full name as
        /// ReceiverTown and continues with ParseAddress just past the text actually found, either
        /// the full name or its short form.
        /// </summary>
        private void ParseTown(AreaPlus city, int cityEndPosition)
        {
            var x = BuildAreasMap.GetChildrens(AreaMap, city.Id);
            bool matchOn = false;
            //明确匹配区县信息时
            foreach (var a in x)
            {
                int p = Content.IndexOf(a.Name, cityEndPosition);
                if (p >= 0)
                {
                    Form.ReceiverTown = a.Name;
                    matchOn = true;

                    ParseAddress(p + a.Name.Length);
                    break;
                }
                else if (a.Name.EndsWith("自治县"))
                {
                    string d = a.Name;

                    if (a.Name.Equals("喀喇沁左翼蒙古族自治县"))
                    {
                        d = "喀左县";
                    }
                    else if (a.Name.Equals("塔什库尔干塔吉克自治县"))
                    {
                        d = "塔县";
                    }

                    foreach (string suffix in BuildAreasMap.CountySuffixs)
                    {
                        if (a.Name.EndsWith(suffix))
                        {
                            d = a.Name.Remove(a.Name.Length - suffix.Length, suffix.Length - 1);
                            break;
                        }
                    }

                    p = Content.IndexOf(d, cityEndPosition);
                    if (p >= 0)
                    {
                        Form.ReceiverTown = a.Name;
                        matchOn = true;

                        ParseAddress(p + d.Length);
                        break;
                    }
                }
            }

            // When no child is found, the matched city text is cut from Content and the address is
            // taken from where that text began.
            if (!matchOn)
            {
                Content = Content.Remove(this.StartPosition, cityEndPosition - this.StartPosition);
                // This sets cityEndPosition back to StartPosition. For example, start 5 and end 8
                // removes three characters and leaves the position at 5, the old end's new index.
                cityEndPosition -= (cityEndPosition - this.StartPosition);

                // Only the first CitySuffixs entry that starts exactly at the position is removed.
                foreach (var suffix in BuildAreasMap.CitySuffixs)
                {
                    if (Content.IndexOf(suffix, cityEndPosition) == cityEndPosition)
                    {
                        Content = Content.Remove(cityEndPosition, suffix.Length);
                        break;
                    }
                }

                if (!OnlyAddress)
                {
                    // Skips leading whitespace and takes the next run of characters up to
                    // whitespace or one of 。，；,; as the address. The match may begin after the
                    // position, not only at it.
                    Regex reg = new Regex(@"\s*([^\s。，；,;]+)");
                    Match mc = reg.Match(Content, cityEndPosition);
                    if (mc.Success)
                    {
                        Form.ReceiverAddress = mc.Groups[1].Value.Trim();

                        this.EndPosition = mc.Index + mc.Groups[0].Length;
                        // Cuts from StartPosition through the end of the address; with the city
                        // text already gone, this range begins where the city was.
                        Content = Content.Remove(this.StartPosition, this.EndPosition - this.StartPosition);
                    }
                }
                else
                {
                    // ReceiverAddress gets the rest of Content, with the city text and any leading
                    // city suffix already removed.
                    Form.ReceiverAddress = Content.Substring(cityEndPosition).Trim();
                }
            }
        }

        /// <summary>
        /// Tries the ParserMatchs patterns in order from townEndPosition. The first one that leaves
        /// every required field filled and has no Multiple group consumes its text.
        /// </summary>
        private void ParseAddress(int townEndPosition)
        {
            if (!OnlyAddress)
            {
                foreach (var parsm in ParserMatchs)
                {
                    Regex reg = new Regex(parsm.Regex);
                    Match mc = reg.Match(Content, townEndPosition);
                    if (mc.Success)
                    {
                        foreach (var g in parsm.Groups)
                        {
                            if (g.GroupIndex >= 0)
                            {
                                string val = mc.Groups[g.GroupIndex].Value.Trim();
                                // A field is written only if the group value is non-empty and the
                                // field is still empty, so earlier values are kept, including
                                // those from patterns later rejected.
                                if (!String.IsNullOrEmpty(val)
                                    && String.IsNullOrEmpty((string)Form[g.FieldName]))
                                {
                                    Form[g.FieldName] = val.Trim();
                                }
                            }
                        }

                        // A pattern is rejected if any of its groups is Multiple, or if any
                        // NotNull field is still empty after the copy. The loop then tries the
                        // next pattern.
                        bool matchOn = true;
                        foreach (var g in parsm.Groups)
                        {
                            if (g.Multiple ||
                                (g.NotNull && (Form[g.FieldName] == null || String.IsNullOrEmpty(Form[g.FieldName].ToString()))))
                            {
                                matchOn = false;
                            }
                        }

                        if (matchOn)
                        {
                            this.EndPosition = mc.Index + mc.Groups[0].Length;
                            // Removes everything from the start of the area match through the end
                            // of this match.
                            Content = Content.Remove(this.StartPosition, this.EndPosition - this.StartPosition);
                            break;
                        }
                    }
                }
            }
            else
            {
                // Content is not trimmed in this mode.
                Form.ReceiverAddress = Content.Substring(townEndPosition).Trim();
            }
        }
    }

    /// <summary>
    /// The best area match found so far by Do: the area, its index and length in Content, the child
    /// name TestTown found after it, and the pass that set it.
    /// </summary>
    internal class CandidateArea
    {
        public AreaPlus Area;
        public int StartPosition;
        public int Length;
        public string TestTown;
        public int MLevel;
    }
}
