/*
 * Turns a raw area hierarchy into a flat list of areas that carry regular-expression patterns for
 * matching addresses, and reads that list back. BuildJson loads Data\areas.json and drops level 1
 * to 4 entries that do not descend from the top-level entry named 中国. It gives city-level and
 * qualifying district-level entries up to three patterns through BuildMatch and returns the rest
 * as a JSON array sorted by Id. Build parses such an array, from a string or from
 * Data\WsAreaMap.dat, into AreaPlus objects. GetParent and GetChildrens link entries by matching
 * ParentId against Id, scanning the whole list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows;
using System.IO;
using Jayrock.Json;

namespace WSHelper
{
    public class BuildAreasMap
    {
        /// <summary>
        /// Any exception inside the try, such as a malformed number or a missing parent, makes the
        /// method return null rather than a partial result.
        /// </summary>
        public static string BuildJson()
        {
            string json = null;
            string map = Utility.ReadTextFile(Application.StartupPath + @"\Data\areas.json");

            JsonObject json1 = new JsonObject();
            try
            {
                json1.Import(new JsonTextReader(new StringReader(map)));

                List<AreaPlus> list = new List<AreaPlus>();
                JsonArray area = json1["area"] as JsonArray;
                for (int i = 0; i < area.Count; i++)
                {
                    JsonObject jAreaPlus = area.GetObject(i);

                    int Type = int.Parse(jAreaPlus["type"].ToString());

                    AreaPlus areaPlus = new AreaPlus();
                    areaPlus.Type = Type;
                    areaPlus.Id = long.Parse(jAreaPlus["id"].ToString());
                    areaPlus.Name = jAreaPlus["name"].ToString();
                    areaPlus.ParentId = long.Parse(jAreaPlus["parent_id"].ToString());
                    list.Add(areaPlus);
                }

                //先移除无需匹配的AreaPlusList
                List<AreaPlus> lost = new List<AreaPlus>();
                foreach (AreaPlus areaPlus in list)
                {
                    bool remove1 = false;
                    bool remove2 = false;
                    // Type gives the level. Type 1 is judged by its own name, type 2 by its
                    // parent's and type 3 by its grandparent's, so each level must sit exactly one
                    // step below the one before it; other type values are kept without patterns.
                    switch (areaPlus.Type)
                    {
                        case 1:
                            if (!areaPlus.Name.Equals("中国"))
                            {
                                lost.Add(areaPlus);
                                remove1 = true;
                            }
                            break;
                        case 2:
                            // A missing parent makes GetParent return null, and this dereference
                            // then throws, ending the whole build with null.
                            if (!GetParent(list, areaPlus.ParentId).Name.Equals("中国"))
                            {
                                lost.Add(areaPlus);
                                remove1 = true;
                            }
                            break;
                        case 3:
                            if (!GetParent(list, GetParent(list, areaPlus.ParentId).ParentId).Name.Equals("中国"))
                            {
                                lost.Add(areaPlus);
                                remove1 = true;
                            }
                            break;
                        case 4:
                            // A type 4 entry may sit three or four levels deep. If its
                            // great-grandparent exists, that entry must be 中国; otherwise the
                            // grandparent must be. remove2 marks the shorter chain so the entry is
                            // patterned like a city.
                            AreaPlus provinceOrCountry = GetParent(list, GetParent(list, areaPlus.ParentId).ParentId);
                            AreaPlus country = GetParent(list, provinceOrCountry.ParentId);
                            if (country != null)
                            {
                                if (!country.Name.Equals("中国"))
                                {
                                    lost.Add(areaPlus);
                                    remove1 = true;
                                }
                            }
                            else
                            {
                                if (!provinceOrCountry.Name.Equals("中国"))
                                {
                                    lost.Add(areaPlus);
                                    remove1 = true;
                                }
                                remove2 = true;
                            }
                            break;
                    }
                    if (!remove1)
                    {
                        // City entries, and district entries with the shorter chain, use their
                        // parent's name as the province when the patterns are built.
                        if (areaPlus.Type.Equals(3) || remove2)
                        {
                            string province_Country = GetParentName(list, areaPlus.ParentId);
                            string[] matchs = BuildMatch(province_Country, areaPlus.Name, areaPlus.Type);
                            areaPlus.Match1 = matchs[0];
                            areaPlus.Match2 = matchs[1];
                            areaPlus.Match3 = matchs[2];
                        }
                        else if (areaPlus.Type.Equals(4))
                        {
                            // Other district entries get patterns only when their name ends in 市
                            // or 县, and then use the grandparent's name as the province, skipping
                            // the parent city.
                            if (areaPlus.Name.EndsWith("市") || areaPlus.Name.EndsWith("县"))
                            {
                                AreaPlus parent = GetParent(list, areaPlus.ParentId);
                                string country = GetParentName(list, parent.ParentId);
                                string[] matchs = BuildMatch(country, areaPlus.Name, areaPlus.Type);
                                areaPlus.Match1 = matchs[0];
                                areaPlus.Match2 = matchs[1];
                                areaPlus.Match3 = matchs[2];
                            }
                        }
                    }
                }
                // Removal happens only after the scan, because removing from list inside its
                // foreach would throw, and later entries still need their parents present for
                // GetParent lookups.
                foreach (AreaPlus areaPlus in lost)
                {
                    list.Remove(areaPlus);
                }

                // The output follows ascending Id regardless of the order in the input file.
                list.Sort(IdComparison);

                JsonArray json2 = new JsonArray();
                foreach (AreaPlus areaPlus in list)
                {
                    JsonObject jAreaPlus = new JsonObject();
                    jAreaPlus.Put("id", areaPlus.Id);
                    jAreaPlus.Put("parent_id", areaPlus.ParentId);
                    jAreaPlus.Put("name", areaPlus.Name);
                    jAreaPlus.Put("type", areaPlus.Type);
                    // Match keys are written only when set, so Build leaves them null for entries
                    // that got no patterns.
                    if (areaPlus.Match1 != null)
                    {
                        jAreaPlus.Put("match1", areaPlus.Match1);
                    }
                    if (areaPlus.Match2 != null)
                    {
                        jAreaPlus.Put("match2", areaPlus.Match2);
                    }
                    if (areaPlus.Match3 != null)
                    {
                        jAreaPlus.Put("match3", areaPlus.Match3);
                    }
                    json2.Add(jAreaPlus);
                }
                json = json2.ToString();
            }
            catch (Exception)
            {
            }
            return json;
        }

        static int IdComparison(AreaPlus a, AreaPlus b)
        {
            return a.Id.CompareTo(b.Id);
        }

        /// <summary>
        /// Expects the array shape written by BuildJson. On a parse error it logs to the console
        /// and returns the entries read before the error, not an empty list.
        /// </summary>
        public static List<AreaPlus> Build(string json)
        {
            List<AreaPlus> list = new List<AreaPlus>();
            JsonArray json1 = new JsonArray();
            try
            {
                json1.Import(new JsonTextReader(new StringReader(json)));
                for (int i = 0; i < json1.Count; i++)
                {
                    JsonObject jAreaPlus = json1.GetObject(i);

                    AreaPlus areaPlus = new AreaPlus();
                    areaPlus.Id = long.Parse(jAreaPlus["id"].ToString());
                    areaPlus.Name = jAreaPlus["name"].ToString();
                    areaPlus.ParentId = long.Parse(jAreaPlus["parent_id"].ToString());
                    areaPlus.Type = int.Parse(jAreaPlus["type"].ToString());

                    if (jAreaPlus.Contains("match1"))
                    {
                        areaPlus.Match1 = jAreaPlus["match1"].ToString();
                    }
                    if (jAreaPlus.Contains("match2"))
                    {
                        areaPlus.Match2 = jAreaPlus["match2"].ToString();
                    }
                    if (jAreaPlus.Contains("match3"))
                    {
                        areaPlus.Match3 = jAreaPlus["match3"].ToString();
                    }

                    list.Add(areaPlus);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// Reads the prebuilt map from the Data folder beside the executable.
        /// </summary>
        public static List<AreaPlus> Build()
        {
            string json = Application.StartupPath + @"\Data\WsAreaMap.dat";

            return Build(Utility.ReadTextFile(json));
        }

        /// <summary>
        /// Returns three patterns: province followed by city, the full city name (or the province
        /// for the four names listed below), and a county pattern set only for type 4. For ("广东省",
        /// "广州市", 3) the province loses 省 with a gap of at most 3, and the city loses 市. That gives
        /// ((^|\s*)广东.{0,3}广州), then ((^|\s*)广州市), then null.
        /// </summary>
        private static string[] BuildMatch(string province, string city, int type)
        {
            string provinceMatch = province;
            // Names ending in 自治区 or 特别行政区 allow up to 6 characters between the province and city
            // text; any other province loses 省 and allows 3.
            int cityMatchLength = 6;
            if (province.EndsWith("自治区"))
            {
                provinceMatch = province.Replace("回族自治区", string.Empty).Replace("维吾尔自治区", string.Empty).Replace("壮族自治区", string.Empty).Replace("自治区", string.Empty);
            }
            else if (province.EndsWith("特别行政区"))
            {
                provinceMatch = province.Replace("特别行政区", string.Empty);
            }
            else
            {
                provinceMatch = province.Replace("省", string.Empty);
                cityMatchLength = 3;
            }

            string county = null;
            string cityMatch = city;
            if (type != 4)
            {
                // Only the first suffix that matches is cut, so a longer suffix must come before
                // the bare 自治州 that it ends with.
                foreach (string cityStail in CitySuffixs)
                {
                    if (city.EndsWith(cityStail))
                    {
                        cityMatch = city.Remove(city.Length - cityStail.Length);
                        break;
                    }
                }
            }
            else
            {
                // These two long county names get fixed short forms before the suffix loop runs.
                if (city.Equals("喀喇沁左翼蒙古族自治县"))
                {
                    county = "喀左";
                }
                else if (city.Equals("塔什库尔干塔吉克自治县"))
                {
                    county = "塔县";
                }

                foreach (string countyStail in CountySuffixs)
                {
                    if (city.EndsWith(countyStail))
                    {
                        cityMatch = city.Remove(city.Length - countyStail.Length);
                        // A stripped county name gains 县 unless it already ends with it.
                        county = cityMatch.EndsWith("县") ? cityMatch : cityMatch + "县";
                        Console.WriteLine(city + "\t" + cityMatch);
                        break;
                    }
                }
            }

            string provincePlus = provinceMatch + @".{0,"+ cityMatchLength +"}" + cityMatch;
            string country = null;
            // For these four names the second pattern uses the province name; otherwise it uses
            // the full, unstripped city name.
            if (province.Equals("北京") || province.Equals("上海") || province.Equals("天津") || province.Equals("重庆"))
            {
                country = province;
            }
            else
            {
                country = city;
            }            

            provincePlus = @"((^|\s*)" + provincePlus + ")";
            if (country != null)
            {
                country = @"((^|\s*)" + country + ")";
            }
            if(county != null)
            {
                county = @"((^|\s*)" + county + ")";
            }

            return new string[] { provincePlus, country, county };
        }

        /// <summary>
        /// Returns null when no entry has that Id.
        /// </summary>
        public static string GetParentName(List<AreaPlus> AreaPlusList, long parentId)
        {
            AreaPlus AreaPlusTemp = GetParent(AreaPlusList, parentId);
            if (AreaPlusTemp != null)
            {
                return AreaPlusTemp.Name;
            }
            return null;
        }

        /// <summary>
        /// Returns the first entry whose Id equals parentId, or null; each call scans the whole
        /// list.
        /// </summary>
        public static AreaPlus GetParent(List<AreaPlus> AreaPlusList, long parentId)
        {
            foreach (AreaPlus AreaPlusItem in AreaPlusList)
            {
                if (AreaPlusItem.Id.Equals(parentId))
                {
                    return AreaPlusItem;
                }
            }
            return null;
        }

        /// <summary>
        /// BuildMatch checks these in order for non-district names and cuts off the first one the
        /// name ends with.
        /// </summary>
        public static string[] CitySuffixs = new string[] { 
"土家族苗族自治州", 
"蒙古族藏族自治州"
, "藏族羌族自治州"
, "布依族苗族自治州"
, "傣族景颇族自治州"
, "哈尼族彝族自治州"
, "土家族苗族自治州"
, "壮族苗族自治州"
, "苗族侗族自治州"
, "藏族自治州"
, "回族自治州"
, "朝鲜族自治州"
, "哈萨克自治州"
, "蒙古自治州"
, "柯尔克孜自治州"
, "彝族自治州"
, "傈僳族自治州"
, "白族自治州"
, "傣族自治州"
, "自治州"
, "市"
, "地区" };

        /// <summary>
        /// Checked in order for district-level names; the bare 自治县 comes last and catches any name
        /// the specific suffixes miss.
        /// </summary>
        public static string[] CountySuffixs = new string[] { "拉祜族佤族布朗族傣族自治县"
, "保安族东乡族撒拉族自治县"
, "彝族哈尼族拉祜族自治县"
, "哈尼族彝族傣族自治县"
, "傣族拉祜族佤族自治县"
, "回族土族自治县"
, "仡佬族苗族自治县"
, "彝族傣族自治县"
, "黎族苗族自治县"
, "布依族苗族自治县"
, "苗族布依族自治县"
, "彝族苗族自治县"
, "回族彝族自治县"
, "土家族苗族自治县"
, "哈尼族彝族自治县"
, "傣族彝族自治县"
, "彝族回族苗族自治县"
, "傣族佤族自治县"
, "白族普米族自治县"
, "独龙族怒族自治县"
, "苗族瑶族傣族自治县"
, "尔罗斯蒙古族自治县"
, "彝族回族自治县"
, "苗族土家族自治县"
, "壮族瑶族自治县"
, "满族蒙古族自治县"
, "苗族侗族自治县"
, "满族自治县"
, "土家族自治县"
, "蒙古族自治县"
, "回族自治县"
, "土族自治县"
, "撒拉族自治县"
, "畲族自治县"
, "朝鲜族自治县"
, "锡伯自治县"
, "蒙古自治县"
, "哈萨克自治县"
, "回族自治县"
, "瑶族自治县"
, "仫佬族自治县"
, "毛南族自治县"
, "各族自治县"
, "彝族自治县"
, "侗族自治县"
, "苗族自治县"
, "纳西族自治县"
, "哈尼族自治县"
, "佤族自治县"
, "拉祜族自治县"
, "水族自治县"
, "傈僳族自治县"
, "彝族自治县"
, "羌族自治县"
, "哈萨克族自治县"
, "裕固族自治县"
, "藏族自治县"
, "黎族自治县"
, "自治县" };

        /// <summary>
        /// Returns the direct children of parentId with the longest names first, so a caller
        /// walking the list meets longer names before shorter ones. List.Sort is not stable, so
        /// names of equal length have no fixed order.
        /// </summary>
        public static List<AreaPlus> GetChildrens(List<AreaPlus> AreaPlusList, long parentId)
        {
            List<AreaPlus> localAreaPlusList = new List<AreaPlus>();
            foreach (AreaPlus AreaPlusItem in AreaPlusList)
            {
                if (AreaPlusItem.ParentId.Equals(parentId))
                {
                    localAreaPlusList.Add(AreaPlusItem);
                }
            }
            localAreaPlusList.Sort(AreaNameComparison);
            return localAreaPlusList;
        }

        static int AreaNameComparison(AreaPlus a, AreaPlus b)
        {
            return b.Name.Length.CompareTo(a.Name.Length);
        }
    }

    /// <summary>
    /// Plain data holder for one area. Match1 to Match3 stay null unless BuildMatch set them or the
    /// loaded JSON contained them.
    /// </summary>
    public class AreaPlus
    {
        private long id;
        private string name;
        private long parentId;
        private int type;

        private string match1;
        private string match2;
        private string match3;

        public long Id
        {
            get { return id; }
            set { id = value; }
        }


        public string Name
        {
            get { return name; }
            set { name = value; }
        }


        public long ParentId
        {
            get { return parentId; }
            set { parentId = value; }
        }


        public int Type
        {
            get { return type; }
            set { type = value; }
        }


        public string Match1
        {
            get { return match1; }
            set { match1 = value; }
        }


        public string Match2
        {
            get { return match2; }
            set { match2 = value; }
        }


        public string Match3
        {
            get { return match3; }
            set { match3 = value; }
        }
    }
}
