/*
 * Holds a customer area record: an owner nick, a title, and the area ID and area name sets as
 * plain strings. The string fields start empty instead of null. CreateTime starts one year before
 * the object is constructed.
 */
using System;

namespace Evmenia.DranoNo.Windows.Entities
{
    //客户分区
    public class CustomArea
    {
        private int recordId;
        public int RecordId
        {
            get { return recordId; }
            set { recordId = value; }
        }

        String nick = String.Empty;
        public String Nick
        {
            get { return nick; }
            set { nick = value; }
        }

        String areaTitle = String.Empty;
        public String AreaTitle
        {
            get { return areaTitle; }
            set { areaTitle = value; }
        }

        String areaIdSet = String.Empty;
        public String AreaIdSet
        {
            get { return areaIdSet; }
            set { areaIdSet = value; }
        }

        String areaNameSet = String.Empty;
        public String AreaNameSet
        {
            get { return areaNameSet; }
            set { areaNameSet = value; }
        }

        /// <summary>
        /// Defaults to one year before construction, so an unsaved record never carries the current
        /// time.
        /// </summary>
        DateTime createTime = DateTime.Now.AddYears(-1);
        public DateTime CreateTime
        {
            get { return createTime; }
            set { createTime = value; }
        }

        /// <summary>
        /// Shows only the title in square brackets. For example, a title "华东" displays as "[华东]".
        /// </summary>
        public override string ToString()
        {
            return "[" + AreaTitle + "]";
        }
    }
}
