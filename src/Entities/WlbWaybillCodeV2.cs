/*
 * Holds one waybill record: the carrier and waybill codes, the order and seller, the consignee and
 * address, print status, times and counts, weight, volume and freight, package data, and an
 * open-ended Extends map. Province, City, Town, Address, Mobile, Name and PackageId start as empty
 * strings. Created and Printed start at DateTime.MinValue. The other strings start as null. Clone
 * makes a shallow copy.
 */
using System;
using System.Collections.Generic;
using Evmenia.DranoNo.Windows.WinForms;

namespace Evmenia.DranoNo.Windows.Entities
{
    public class WlbWaybillCodeV2
    {
        public int RecordId { get; set; }
        public string CP { get; set; }
        public string WaybillCode { get; set; }
        public string SellerNick { get; set; }
        public string OrderId { get; set; }
        public string Branch { get; set; }
        public string ProductType { get; set; }
        public string ShippingCode { get; set; }
        public string ShippingName { get; set; }
        public string ConsigneeCode { get; set; }
        public string ConsigneeName { get; set; }
        public string ShortAddress { get; set; }
        /// <summary>
        /// These backing fields start as string.Empty, so reading the property gives "" rather than
        /// null until a caller assigns something, null included.
        /// </summary>
        private string province = string.Empty;
        public string Province { get { return province; } set { province = value; } }
        private string city = string.Empty;
        public string City { get { return city; } set { city = value; } }
        private string town = string.Empty;
        public string Town { get { return town; } set { town = value; } }
        private string address = string.Empty;
        public string Address { get { return address; } set { address = value; } }
        private string mobile = string.Empty;
        public string Mobile { get { return mobile; } set { mobile = value; } }
        private string name = string.Empty;
        public string Name { get { return name; } set { name = value; } }
        public int Status { get; set; }
        /// <summary>
        /// Both times start at DateTime.MinValue instead of a real time, so code comparing them
        /// sees the lowest possible value until one is assigned.
        /// </summary>
        private DateTime created = DateTime.MinValue;
        public DateTime Created { get { return created; } set { created = value; } }
        private DateTime printed = DateTime.MinValue;
        public DateTime Printed { get { return printed; } set { printed = value; } }
        public int PrintCount { get; set; }
        public string PageNo { get; set; }
        public decimal Weight { get; set; }
        public decimal Volume { get; set; }
        public decimal Freight { get; set; }
        private string package_id = string.Empty;
        public string PackageId { get { return package_id; } set { package_id = value; } }
        public string PackageCenterCode { get; set; }
        public string PackageCenterName { get; set; }
        public string PrintConfig { get; set; }

        public string SubWaybillCode { get; set; }
        public long ApplyId { get; set; }
        /// <summary>
        /// Extends starts as an empty dictionary, but the setter accepts any replacement, null
        /// included.
        /// </summary>
        private Dictionary<string, object> extends = new Dictionary<string, object>();
        public Dictionary<string, object> Extends { get { return extends; } set { extends = value; } }
        public string Memo { get; set; }

        /// <summary>
        /// MemberwiseClone copies fields shallowly, so the clone and the original share the same
        /// Extends dictionary: adding a key through one is visible through the other, while
        /// reassigning a string or number on the copy leaves the original unchanged.
        /// </summary>
        public WlbWaybillCodeV2 Clone()
        {
            return MemberwiseClone() as WlbWaybillCodeV2;
        }
    }
}
