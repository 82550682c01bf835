/*
 * Turns enum values into display text and into lists of name, value and description records,
 * caching each result in AppCache under a string key so reflection runs only on a cache miss.
 * GetEnumList calls GetEnumDescription for every value, so filling one list also fills the
 * description cache for each member. GetFormTypeName maps the integer codes 1 to 10, or a FormType
 * value cast to int, to fixed labels.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using LORLARA.MMS.Components.Enumerations;

namespace Evmenia.DranoNo.Windows.Enumerations
{
    public class EnumCollection
    {
        /// <summary>
        /// Returns the text of the DescriptionAttribute on the enum field whose name matches the
        /// value, or the value's name when the field has no such attribute.
        /// </summary>
        public static string GetEnumDescription(object enu)
        {
            // For a value Red of an enum named Color the key is
            // "/EnumDescription/Color/EnumItem[@Name='Red']"; only the short type name is used, so
            // two enums with the same name in different namespaces share keys.
            string key = 
                string.Format(@"/EnumDescription/{0}/EnumItem[@Name='{1}']",
                enu.GetType().Name , enu.ToString()) ;

            string desc = (string)AppCache.Get(key);
            // If no public field name equals the value's text, for example an undefined number or
            // a combined flags value like "A, B", desc stays null and null is returned.
            if (desc == null)
            { 
                FieldInfo[] fieldInfos = enu.GetType().GetFields();
                foreach (FieldInfo fieldInfo in fieldInfos)
                {
                    if (fieldInfo.Name == enu.ToString())
                    {
                        // The member name is the fallback, set before the attributes are checked.
                        desc = enu.ToString();
                        object[] objs = fieldInfo.GetCustomAttributes(true);
                        foreach (Attribute attr in objs)
                        {
                            DescriptionAttribute dac = attr as DescriptionAttribute;
                            if (dac != null)
                            {
                                // If more than one DescriptionAttribute were found, the last one
                                // in the array would win.
                                desc = dac.Description;
                            } 
                        }
                    }
                }
                AppCache.Add(key, desc);
            }
            return desc;
        }

        /// <summary>
        /// 根据枚举类型获取枚举列表
        /// </summary>
        /// <param name="et">枚举类型</param>
        /// <returns>列表</returns>
        public static List<EnumEntitie> GetEnumList(Type et) 
        {
            // Keyed by the short type name only, like the description keys.
            string key = string.Format("EnumList:{0}", et.Name);
            List<EnumEntitie> list = AppCache.Get(key) as List<EnumEntitie>;
            // On a miss the list is built in the order Enum.GetValues returns, and the same list
            // object passed to AppCache.Add is returned.
            if (list == null)
            {
                list = new List<EnumEntitie>();
                foreach (object obj in Enum.GetValues(et))
                {
                    EnumEntitie e = new EnumEntitie();
                    e.Name = obj.ToString();
                    // Convert.ToInt32 throws OverflowException for members outside the Int32
                    // range, such as a uint member of 4000000000.
                    e.Value = Convert.ToInt32(obj);
                    e.Description = GetEnumDescription(obj);
                    list.Add(e);
                }
                AppCache.Add(key, list);
            }
            return list;
        }

        /// <summary>
        /// Any code outside 1 to 10, including 0 and negatives, yields "未知类型".
        /// </summary>
        public static String GetFormTypeName(int type) 
        {
            switch (type) 
            {
                case 1:
                    return "采购入库";
                case 2:
                    return "退货返厂";
                case 3:
                    return "销售出库";
                case 4:
                    return "退货入库";
                case 5:
                    return "库存调拨";
                case 6:
                    return "库存盘点";
                case 7:
                    return "库存报废";
                case 8:
                    return "其他入库";
                case 9:
                    return "其他出库";
                case 10:
                    return "换货出库";
                default:
                    return "未知类型";
            }
        }



        /// <summary>
        /// Casts to int so the mapping is kept only in the integer overload.
        /// </summary>
        public static String GetFormTypeName(LORLARA.MMS.Components.Enumerations.FormType type)
        {
            return GetFormTypeName((int)type);
        }
 
    }
    /// <summary>
    /// One row produced by GetEnumList; Name and Description start as empty strings and Value as 0.
    /// </summary>
    public class EnumEntitie
    {
        private string name = string.Empty;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private int val;
        public int Value
        {
            get { return val; }
            set { val = value; }
        }

        private string description = string.Empty;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
    }
}
