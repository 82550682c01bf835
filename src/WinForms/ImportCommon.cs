using System;
using System.Data;
using System.Collections.Generic;
namespace Evmenia.DranoNo.Windows.WinForms
{
	#region 导入字段
		/// <summary>
		/// 导入字段
		/// </summary>
		public class ImportField
		{
			/// <summary>
			/// 字段名
			/// </summary>
			string name;
			/// <summary>
			/// 字段名
			/// </summary>
			public string Name
			{
				get
				{
					return name;
				}
				set
				{
					name = value;
				}
			}

			/// <summary>
			/// 标题
			/// </summary>
			string caption;
			/// <summary>
			/// 标题
			/// </summary>
			public string Caption
			{
				get
				{
					return caption;
				}
				set
				{
					caption = value;
				}
			}

			/// <summary>
			/// 必要字段
			/// </summary>
			bool mustRequest = false;
			/// <summary>
			/// 必要字段
			/// </summary>
			public bool MustRequest
			{
				get
				{
					return mustRequest;
				}
				set
				{
					mustRequest = value;
				}
			}

			/// <summary>
      /// 初始化字段
      /// </summary>
      public ImportField(){}
      /// <summary>
      /// 指定名称、标题 初始化字段
      /// </summary>
      /// <param name="nameAndCaption">名称和标题</param>
      /// <param name="mustRequest">必须字段</param>
      public ImportField(string nameAndCaption, bool mustRequest)
			{
        // One string serves as both the field name and its display caption, for columns whose name
        // and title match.
        this.Name = nameAndCaption;
        this.Caption = nameAndCaption;
        this.MustRequest = mustRequest;
			}
      /// <summary>
      /// 指定名称、标题 初始化字段
      /// </summary>
      /// <param name="name">名称</param>
      /// <param name="caption">标题</param>
      public ImportField(string name, string caption)
      {
        // MustRequest is not set here, so it stays false and the field is optional.
        this.Name = name;
        this.Caption = caption;
      }
      /// <summary>
      /// 指定名称、标题 初始化字段
      /// </summary>
      /// <param name="name">名称</param>
      /// <param name="caption">标题</param>
      /// <param name="mustRequest">必须字段</param>
      public ImportField(string name, string caption, bool mustRequest)
			{
				this.Name = name;
				this.Caption = caption;
				this.MustRequest = mustRequest;
			}
		}
	#endregion

		#region 导入事件参数
		/// <summary>
		/// 导入事件参数
		/// </summary>
		public class ImportEventArgs : EventArgs
		{
			/// <summary>
			/// 错误
			/// </summary>
			private bool hadError = true;
			/// <summary>
			/// 错误
			/// </summary>
			public bool IsError
			{
				// Defaults to true, so a fresh instance reports an error until a handler
				// explicitly sets IsError to false.
				get
				{
					return hadError;
				}
        set 
        {
          hadError = value;
        }
			}
      /// <summary>
      /// 错误信息
      /// </summary>
      private string errorMsg;
      /// <summary>
      /// 错误信息
      /// </summary>
      public string ErrorMsg
      {
        get
        {
          return errorMsg;
        }
        set
        {
          errorMsg = value;
        }
      }
			/// <summary>
			/// 返回结果
			/// </summary>
			private object result;
			/// <summary>
			/// 返回结果
			/// </summary>
			public object Result
			{
				get
				{
					return result;
				}
				set
				{
					result = value;
				}
			}

			/// <summary>
			/// 行
			/// </summary>
			private DataRow dataRow;
			/// <summary>
			/// 行
			/// </summary>
			public  DataRow DataRow
			{
				get
				{
					return dataRow;
				}
				set
				{
					dataRow = value;
				}
			}

			/// <summary>
			/// 行索引
			/// </summary>
			private int rowIndex = -1;
			/// <summary>
			/// 行索引
			/// </summary>
			public int RowIndex
			{
				get
				{
					// -1 is the default and means no row position has been assigned.
					return rowIndex;
				}
				set
				{
					rowIndex = value;
				}
			}

			/// <summary>
			/// 扩展行
			/// </summary>
			private List<ImportEventArgs> expandRowsArgs = new List<ImportEventArgs>();
			/// <summary>
			/// 扩展行
			/// </summary>
			public List<ImportEventArgs> OtherRowsArgs
			{
				get
				{
					// Starts as an empty list so callers can add without a null check. Assigning
					// null through the setter makes this return null.
					return expandRowsArgs;
				}
				set
				{
					expandRowsArgs = value;
				}
			}
			/// <summary>
			/// 构造函数
			/// </summary>
			public ImportEventArgs()
			{
			}
		}
		#endregion

		#region 导入完成事件参数
		/// <summary>
		/// Overall result of an import run. Total and Success start at 0 and are set by whoever
		/// raises the event.
		/// </summary>
		public class ImportCompletedEventArgs : EventArgs
		{
			/// <summary>
			/// 总数
			/// </summary>
			private int total;
			/// <summary>
			/// 总数
			/// </summary>
			public int Total
			{
				get
				{
					return total;
				}
				set
				{
					total = value;
				}
			}

			/// <summary>
			/// 成功数
			/// </summary>
			private int success;
			/// <summary>
			/// 成功数
			/// </summary>
			public int Success
			{
				get
				{
					return success;
				}
				set
				{
					success = value;
				}
			}

      /// <summary>
      /// 指示是否关闭对话框
      /// </summary>
      private bool closeDialog = true;

      /// <summary>
      /// 指示是否关闭对话框
      /// </summary>
      public bool CloseDialog
      {
        get
        {
          // Defaults to true, so the dialog closes after import unless a handler sets this to
          // false.
          return closeDialog;
        }
        set
        {
          closeDialog = value;
        }
      }
			/// <summary>
			/// 构造函数
			/// </summary>
			public ImportCompletedEventArgs()
			{
			}
		}
		#endregion
  }
