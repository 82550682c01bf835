/*
 * Maps carrier code strings to print-style objects and gives each carrier its report file, form
 * rebuild step and electronic-logistics settings. CreateInstance is the only factory: it matches a
 * code exactly, lets several codes share one subclass and returns null for any code it does not
 * know. CpCodeToCompanyCode and CompanyCodeToCpCode translate codes by going through
 * CreateInstance. Subclasses supply CpCode, Name, GetReportFile and ReBuildForm, and may override
 * the virtual code, type and capability properties. Options and ALOptions read a JSON setting
 * (user value before system value), take the object stored under this instance's CpCode and cache
 * it; UniformIdentity and ALUniformIdentity read top-level keys of the same settings and, as a
 * side effect, fill the matching OtherShop property, so that property should be read after its
 * flag.
 */
using System;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
	/// <summary>
	/// 物流公司打印样式基类
	/// </summary>
	public abstract class WlbBase
	{
        #region 字段
        /// <summary>
        /// Carrier section of the WlbELogisticsOption JSON. It stays null until a parse finds an
        /// object under CpCode, and once set it is returned without reading the setting again.
        /// </summary>
        private Jayrock.Json.JsonObject options;
        /// <summary>
        /// Null means the flag has not been read yet. It is set only when the setting JSON has a
        /// UniformIdentity key that parses as a bool.
        /// </summary>
        private bool? uniformIdentity;                   // 是否固定面单号
        private string uniformIdentityOtherShop;         // 固定面单其他店铺
        /// <summary>
        /// Same caching as options, but filled from the ALELogisticsOption setting.
        /// alUniformIdentity and alUniformIdentityOtherShop mirror the two fields above for that
        /// setting.
        /// </summary>
        private Jayrock.Json.JsonObject alOptions;
        private bool? alUniformIdentity;
        private string alUniformIdentityOtherShop;
        #endregion

        #region 属性
        // 物流公司编码
		public abstract string CpCode { get; }

        // 物流公司名称
		public abstract string Name { get; }

        // 报表文件路径
		public abstract string GetReportFile(bool useTYMB180);

        // 重构联合发货的面单
		public abstract ExpressMessage ReBuildForm(ExpressMessage form);

		// 根据物流公司编码，取得相应的物流公司实例
		public static WlbBase CreateInstance(string code)
		{
			// Matching is exact and case-sensitive, so "zto" gives null. Several codes lead to one
			// class: "LB" and "LBEX" both give a WlbLB. Every call builds a new instance.
			switch (code)
			{
				case "ZTO":
					return new WlbZTO();
				case "YTO":
					return new WlbYTO();
				case "STO":
					return new WlbSTO();
				case "QFKD":
					return new WlbQFKD();
				case "FAST":
					return new WlbFAST();
				case "TTKDEX":
					return new WlbTTKDEX();
				case "HTKY":
					return new WlbHTKY();
				case "BESTQJT":
					return new WlbBESTQJT();
				case "EMS":
					return new WlbEMS();
                case "LB":
                case "LBEX":
                    return new WlbLB();
                case "EYB":
					return new WlbEYB();
				case "UC":  // 优速
					return new WlbUC();
				case "POSTB":
					return new WlbPOSTB();
				case "POST_5000000007756":
				case "5000000007756":
				case "DISTRIBUTOR_1710055":	// POSTK中国邮政速递物流挂号小包
					return new WlbPOSTK();
				case "ZJS":
					return new WlbZJS();
				case "SF":
					return new WlbSF();
				case "FWSY":
					return new WlbFWSY();
				case "GTO":
					return new WlbGTO();
				case "YUNDA":
					return new WlbYUNDA();
				case "DBKD":
					return new WlbDBKD();
				case "Ane56":  // 安能
				case "DISTRIBUTOR_12017865":
					return new WlbAne56();
				case "KYSY":
				case "DISTRIBUTOR_13211725":
					return new WlbKYSY();
				case "SNWL":
				case "DISTRIBUTOR_13452378":
					return new WlbSNWL();
				case "SURE":
					return new WlbSURE();
				case "CP468398":
				case "DISTRIBUTOR_13469985":
					return new WlbYTCND();
				case "CP443514":
				case "DISTRIBUTOR_13468073":
					return new WlbBSYP();
				case "CN7000001009020":	// 德邦快运
				case "DISTRIBUTOR_13327526":
					return new WlbDBKY();
				case "2744832184_543":
					return new WlbYMDD();
				case "HOAU":
					return new WlbHOAU();
				case "3108002701_1011":
				case "DISTRIBUTOR_13222803":
					return new WlbZTOKY();
				case "CN7000001000869":
					return new WlbAneKY();
				case "CN7000001021040":
				case "DISTRIBUTOR_13421750":
					return new WlbYUNDAKY();
				case "CN7000001017817":
				case "DISTRIBUTOR_13422944":
					return new WlbSTOKY();
				case "CP570969":
				case "DISTRIBUTOR_13503931":
					return new WlbDN();
				case "2383545689_32":
				case "DISTRIBUTOR_13323734":
					return new WlbJIUYE();
                case "XFWL":
                    return new WlbXFWL();
                case "CN7000001003876":
                case "DISTRIBUTOR_30452995":	// 淘特速递
                    return new WlbTaoTe();
				case "CP449455":	// 京广速递
				case "DISTRIBUTOR_13462882":
					return new WlbJGSD();
				case "CP446881":
				case "DISTRIBUTOR_13468071":
					return new WlbPADTF();
                case "LE10576340":
				case "DISTRIBUTOR_30505049":
					return new WlbCNGG();
				case "CP471906":
				case "DISTRIBUTOR_13484485":
					return new WlbSXJD();
				case "CN7000001028572":	// 申通快运
				case "DISTRIBUTOR_13509344":
					return new WlbSTKY();
				case "JDKD":	// 京东快递
				case "LE04284890":
					return new WlbJDKD();
                case "LE38288910":	// 京东快运
				case "DISTRIBUTOR_31481205":
					return new WlbJDKY();
                case "LE43020550":	// 百世快运
				case "DISTRIBUTOR_31595153":
					return new WlbBNSY();
				// Unknown codes give null. Callers must test for it; the two conversion methods
				// below do so by returning the input code unchanged.
				default:
					return null;
			}
		}

		#region 元典物流信息
		// 按支持元典物流的快递公司顺序返回快递公司编码
		public static string[] GetCpCodeList()
		{
			// A new array is built on every call, so a caller may change it freely. Not every
			// entry has a case in CreateInstance: "LE09252050", "2608021499_235" and
			// "CN7000001003751" give null there.
			return new string[] { "ZTO", "YTO", "STO", "HTKY", "YUNDA", "EMS", "EYB", "POSTB", "SF", "DBKD", "LE04284890", "ZJS",
                "UC", "LE09252050", "2608021499_235", "TTKDEX", "5000000007756", "CP570969", "CP449455", "CP446881", "LE10576340",
                "FAST", "CN7000001003751", "XFWL", "2383545689_32", "BESTQJT", "SURE", "CN7000001009020", "2744832184_543",
                "HOAU", "3108002701_1011", "CN7000001000869", "CN7000001021040", "CN7000001017817",
                "CP471906", "CN7000001028572", "LE38288910", "LE43020550" };
		}
		#endregion
        #endregion

        #region 元典物流信息
        // WLB_ZZB 物流类别名称
        public virtual string CompanyCode
        {
            // Defaults to CpCode. A subclass can override it, and CpCodeToCompanyCode returns
            // whatever this property gives.
            get { return CpCode; }
        }

        // WLB_ZZB 父物流名称
        public virtual string ParentCpCode
        {
            get { return CpCode; }
        }

        // OMS_CP 物流公司类型 0--标准直连物流  1--定制版物流
        public virtual int CpType
        {
            get { return 0; }
        }

        // OMS_CP 物流公司品牌代码
        public virtual string BrandCode
        {
            get { return "default"; }
        }

        // 接口用户参数
        public Jayrock.Json.JsonObject Options
        {
            get
            {
                // The user setting wins; the system setting is read only when the user value is
                // null or empty.
                string option = UserSetting.WlbELogisticsOption;
                if (string.IsNullOrEmpty(option))
                {
                    option = AppCache.GetSystemSettingValue("WlbELogisticsOption", string.Empty);
                }

                // The JSON is parsed only while nothing is cached. If the text has no object under
                // CpCode, options stays null and the whole setting is parsed again on every get.
                if (options == null && !string.IsNullOrEmpty(option))
                {
                    Jayrock.Json.JsonObject json = new Jayrock.Json.JsonObject();

                    try
                    {
                        // Malformed JSON throws here. The error is logged and the getter returns
                        // the cached value, which is still null at this point.
                        json.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(option)));

                        if (json.Contains(CpCode))
                        {
                            // The as cast yields null when the value under CpCode is not a JSON
                            // object, such as a string or a number.
                            options = json[CpCode] as Jayrock.Json.JsonObject;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                    }
                }

                return options;
            }
            // Assigning replaces the cache. Assigning null makes the next get parse the setting
            // again.
            set
            {
                options = value;
            }
        }

        // 是否固定面单
        public bool UniformIdentity
        {
            get
            {
                // The flag is cached after the first successful read, so later changes to the
                // setting are not seen by this instance.
                if (!this.uniformIdentity.HasValue)
                {
                    string option = UserSetting.WlbELogisticsOption;
                    if (string.IsNullOrEmpty(option))
                    {
                        option = AppCache.GetSystemSettingValue("WlbELogisticsOption", string.Empty);
                    }

                    if (!string.IsNullOrEmpty(option))
                    {
                        Jayrock.Json.JsonObject json = new Jayrock.Json.JsonObject();

                        try
                        {
                            json.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(option)));
                            // The flag sits at the top level of the JSON, not inside the CpCode
                            // section, so every carrier reads the same value; each instance caches
                            // its own copy.
                            if (json.Contains("UniformIdentity"))
                            {
                                // bool.Parse accepts only true or false, in any letter case. Any
                                // other text throws before the field is set, so the flag stays
                                // unread and the getter returns false.
                                this.uniformIdentity = bool.Parse(json["UniformIdentity"].ToString());
                                if (json.Contains("OtherShop")) 
                                {
                                    string otherShop = json["OtherShop"].ToString();
                                    // An empty OtherShop is stored as null, so callers need only a
                                    // null test. When the key is absent, the property keeps its
                                    // earlier value.
                                    if (string.IsNullOrEmpty(otherShop))
                                    {
                                        this.UniformIdentityOtherShop = null;
                                    }
                                    else
                                    {
                                        this.UniformIdentityOtherShop = otherShop;
                                    }
                                }

                                return this.uniformIdentity.Value;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            Utility.WriteLine(ex.ToString());
                        }
                    }

                    // Reached when the setting is empty, lacks UniformIdentity or fails to parse.
                    // Nothing is cached, so the next get tries again.
                    return false;
                }
                else
                {
                    return this.uniformIdentity.Value;
                }
            }
        }

        // 固定面单其他店铺
        public string UniformIdentityOtherShop
        {
            // Filled only as a side effect of the UniformIdentity getter, so it stays null until
            // that getter has run on this instance, unless it is set directly.
            get
            {
                return this.uniformIdentityOtherShop;
            }
            set
            {
                this.uniformIdentityOtherShop = value;
            }
        }

        // 接口用户参数
        public Jayrock.Json.JsonObject ALOptions
        {
            get
            {
                // Same lookup as Options, with ALELogisticsOption in place of WlbELogisticsOption
                // for both the user and the system setting.
                string option = UserSetting.ALELogisticsOption;
                if (string.IsNullOrEmpty(option))
                {
                    option = AppCache.GetSystemSettingValue("ALELogisticsOption", string.Empty);
                }

                // Uses the same cache rule as Options: the setting is parsed only while alOptions
                // is null, and it is parsed again on each get if no object is found under CpCode.
                if (alOptions == null && !string.IsNullOrEmpty(option))
                {
                    Jayrock.Json.JsonObject json = new Jayrock.Json.JsonObject();

                    try
                    {
                        json.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(option)));

                        if (json.Contains(CpCode))
                        {
                            alOptions = json[CpCode] as Jayrock.Json.JsonObject;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                    }
                }

                return alOptions;
            }
            set
            {
                alOptions = value;
            }
        }

        // 是否固定面单
        public bool ALUniformIdentity
        {
            get
            {
                // Follows the same steps and rules as UniformIdentity. It reads the same key names
                // from the ALELogisticsOption setting and caches the result in its own field.
                if (!this.alUniformIdentity.HasValue)
                {
                    string option = UserSetting.ALELogisticsOption;
                    if (string.IsNullOrEmpty(option))
                    {
                        option = AppCache.GetSystemSettingValue("ALELogisticsOption", string.Empty);
                    }

                    if (!string.IsNullOrEmpty(option))
                    {
                        Jayrock.Json.JsonObject json = new Jayrock.Json.JsonObject();

                        try
                        {
                            json.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(option)));
                            if (json.Contains("UniformIdentity"))
                            {
                                this.alUniformIdentity = bool.Parse(json["UniformIdentity"].ToString());
                                if (json.Contains("OtherShop"))
                                {
                                    string otherShop = json["OtherShop"].ToString();
                                    if (string.IsNullOrEmpty(otherShop))
                                    {
                                        this.ALUniformIdentityOtherShop = null;
                                    }
                                    else
                                    {
                                        this.ALUniformIdentityOtherShop = otherShop;
                                    }
                                }

                                return this.alUniformIdentity.Value;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            Utility.WriteLine(ex.ToString());
                        }
                    }

                    return false;
                }
                else
                {
                    return this.alUniformIdentity.Value;
                }
            }
        }

        // 固定面单其他店铺
        public string ALUniformIdentityOtherShop
        {
            get
            {
                // Filled by the ALUniformIdentity getter in the same way, so read that flag first.
                return this.alUniformIdentityOtherShop;
            }
            set
            {
                this.alUniformIdentityOtherShop = value;
            }
        }
        #endregion

        /// <summary>
        /// 是否需要直连物流
        /// </summary>
        public virtual bool IsLogistics
        {
            // Defaults to false, as does MultiPackagesShipment; a subclass overrides these to turn
            // the feature on.
            get { return false; }
        }

        /// <summary>
        /// 是否支持合包
        /// </summary>
        public virtual bool MultiPackagesShipment
        {
            get { return false; }
        }

        #region 物流公司参数转换
        /// <summary>
         /// 根据物流公司编号获取物流平台代码
         /// </summary>
         /// <param name="cpCode"></param>
         /// <returns></returns>
        public static string CpCodeToCompanyCode(string cpCode)
        {
            // For example, "LBEX" builds a WlbLB and returns its CompanyCode, which is its CpCode
            // unless WlbLB overrides it. A code that CreateInstance does not know comes back
            // unchanged.
            WlbBase wlb = CreateInstance(cpCode);
            if (wlb != null)
            {
                return wlb.CompanyCode;
            }
            return cpCode;
        }

        /// <summary>
        /// 根据物流公司编号获取物流平台代码
        /// </summary>
        /// <param name="cpCode"></param>
        /// <returns></returns>
        public static string CompanyCodeToCpCode(string cpCode)
        {
            // Looks the code up with CreateInstance and returns that instance's CpCode, so
            // the same rules as in CpCodeToCompanyCode apply.
            WlbBase wlb = CreateInstance(cpCode);
            // An alias such as "DISTRIBUTOR_12017865" therefore comes back as the CpCode of the
            // WlbAne56 instance, and an unknown code comes back as given.
            if (wlb != null)
            {
                return wlb.CpCode;
            }
            return cpCode;
        }
        #endregion
    }
}
