namespace Evmenia.DranoNo.Windows.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://203.0.113.10/")]
        public string DownloadURL {
            get {
                return ((string)(this["DownloadURL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://203.0.113.10/help/")]
        public string HelpURL {
            get {
                return ((string)(this["HelpURL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("YOUR_TOP_APPKEY")]
        public string TopAppkey {
            get {
                return ((string)(this["TopAppkey"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TopAppSecret {
            get {
                return ((string)(this["TopAppSecret"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://203.0.113.10/apiproxy.aspx")]
        public string TopServerUrl {
            get {
                return ((string)(this["TopServerUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://container.open.taobao.com/container?appkey={appkey}")]
        public string TopOAuthUrl {
            get {
                return ((string)(this["TopOAuthUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("银狐库存管家")]
        public string AppNames {
            get {
                return ((string)(this["AppNames"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5001")]
        public int TopOAuthListenPort {
            get {
                return ((int)(this["TopOAuthListenPort"]));
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastUserName {
            get {
                return ((string)(this["LastUserName"]));
            }
            set {
                this["LastUserName"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool TopOnlineApp
        {
            get
            {
                return ((bool)(this["TopOnlineApp"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Debug {
            get {
                return ((bool)(this["Debug"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://203.0.113.10/do.aspx")]
        public string HttpServerAddress {
            get {
                return ((string)(this["HttpServerAddress"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CustomHttpServerAddress {
            get {
                return ((string)(this["CustomHttpServerAddress"]));
            }
            set {
                this["CustomHttpServerAddress"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection HideExpressTemplates {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["HideExpressTemplates"]));
            }
            set {
                this["HideExpressTemplates"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://bsp-oisp.sf-express.com/bsp-oisp/ws/expressService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string 银狐库存管理_com_sf_express_bsp_oisp_CommonServiceService {
            get {
                return ((string)(this["银狐库存管理_com_sf_express_bsp_oisp_CommonServiceService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://180.166.251.218/ucebill/services/OrderInfService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string 银狐库存管理_UCExpressServiceTest_OrderInfService {
            get {
                return ((string)(this["银狐库存管理_UCExpressServiceTest_OrderInfService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.uc-logistics.com/ucebill/services/OrderInfService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string 银狐库存管理_UCExpressService_OrderInfService {
            get {
                return ((string)(this["银狐库存管理_UCExpressService_OrderInfService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://bspoisp.sit.sf-express.com:11080/bsp-oisp/ws/expressService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string 银狐库存管理_com_sf_express_sit_bspoisp_test_CommonServiceService {
            get {
                return ((string)(this["银狐库存管理_com_sf_express_sit_bspoisp_test_CommonServiceService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://customerewms.yto.net.cn/")]
        public string YTOServerUrl {
            get {
                return ((string)(this["YTOServerUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://service.yto56.net.cn/")]
        public string YTOCancelServerUrl {
            get {
                return ((string)(this["YTOCancelServerUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://58.32.246.70:8001/BaseDataManagent")]
        public string YTOTransferCenterUrl {
            get {
                return ((string)(this["YTOTransferCenterUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://partner.zto.cn/client/interface.php")]
        public string ZTOServerUrl {
            get {
                return ((string)(this["ZTOServerUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://japi.zto.cn/zto/api_utf8/mark")]
        public string ZTOMarkUrl {
            get {
                return ((string)(this["ZTOMarkUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://vip.sto.cn/")]
        public string STOServerUrl {
            get {
                return ((string)(this["STOServerUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://order.yundasys.com:10235/cus_order/")]
        public string YundaServerUrl {
            get {
                return ((string)(this["YundaServerUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://api.ttk.cn:22220/InterfacePlatform/ApiService")]
        public string TTKDServerUrl {
            get {
                return ((string)(this["TTKDServerUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://ebill.ns.800best.com/ems/api/process")]
        public string HTKYServerUrl {
            get {
                return ((string)(this["HTKYServerUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://openapi.ky-express.com/kyeopenapi/AppResourceService/WaybillInfoPrintNoYD_Multi")]
        public string KYSYServerUrl {
            get {
                return ((string)(this["KYSYServerUrl"]));
            }
        }
    }
}
