/*
 * Groups distribution receivers and SKU items with a print timestamp. The timestamp is formatted
 * from AppCache.SystemTime when the object is constructed.
 */
using System.Collections.Generic;

namespace Evmenia.DranoNo.Windows.Entities
{
    public class DistributionGroup
    {
        /// <summary>
        /// Receivers and Items stay null until they are assigned.
        /// </summary>
        List<DistributionForm> receivers;
        List<DistributionSku> items;
        /// <summary>
        /// The format uses no leading zeros for month, day or hour.
        /// </summary>
        string printTime = AppCache.SystemTime.ToString("yyyy年M月d日 H:mm");

        public string PrintTime
        {
            get { return printTime; }
            set { printTime = value; }
        }

        public List<DistributionForm> Receivers
        {
            get { return receivers; }
            set { receivers = value; }
        }
        public List<DistributionSku> Items
        {
            get { return items; }
            set { items = value; }
        }
    }
}
