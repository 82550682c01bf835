/*
 * Holds one waybill's sender, receiver and courier details as strings that start as String.Empty,
 * plus an integer SBID and an attached Trade object. Besides the typed properties, a string
 * indexer reads and writes every field except Trade by property name, ignoring case, so callers
 * can fill or read a Receiver from named columns or template fields. Clone gives a shallow copy
 * holding the same details.
 */
using System;

namespace Evmenia.DranoNo.DataProviders.Entities
{
	/// <summary>
	/// 单个快递面单
	/// </summary>
	public class Receiver
	{
		/// <summary>
		/// 数据表的自动标识列
		/// </summary>
		private int sBID = 0;
		/// <summary>
		/// Public field outside the indexer and the String.Empty defaults: it stays null until
		/// assigned, and Clone copies the reference, so a clone shares the same Trade object.
		/// </summary>
		public Top.Api.Domain.Trade Trade;

		public int SBID { get { return sBID; } set { sBID = value; } }
		/// <summary>
		/// 云市场的商家ID，或者客户商品ID
		/// </summary>
		public string CompanyId { get { return companyId; } set { companyId = value; } }

		public string Name { get { return name; } set { name = value; } }

		public string Email { get { return email; } set { email = value; } }

		public string Message { get { return message; } set { message = value; } }

		public string CompanyName { get { return companyName; } set { companyName = value; } }

		public string ReceiverName { get { return receiverName; } set { receiverName = value; } }

		public string ReceiverMobile { get { return receiverMobile; } set { receiverMobile = value; } }

		public string ReceiverPhone { get { return receiverPhone; } set { receiverPhone = value; } }

		public string ReceiverState { get { return receiverState; } set { receiverState = value; } }

		public string ReceiverCity { get { return receiverCity; } set { receiverCity = value; } }

		public string ReceiverDistrict { get { return receiverDistrict; } set { receiverDistrict = value; } }

		public string ReceiverAddress { get { return receiverAddress; } set { receiverAddress = value; } }

		public string ReceiverSite { get { return receiverSite; } set { receiverSite = value; } }

		public string ReceiverZip { get { return receiverZip; } set { receiverZip = value; } }
		
		/// <summary>
		/// 快递公司名称
		/// </summary>
		public string ExpressCompany { get { return expressCompany; } set { expressCompany = value; } }
		/// <summary>
		/// 快递公司编码，cainiao打印组件所要用到的编码
		/// </summary>
		public string ExpressCode { get { return expressCode; } set { expressCode = value; } }

		/// <summary>
		/// Name-based access to the properties: propertyName is lowered before matching, so
		/// "ReceiverCity" and "receivercity" reach the same case, and a null name throws on
		/// ToLower.
		/// </summary>
		public object this[string propertyName]
		{
			get {
				switch (propertyName.ToLower()) {
					case "sbid":
						return this.SBID;
					case "companyid":
						return this.CompanyId;
					case "name":
						return this.Name;
					case "email":
						return this.Email;
					case "message":
						return this.Message;
					case "companyname":
						return this.CompanyName;
					case "receivername":
						return this.ReceiverName;
					case "receivermobile":
						return this.ReceiverMobile;
					case "receiverphone":
						return this.ReceiverPhone;
					case "receiverstate":
						return this.ReceiverState;
					case "receivercity":
						return this.ReceiverCity;
					case "receiverdistrict":
						return this.ReceiverDistrict;
					case "receiveraddress":
						return this.ReceiverAddress;
					case "receiversite":
						return this.ReceiverSite;
					case "receiverzip":
						return this.ReceiverZip;
					case "expresscompany":
						return this.ExpressCompany;
					case "expresscode":
						return this.ExpressCode;

				}
				// Unknown names, including "trade", read as null rather than throwing.
				return null;
			}
			set {
				// Setting an unknown name matches no case and changes nothing, with no error.
				switch (propertyName.ToLower()) {
					case "sbid":
						// Convert.ToInt32 turns null into 0 and a string such as "42" into 42; a
						// non-numeric string throws FormatException.
						this.SBID = Convert.ToInt32(value);
						break;
					case "companyid":
						// Convert.ToString stores text for any value, e.g. 123 becomes "123", and
						// a null value becomes String.Empty, so the indexer never leaves a string
						// field null.
						this.CompanyId = Convert.ToString(value);
						break;
					case "name":
						this.Name = Convert.ToString(value);
						break;
					case "email":
						this.Email = Convert.ToString(value);
						break;
					case "message":
						this.Message = Convert.ToString(value);
						break;
					case "companyname":
						this.CompanyName = Convert.ToString(value);
						break;
					case "receivername":
						this.ReceiverName = Convert.ToString(value);
						break;
					case "receivermobile":
						this.ReceiverMobile = Convert.ToString(value);
						break;
					case "receiverphone":
						this.ReceiverPhone = Convert.ToString(value);
						break;
					case "receiverstate":
						this.ReceiverState = Convert.ToString(value);
						break;
					case "receivercity":
						this.ReceiverCity = Convert.ToString(value);
						break;
					case "receiverdistrict":
						this.ReceiverDistrict = Convert.ToString(value);
						break;
					case "receiveraddress":
						this.ReceiverAddress = Convert.ToString(value);
						break;
					case "receiversite":
						this.ReceiverSite = Convert.ToString(value);
						break;
					case "receiverzip":
						this.ReceiverZip = Convert.ToString(value);
						break;
					case "expresscompany":
						this.ExpressCompany = Convert.ToString(value);
						break;
					case "expresscode":
						this.ExpressCode = Convert.ToString(value);
						break;
				}
			}
		}

		/// <summary>
		/// MemberwiseClone copies every field; strings are immutable, so changing the copy's text
		/// fields does not touch this instance, but the Trade object is shared.
		/// </summary>
		public Receiver Clone()
		{
			return base.MemberwiseClone() as Receiver;
		}

		/// <summary>
		/// Every string field starts as String.Empty so a new Receiver reads empty text instead of
		/// null; only the property setters can store null.
		/// </summary>
		private string companyId = String.Empty;
		private string name = String.Empty;
		private string email = String.Empty;
		private string message = String.Empty;
		private string companyName = String.Empty;
		private string receiverName = String.Empty;
		private string receiverMobile = String.Empty;
		private string receiverPhone = String.Empty;
		private string receiverState = String.Empty;
		private string receiverCity = String.Empty;
		private string receiverDistrict = String.Empty;
		private string receiverAddress = String.Empty;
		private string receiverSite = String.Empty;
		private string receiverZip = String.Empty;
		private string expressCompany = string.Empty;
		private string expressCode = string.Empty;

	}
}
