/*
 * Mutable data holder for one order line, whose twelve properties each read and write a single
 * backing field with no validation or conversion.
 */
namespace Evmenia.DranoNo.Windows.WinForms
{
	/// <summary>
	/// 淘宝订单减库存中间类
	/// </summary>
	public class TopOrderStock
	{
		/// <summary>
		/// TradeId is a long while ItemId is an int, so item identifiers above Int32.MaxValue
		/// cannot be held.
		/// </summary>
		long tradeId;
		int itemId;
		string title;
		/// <summary>
		/// Num accepts any int, including zero or negative counts.
		/// </summary>
		int num;
		string code;
		string skuCode;
		string specProps;
		string specPropsText;
		/// <summary>
		/// SkuId is kept as a string, unlike the numeric trade and item IDs.
		/// </summary>
		string skuId;
		string buyerNick;
		/// <summary>
		/// Created is kept as raw text, so no date parsing or format check happens here.
		/// </summary>
		string created;
		string status;

		public long TradeId
		{
			get
			{
				return this.tradeId;
			}
			set
			{
				this.tradeId = value;
			}
		}
		
		public int ItemId
		{
			get
			{
				return itemId;
			}
			set
			{
				itemId = value;
			}
		}

		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}

		public int Num
		{
			get
			{
				return num;
			}
			set
			{
				num = value;
			}
		}

		public string Code
		{
			get
			{
				return this.code;
			}
			set
			{
				this.code = value;
			}
		}

		public string SkuCode
		{
			get
			{
				return this.skuCode;
			}
			set
			{
				this.skuCode = value;
			}
		}

		public string SpecProps
		{
			get
			{
				return this.specProps;
			}
			set
			{
				this.specProps = value;
			}
		}

		public string SpecPropsText
		{
			get
			{
				return specPropsText;
			}
			set
			{
				specPropsText = value;
			}
		}

		public string SkuId
		{
			get
			{
				return this.skuId;
			}
			set
			{
				this.skuId = value;
			}
		}

		public string BuyerNick
		{
			get
			{
				return buyerNick;
			}
			set
			{
				buyerNick = value;
			}
		}

		public string Created
		{
			get
			{
				return created;
			}
			set
			{
				created = value;
			}
		}

		public string Status
		{
			get
			{
				return status;
			}
			set
			{
				status = value;
			}
		}

	}
}
