using System;
using System.Collections.Generic;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 淘宝宝贝属性信息对象
    /// </summary>
    class CategoryAttr
    {
        //属性的ID号
        public long categoryAttrId;
        //属性名称
        public String attName;
        //属性值列表
        //Dictionary提供了快速的基于哈希表实现的键/值查找，当访问元素时，它会首先在这个哈希表中查找健
        public Dictionary<long, String> attrValueList = new Dictionary<long, string>();
    }
}
