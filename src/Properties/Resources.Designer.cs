namespace Evmenia.DranoNo.Windows.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Evmenia.DranoNo.Windows.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Icon _525FLOP1
        {
            get
            {
                object obj = ResourceManager.GetObject("_525FLOP1", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static string AL_APPSECRET
        {
            get
            {
                return ResourceManager.GetString("AL_APPSECRET", resourceCulture);
            }
        }

        internal static string ALASCP_APPSECRET
        {
            get
            {
                return ResourceManager.GetString("ALASCP_APPSECRET", resourceCulture);
            }
        }

        internal static System.Drawing.Icon app
        {
            get
            {
                object obj = ResourceManager.GetObject("app", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap bg_pdd_privacy
        {
            get
            {
                object obj = ResourceManager.GetObject("bg_pdd_privacy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap bg_popo
        {
            get
            {
                object obj = ResourceManager.GetObject("bg_popo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap bg_putin_box_top
        {
            get
            {
                object obj = ResourceManager.GetObject("bg_putin_box_top", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap bg_putin_header
        {
            get
            {
                object obj = ResourceManager.GetObject("bg_putin_header", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap bg_step_current
        {
            get
            {
                object obj = ResourceManager.GetObject("bg_step_current", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap bg_step_next
        {
            get
            {
                object obj = ResourceManager.GetObject("bg_step_next", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap bg_step_num1
        {
            get
            {
                object obj = ResourceManager.GetObject("bg_step_num1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap bg_step_num2
        {
            get
            {
                object obj = ResourceManager.GetObject("bg_step_num2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap bg_step_num3
        {
            get
            {
                object obj = ResourceManager.GetObject("bg_step_num3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap bg_step_num4
        {
            get
            {
                object obj = ResourceManager.GetObject("bg_step_num4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap bg_step_pass
        {
            get
            {
                object obj = ResourceManager.GetObject("bg_step_pass", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap bg_step_summary
        {
            get
            {
                object obj = ResourceManager.GetObject("bg_step_summary", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap bg_takeout_header
        {
            get
            {
                object obj = ResourceManager.GetObject("bg_takeout_header", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap board_body_border_bottom
        {
            get
            {
                object obj = ResourceManager.GetObject("board_body_border_bottom", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap board_body_border_left
        {
            get
            {
                object obj = ResourceManager.GetObject("board_body_border_left", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap board_body_border_right
        {
            get
            {
                object obj = ResourceManager.GetObject("board_body_border_right", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap board_head_bg
        {
            get
            {
                object obj = ResourceManager.GetObject("board_head_bg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap board_head_left
        {
            get
            {
                object obj = ResourceManager.GetObject("board_head_left", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap board_head_right
        {
            get
            {
                object obj = ResourceManager.GetObject("board_head_right", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_account_share_32
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_account_share_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_add_16
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_add_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_add16
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_add16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_card
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_card", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_clean
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_clean", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_close16
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_close16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_copy
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_copy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_dbexport
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_dbexport", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_default
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_default", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_del_16
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_del_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_delete_16
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_delete_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_diagram
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_diagram", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_edit16
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_edit16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_empty_16
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_empty_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_excel
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_excel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_exit
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_exit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_exit1
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_exit1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_export
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_export", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_font
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_font", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_font_add
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_font_add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_font_delete
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_font_delete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_help
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_help", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_help_tw
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_help_tw", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_help_video
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_help_video", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_help1
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_help1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_import
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_import", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_lock
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_lock", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_login
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_login", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_login1
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_login1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_logs32
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_logs32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_move_to_folder
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_move_to_folder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_note32_
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_note32.", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_password
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_password", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_post32
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_post32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_print
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_print", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_print16
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_print16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_printer_setting
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_printer_setting", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_Properties
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_Properties", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_receipt
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_receipt", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_Redo
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_Redo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_refresh_16
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_refresh_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_refund
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_refund", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_report32
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_report32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_revert
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_revert", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_save
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_save", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_search_16
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_search_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_search_161
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_search_161", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_security
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_security", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_setting32
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_setting32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_sort16
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_sort16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_tags
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_tags", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_takeout
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_takeout", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_template
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_template", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btnCSV32
        {
            get
            {
                object obj = ResourceManager.GetObject("btnCSV32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon CLSDFOLD
        {
            get
            {
                object obj = ResourceManager.GetObject("CLSDFOLD", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static string DES_IV
        {
            get
            {
                return ResourceManager.GetString("DES_IV", resourceCulture);
            }
        }

        internal static string DES_KEY
        {
            get
            {
                return ResourceManager.GetString("DES_KEY", resourceCulture);
            }
        }

        internal static string DOUYIN_APPSECRET
        {
            get
            {
                return ResourceManager.GetString("DOUYIN_APPSECRET", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap folder_close
        {
            get
            {
                object obj = ResourceManager.GetObject("folder_close", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap folder_open
        {
            get
            {
                object obj = ResourceManager.GetObject("folder_open", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icom_alert
        {
            get
            {
                object obj = ResourceManager.GetObject("icom_alert", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_Add
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_Add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_adduser32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_adduser32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_alibaba
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_alibaba", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_amazon
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_amazon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_ane56
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_ane56", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_arrow64
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_arrow64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_attr16
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_attr16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_barcode_24
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_barcode_24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_barcode_32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_barcode_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_barcode_disable_24
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_barcode_disable_24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_batchupdate
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_batchupdate", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_bnsy32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_bnsy32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_brand
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_brand", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_cainiao32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_cainiao32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_Cancel
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_Cancel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_Check
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_Check", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_cnd32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_cnd32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_cngg32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_cngg32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_database_table
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_database_table", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_dbkd32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_dbkd32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_DeleteRed
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_DeleteRed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_delivery_26
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_delivery_26", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_detail
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_detail", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_dewu_32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_dewu_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_dn32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_dn32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_douyin32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_douyin32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_Download
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_Download", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_edit_notes
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_edit_notes", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_empty
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_empty", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_ems
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_ems", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_express
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_express", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_expressed
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_expressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_eye16
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_eye16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_eye24
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_eye24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_eye32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_eye32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_fast
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_fast", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_fei32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_fei32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_find
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_find", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_form
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_form", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_form_audit
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_form_audit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_fwsy
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_fwsy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_gto
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_gto", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_gwenview32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_gwenview32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_Help
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_Help", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_help16
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_help16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_hoau32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_hoau32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_Home
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_Home", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_Home32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_Home32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_htky
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_htky", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_Information
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_Information", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_jdkd32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_jdkd32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_jgsd32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_jgsd32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_jiuye32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_jiuye32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_jt32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_jt32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_kuaishou32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_kuaishou32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_kysy32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_kysy32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_lb32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_lb32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_list
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_list", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_loading_16
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_loading_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_lockscreen32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_lockscreen32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_man_x16
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_man_x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_man1_x16
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_man1_x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_map_16
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_map_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_map_20
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_map_20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_map32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_map32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_money32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_money32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_more16
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_more16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_note32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_note32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_ok_16
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_ok_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_Out
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_Out", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_package32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_package32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_padtf32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_padtf32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_pdd32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_pdd32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_picture
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_picture", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_postb
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_postb", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_Previous
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_Previous", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_product
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_product", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_qfkd
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_qfkd", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_Receipted
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_Receipted", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_recycle32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_recycle32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_Redo
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_Redo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_Refresh_32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_Refresh_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_refund_agree
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_refund_agree", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_register1
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_register1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_replace32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_replace32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_restore32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_restore32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_rocket32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_rocket32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_scanner
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_scanner", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_Settings
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_Settings", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_sf32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_sf32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_shuteng32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_shuteng32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_skumode_32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_skumode_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_split_16
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_split_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_sto
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_sto", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_stop32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_stop32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_store_32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_store_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_suning321
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_suning321", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_sure32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_sure32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_switch_32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_switch_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_sxjd32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_sxjd32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_sync32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_sync32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_taobao
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_taobao", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_taote32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_taote32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_template
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_template", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_template24
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_template24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_ttkdex
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_ttkdex", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_uc
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_uc", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_uisetting
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_uisetting", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_undo
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_undo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_user_16
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_user_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_viewpic
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_viewpic", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_viewpic16
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_viewpic16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_wangwang_off
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_wangwang_off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_wangwang_on
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_wangwang_on", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_warning_16
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_warning_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_wxshop32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_wxshop32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_xfwl32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_xfwl32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_xhs_32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_xhs_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_ymdd32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_ymdd32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_yto_logo
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_yto_logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_yto32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_yto32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_yto321
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_yto321", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_yunda32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_yunda32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_yz_32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_yz_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_zhinengfahuo32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_zhinengfahuo32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_zjs
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_zjs", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_zto
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_zto", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_zykd32
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_zykd32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string JD_APPSECRET
        {
            get
            {
                return ResourceManager.GetString("JD_APPSECRET", resourceCulture);
            }
        }

        internal static string KUAISHOU_CLIENT_SECRET
        {
            get
            {
                return ResourceManager.GetString("KUAISHOU_CLIENT_SECRET", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap loading
        {
            get
            {
                object obj = ResourceManager.GetObject("loading", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon NOTE12
        {
            get
            {
                object obj = ResourceManager.GetObject("NOTE12", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static byte[] oledb_empty
        {
            get
            {
                object obj = ResourceManager.GetObject("oledb_empty", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Drawing.Bitmap op_memo_0
        {
            get
            {
                object obj = ResourceManager.GetObject("op_memo_0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap op_memo_1
        {
            get
            {
                object obj = ResourceManager.GetObject("op_memo_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap op_memo_11
        {
            get
            {
                object obj = ResourceManager.GetObject("op_memo_11", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap op_memo_2
        {
            get
            {
                object obj = ResourceManager.GetObject("op_memo_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap op_memo_3
        {
            get
            {
                object obj = ResourceManager.GetObject("op_memo_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap op_memo_4
        {
            get
            {
                object obj = ResourceManager.GetObject("op_memo_4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap op_memo_5
        {
            get
            {
                object obj = ResourceManager.GetObject("op_memo_5", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon OPENFOLD
        {
            get
            {
                object obj = ResourceManager.GetObject("OPENFOLD", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static string PDD_CLIENT_SECRET
        {
            get
            {
                return ResourceManager.GetString("PDD_CLIENT_SECRET", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap product_16
        {
            get
            {
                object obj = ResourceManager.GetObject("product_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap product_32
        {
            get
            {
                object obj = ResourceManager.GetObject("product_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap search
        {
            get
            {
                object obj = ResourceManager.GetObject("search", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string WEIDIAN_SECRET
        {
            get
            {
                return ResourceManager.GetString("WEIDIAN_SECRET", resourceCulture);
            }
        }

        internal static string XHS_CLIENT_SECRET
        {
            get
            {
                return ResourceManager.GetString("XHS_CLIENT_SECRET", resourceCulture);
            }
        }

        internal static string YOUZAN_CLIENT_SECRET
        {
            get
            {
                return ResourceManager.GetString("YOUZAN_CLIENT_SECRET", resourceCulture);
            }
        }

        internal static string ZHE800_CLIENT_SECRET
        {
            get
            {
                return ResourceManager.GetString("ZHE800_CLIENT_SECRET", resourceCulture);
            }
        }
    }
}
