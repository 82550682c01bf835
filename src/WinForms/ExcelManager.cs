/*
 * Converts between Excel files and DataSets. ImportExcel picks a reader by extension: MyXls for
 * .xls and EPPlus for .xlsx. Each reader takes row 1 of every sheet as column names and adds one
 * DataTable per sheet that yields at least one column. The OleDb reader and writer get their
 * connection from GetConnectionString, which probes the Jet provider and then the ACE providers
 * against the file. Exports write the first table through OleDb INSERT statements, a table to CSV,
 * a DataSet to SpreadsheetML XML, or a DataSet to a binary XLS through MyXls; all methods are
 * static and share no state.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Data.OleDb;
using org.in2bits.MyXls;
using OfficeOpenXml;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// Excel导入导出管理
    /// </summary>
    public class ExcelManager
	{
		#region Excel导入管理（适用OleDB,分析XLS/XLSX）
		/// <summary>
		/// XLS/XLSX的文件导入代码，亲试可用，但使用无限制90天，所以还得重写，采用第三库来执行
		/// </summary>
		/// <param name="path">XLS文件路径</param>
		/// <returns>DataSet对象</returns>
		public static DataSet ImportExcelWithOleDb(string path)
		{
			DataSet ds = new DataSet();
			// The connection string comes from probing providers in turn, and its HDR=Yes makes
			// the provider use the first row as column names.
			OleDbConnection myConn = new OleDbConnection(GetConnectionString(path));

			try
			{
				myConn.Open();
				DataTable dbSheet = myConn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables_Info, new object[] { null, null, null, "TABLE" });

				for (int i = 0; i < dbSheet.Rows.Count; i++)
				{
					path = path.Replace("\\", "/");
					int n = path.LastIndexOf("/");
					// Worked example: "c:\data\book.xls" becomes "c:/data/book.xls", and the
					// substring drops the text up to the last slash and the final four characters,
					// giving "book". A table named "book$" (quotes removed, any letter case) is
					// then skipped.
					string DefaultSheet = path.Substring(n + 1, path.Length - n - 5).ToLower();
					if (dbSheet.Rows[i]["TABLE_NAME"].ToString().ToLower().Replace("'", "") == (DefaultSheet + '$'))
					{
						continue;
					}

					string sql = "select * from [" + dbSheet.Rows[i]["TABLE_NAME"] + "]";
					OleDbDataAdapter da = new OleDbDataAdapter(sql, myConn);
					// The table name uses the schema row index, so a skipped entry leaves a gap,
					// such as sheet0 and sheet2.
					da.Fill(ds, "sheet" + i);
				}
			}
			catch (Exception ex)
			{
				// The exception goes back to the caller; the finally block still closes and
				// disposes the connection.
				throw ex;
			}
			finally
			{
				myConn.Close();
				myConn.Dispose();
				myConn = null;
			}

			return ds;
		}
		#endregion

		#region Excel导入管理MyXls（适用MyXls）
		/// <summary>
		/// 使用一个开源MyXls读取，只能读取XLS
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static DataSet ImportExcelWithMyXls(string path)
		{
            DataSet ds = new DataSet();
			XlsDocument doc = new XlsDocument(path);
			for (int i = 0; i < doc.Workbook.Worksheets.Count; i++)
			{
				Worksheet sheet = doc.Workbook.Worksheets[i];
				// Sheets without rows are skipped.
				if (sheet.Rows.Count > 0)
				{
					DataTable dt = new System.Data.DataTable();
					// The sheet column each table column was read from.
					System.Collections.Generic.List<ushort> sheetColumns = new System.Collections.Generic.List<ushort>();
					try
					{
						// Headers come from row 1, and MyXls cell columns start at 1. Blank or
						// whitespace-only header cells get no column, and sheetColumns records
						// where each kept header was found. For example, headers in columns 1 and
						// 3 with column 2 blank give two table columns read from sheet columns 1
						// and 3.
						for (ushort j = 0; j < sheet.Rows[1].CellCount; j++)
						{
							object colon = sheet.Rows[1].GetCell((ushort)(j + 1)).Value;
							if (colon != null && colon.ToString().Trim().Length > 0)
							{
								DataColumn dc = new DataColumn(colon.ToString());
								dt.Columns.Add(dc);
								sheetColumns.Add((ushort)(j + 1));
							}
						}
					}
					catch (Exception)
					{
						// Any failure while building headers skips the whole sheet, including the
						// throw from Columns.Add when a header name repeats.
						continue;
					}
					// Data comes from sheet row j + 1; with Rows.Count = 5 this reads rows 2 to 5.
					for (ushort j = 1; j < sheet.Rows.Count; j++)
					{
						DataRow dr = dt.NewRow();
						for (ushort t = 0; t < dt.Columns.Count; t++)
						{
							try
							{
								object cell = null;
								// Table column t takes the sheet column its header came from.
								bool checkCell = sheet.Rows[(ushort)(j + 1)].CellExists(sheetColumns[t]);
								if (checkCell)
								{
									cell = sheet.Rows[(ushort)(j + 1)].CellAtCol(sheetColumns[t]).Value;
									if (cell != null)
									{
										// A double is turned into a decimal before ToString, so
										// the stored text uses decimal formatting rather than
										// double formatting.
										if (cell is Double)
										{
											cell = (decimal)((Double)cell);
										}
										// Values are stored as text. A missing or null cell stays
										// DBNull, and a failure on one cell leaves only that cell
										// empty.
										dr[t] = cell.ToString();
									}
								}
							}
							catch (Exception)
							{
							}
						}
						dt.Rows.Add(dr);
					}
					// A sheet whose header row has no non-blank cell adds no table.
					if (dt.Columns.Count > 0)
					{
						ds.Tables.Add(dt);
					}
				}
			}
			return ds;
		}
		#endregion

		#region Excel导入管理EPPlus（适用XLSX）
		/// <summary>
		/// 使用一个开源中EPPlus读取，只能读取XLSX
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static DataSet ImportExcelWithEPPlus(string path)
		{
			DataSet ds = new DataSet();

			//新建EXCEL文件流
			using (ExcelPackage package = new ExcelPackage(new System.IO.FileInfo(path)))
			{
				// Worksheets are addressed here from 1, hence Worksheets[i + 1] for loop index i.
				// A sheet with no cells has a null Dimension and is skipped.
				if (package != null)
				{
					//定位工作簿
					ExcelWorkbook workBook = package.Workbook;

					//遍历每一个表
					for (int i = 0; i < workBook.Worksheets.Count; i++)
					{
						//定位Sheet
						ExcelWorksheet workSheet = workBook.Worksheets[(i + 1)];

						//如果Excel有数据
						if (workSheet.Dimension != null)
						{
							// 读取数据字段长度
							int colCount = workSheet.Dimension.End.Column;

							if (colCount > 0)
							{
								// 定义数据源
								DataTable dt = new System.Data.DataTable();
								// The sheet column each table column was read from.
								System.Collections.Generic.List<int> sheetColumns = new System.Collections.Generic.List<int>();
								try
								{
									// 遍历表头
									for (ushort j = 0; j < colCount; j++)
									{
										// Header cells are read from row 1, with sheet column j +
										// 1 for loop index j.
										object colon = workSheet.GetValue(1, (j + 1));
										if (colon != null && colon.ToString().Trim().Length > 0)
										{
											// DataColumnCollection rejects a repeated name, so a
											// repeat gets the first number appended that no
											// column has yet, e.g. "Qty", "Qty", "Qty" become
											// "Qty", "Qty1", "Qty2".
											string name = colon.ToString();
											for (int SameNameCount = 1; GetSameNameCount(dt.Columns, colon.ToString()) > 0; SameNameCount++)
											{
												colon = name + SameNameCount.ToString();
											}

											DataColumn dc = new DataColumn(colon.ToString());
											dt.Columns.Add(dc);
											sheetColumns.Add(j + 1);
										}
									}
								}
								catch (Exception)
								{
									// Any failure while building headers skips that sheet.
									continue;
								}

								// 遍历单元格并填充数据
								if (dt.Columns.Count > 0)
								{
									// Data rows run from sheet row 2 to Dimension.End.Row. For
									// example, with End.Row = 5 this reads rows 2 to 5; with
									// End.Row = 1 no rows are read, but the table is still added
									// with its columns.
									for (int j = 1; j < workSheet.Dimension.End.Row; j++)
									{
										DataRow dr = dt.NewRow();
										for (ushort t = 0; t < dt.Columns.Count; t++)
										{
											try
											{
												object cell = workSheet.GetValue(j + 1, sheetColumns[t]);
												if (cell != null)
												{
													if (cell is Double)
													{
														cell = (decimal)((Double)cell);
													}
													// Unlike the MyXls reader, the cell value is stored
													// as an object rather than as its text. Null cells
													// stay DBNull, and a failure on one cell is ignored.
													dr[t] = cell;
												}
											}

											catch (Exception)
											{
											}
										}
										dt.Rows.Add(dr);
									}
									ds.Tables.Add(dt);
								}
							}
						}
					}
				}
			}

			return ds;
		}



		private static int GetSameNameCount(DataColumnCollection dataColumnCollection, string name)
		{
			int counter = 0;
			for (int i = 0; i < dataColumnCollection.Count; i++)
			{
				// The comparison is exact and case-sensitive, and a null name always counts zero.
				if (name != null && name.Equals(dataColumnCollection[i].ColumnName))
				{
					counter++;
				}
			}
			return counter;
		}
		#endregion

		#region Excel导入管理通用
		/// <summary>
		/// 导入EXCEL，可适用OleDB（XLS/XLSX）、MyXls（XLS）、EPPlus（XLSX）
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static DataSet ImportExcel(string path)
		{
			// The extension is lowercased before the test, so ".XLS" also works, and ".xlsx" does
			// not match ".xls". Any other extension throws.
			if (path.ToLower().EndsWith(".xls"))
			{
				return ImportExcelWithMyXls(path);
			}
			else if (path.ToLower().EndsWith(".xlsx"))
			{
				return ImportExcelWithEPPlus(path);
			}
			else
			{
				throw new Exception("不支持该文件格式");
			}
		}
		#endregion

		#region OLEDB连接 表->data集->excel
		/// <summary>   
		/// 读取EXCEL         
		/// </summary>   
		/// <param name="path">Excel文件的物理路径</param>    
		/// <param name="tableName">要读取的工作表名称</param>    
		/// <returns>数据集</returns>   
		public static DataSet ReadToDataSet(string path, string tableName)
		{
			// tableName goes inside brackets as written, such as "Sheet1$", and the result lands
			// in a DataSet table named "sheet1".
			OleDbConnection myConn = new OleDbConnection(GetConnectionString(path));//生成连接对象   
			myConn.Open();
			string sql = "";
			OleDbDataAdapter oda = null;
			DataSet ds = null;
			sql = "select * from [" + tableName + "]";
			oda = new OleDbDataAdapter(sql, myConn);
			ds = new DataSet();
			oda.Fill(ds, "sheet1");
			myConn.Close();
			myConn.Dispose();
			myConn = null;
			return ds;
		}

		/// <summary>
		/// 将数据集中的 第一表到 excel文件第 1 个工作表（第一行为列名）
		/// </summary>
		/// <param name="ds">数据集</param>
		/// <param name="saveFileName">文件的路径</param>
		public static void ExportExcelWithOleDB(DataSet ds, string saveFileName)
		{
			// Only ds.Tables[0] is written: one CREATE TABLE, then one INSERT for each row through
			// a single reused command.
			OleDbConnection myConn = new OleDbConnection(GetConnectionString(saveFileName));
			OleDbCommand myCommand = null;
			try
			{
				myConn.Open();
				StringBuilder strSQL = new StringBuilder("CREATE TABLE ");
				StringBuilder strFaindSQL = new StringBuilder("INSERT INTO ");
				StringBuilder strValueSQL = new StringBuilder("VALUES( ");

				// Worked example: a table "Orders" with an int column Id and a string column Name
				// yields "CREATE TABLE [Orders]([Id] Number,[Name] Text)" and "INSERT INTO
				// [Orders]([Id],[Name]) VALUES( ?,?)".
				strSQL.AppendFormat("[{0}](", ds.Tables[0].TableName);
				strFaindSQL.AppendFormat("[{0}](", ds.Tables[0].TableName);

				int i;
				for (i = 0; i < ds.Tables[0].Columns.Count; i++)
				{
					if (i > 0)
					{
						strSQL.Append(",");
						strFaindSQL.Append(",");
						strValueSQL.Append(",");
					}
					strSQL.AppendFormat("[{0}] {1}", ds.Tables[0].Columns[i].ColumnName, GetColumnType(ds.Tables[0].Columns[i].DataType));
					strFaindSQL.AppendFormat("[{0}]", ds.Tables[0].Columns[i].ColumnName);
					strValueSQL.Append("?");
				}
				strSQL.Append(")");
				strFaindSQL.Append(") ");
				strValueSQL.Append(")");

				Utility.WriteLine(strSQL.ToString());
				myCommand = new OleDbCommand(strSQL.ToString(), myConn);
				myCommand.ExecuteNonQuery();

				string tSQL = strFaindSQL.ToString() + strValueSQL.ToString();
				Utility.WriteLine(tSQL);

				myCommand = new OleDbCommand(tSQL, myConn);
				for (i = 0; i < ds.Tables[0].Columns.Count; i++)
				{
					// OleDb parameters bind by position to the ? marks, so the names "0", "1" and
					// so on only keep them distinct. All parameters are VarChar.
					myCommand.Parameters.Add(i.ToString(), OleDbType.VarChar);
				}
				int j;
				for (j = 0; j < ds.Tables[0].Rows.Count; j++)
				{
					for (i = 0; i < ds.Tables[0].Columns.Count; i++)
					{
						// Every value is sent as text, except DBNull, which is sent as NULL.
						myCommand.Parameters[i].Value = ds.Tables[0].Rows[j].IsNull(i) ? (object)DBNull.Value : ds.Tables[0].Rows[j][i].ToString();
					}
					myCommand.ExecuteNonQuery();
				}

			}
			catch (Exception ex)
			{
				// The exception goes back to the caller; the finally block still closes the
				// connection.
				throw ex;
			}
			finally
			{
				myConn.Close();
				myConn.Dispose();
			}
		}

		private static string GetColumnType(Type type)
		{
			if (type == null)
			{
				return ("Text");
			}
			// Double, Decimal, int, short, long and Byte map to Number. Every other type,
			// including float and a null type, maps to Text.
			if (type == typeof(Double) || type == typeof(Decimal) || type == typeof(int) || type == typeof(short) || type == typeof(long) || type == typeof(Byte))
			{
				return "Number";
			}
			else
			{
				return "Text";
			}
		}
		#endregion

		#region excel导出csv
		/// <summary>
		/// 表格导出到csv文件；给“文本”文件前加上一个制表符
		/// </summary>
		/// <param name="dt"></param>
		/// <param name="saveFileName"></param>
		public static void ExportToCSV(System.Data.DataTable dt, string saveFileName)
		{
			// An existing file is overwritten, and the text is written as UTF-8.
			using (StreamWriter writer = new System.IO.StreamWriter(saveFileName, false, Encoding.UTF8))
			{
				// 表头
				for (int i = 0; i < dt.Columns.Count; i++)
				{
					// add separator
					if (i > 0)
					{
						writer.Write(",");
					}
					writer.Write(string.Format("\"{0}\"", dt.Columns[i].ColumnName));
				}
				writer.WriteLine();
				writer.Flush();

				// 写入数值
				for (int r = 0; r < dt.Rows.Count; r++)
				{
					for (int i = 0; i < dt.Columns.Count; i++)
					{
						// add separator
						if (i > 0)
						{
							writer.Write(",");
						}

						// Only string values are quoted. Their inner quotes are doubled, and a tab
						// is placed inside the opening quote, so He said "hi" is written as a
						// quote, a tab, He said ""hi"", and a closing quote. Other values are
						// written raw, and DBNull gives an empty field.
						if (dt.Rows[r][i] is string)
						{
							writer.Write(string.Format("\"{0}\"", '\t' + dt.Rows[r][i].ToString().Replace("\"", "\"\"")));
						}
						else
						{
							writer.Write(dt.Rows[r][i].ToString());
						}
					}
					writer.WriteLine();
					writer.Flush();
				}

				writer.Close();
			}
		}

		// 获取Excel的版本，判断是否可以用OleDb导出方式导出Excel
		private static string GetConnectionString(string fileName)
		{
			// Each probe opens a real connection to the file. The Jet 4.0 string is tried first
			// and the ACE 12.0 string second.
			string connString = "Provider=Microsoft.Jet.OleDb.4.0;Data Source=" + fileName + ";Extended ProPerties=\"Excel 8.0;HDR=Yes;\"";
			if (TestConnectionString(connString))
			{
				return connString;
			}

			connString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + fileName + ";Extended ProPerties= \"Excel 12.0;HDR=Yes;\"";
			if (TestConnectionString(connString))
			{
				return connString;
			}

			// The ACE 14.0 string is returned without being tested, so a failure shows up when the
			// caller opens the connection.
			connString = "Provider=Microsoft.ACE.OLEDB.14.0;Data Source=" + fileName + ";Extended ProPerties= \"Excel 14.0;HDR=Yes;\"";
			return connString;
		}

		private static bool TestConnectionString(string connString)
		{
			OleDbConnection conn = null;
			try
			{
				conn = new OleDbConnection(connString);
				// Any exception while opening counts as a failed probe and gives false.
				conn.Open();
				return true;
			}
			catch (InvalidOperationException)
			{
				return false;
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				conn.Close();
				conn.Dispose();
			}
		}

		/// <summary>
		/// 导出到数值类型的字段的对齐是通过设置EXCEL单元格格式来实现的
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="saveFileName"></param>
		public static void ExportToXML(DataSet ds, string saveFileName, int[] columnsWidth)
		{
			// defaultColumnWidth is used for any column beyond the end of columnsWidth, or for
			// every column when columnsWidth is null.
			int rowHeight = 15;
			int defaultColumnWidth = 53;

			using (StreamWriter writer = new System.IO.StreamWriter(saveFileName, false, Encoding.UTF8))
			{
				writer.Write(@"<?xml version=""1.0""?>
<?mso-application progid=""Excel.Sheet""?>
<Workbook xmlns=""urn:schemas-microsoft-com:office:spreadsheet""
 xmlns:o=""urn:schemas-microsoft-com:office:office""
 xmlns:x=""urn:schemas-microsoft-com:office:excel""
 xmlns:ss=""urn:schemas-microsoft-com:office:spreadsheet""
 xmlns:html=""http://www.w3.org/TR/REC-html40"">
 <Styles>
  <Style ss:ID=""s62"">
   <Alignment ss:Vertical=""Center"" ss:WrapText=""1""/>
  </Style>
 </Styles>");

				for (int i = 0; i < ds.Tables.Count; i++)
				{
					// ExpandedRowCount includes the header row, so a table with 10 rows declares
					// 11.
					writer.Write(string.Format("<Worksheet ss:Name=\"{0}\"><Table ss:ExpandedColumnCount=\"{1}\" ss:ExpandedRowCount=\"{2}\" x:FullColumns=\"1\" x:FullRows=\"1\" ss:DefaultColumnWidth=\"{3}\" ss:DefaultRowHeight=\"{4}\">", ds.Tables[i].TableName, ds.Tables[i].Columns.Count, ds.Tables[i].Rows.Count + 1, defaultColumnWidth, rowHeight));

					// 指定列宽
					if (columnsWidth != null)
					{
						// Column elements apply in order, so the first width goes to the first
						// column. Every array entry is written, even when there are more entries
						// than columns.
						for (int j = 0; j < columnsWidth.Length; j++)
						{
							writer.Write(string.Format("<Column ss:AutoFitWidth=\"0\" ss:Width=\"{0}\"/>", columnsWidth[j]));
						}
					}

					#region 表头
					writer.Write(@"<Row>");
					for (int j = 0; j < ds.Tables[i].Columns.Count; j++)
					{
						// Header cells are always typed String and carry no style.
						writer.Write(string.Format("<Cell><Data ss:Type=\"String\">{0}</Data></Cell>", Utility.FormatXmlCDATA(ds.Tables[i].Columns[j].ColumnName)));
					}
					writer.Write(@"</Row>"); 
					#endregion

					#region 数据记录
					for (int j = 0; j < ds.Tables[i].Rows.Count; j++)
					{
						#region 获取一行的高度
						// The row height is the largest height any of its cells needs, never less
						// than rowHeight.
						int maxRowHeight = rowHeight;
						for (int k = 0; k < ds.Tables[i].Columns.Count; k++)
						{
							// 本单元格数值
							string val = Utility.FormatXmlCDATA(ds.Tables[i].Rows[j][k].ToString());

							// 本单元格列宽
							int iWidth = columnsWidth != null && columnsWidth.Length > k ? columnsWidth[k] : defaultColumnWidth;

							// The cell height is measured on the text after FormatXmlCDATA.
							int cellRowHeight = GetXmlRowHeight(val, iWidth, rowHeight);	// 本单元格所占行高
							if (cellRowHeight > maxRowHeight)
							{
								maxRowHeight = cellRowHeight;
							}
						}
						#endregion

						#region 写入数据记录
						StringBuilder details = new StringBuilder();
						for (int k = 0; k < ds.Tables[i].Columns.Count; k++)
						{
							string val = Utility.FormatXmlCDATA(ds.Tables[i].Rows[j][k].ToString());

							// 设置单元格对齐方式
							details.AppendFormat("<Cell ss:StyleID=\"s62\"><Data ss:Type=\"{0}\">{1}</Data></Cell>", GetXmlColumnType(ds.Tables[i].Columns[k].DataType), val);
						}

						// An explicit Height is written only when some cell needs more than one
						// line.
						if (maxRowHeight > rowHeight)
						{
							writer.Write(@"<Row ss:Height=""" + maxRowHeight + @""">");
						}
						else
						{
							writer.Write(@"<Row>");
						}
						writer.Write(details.ToString());
						writer.Write(@"</Row>");
						#endregion
					}
					#endregion

					writer.Write(@"</Table><WorksheetOptions xmlns=""urn:schemas-microsoft-com:office:excel"">
   <PageSetup>
    <Header x:Margin=""0.3""/>
    <Footer x:Margin=""0.3""/>
    <PageMargins x:Bottom=""0.75"" x:Left=""0.25"" x:Right=""0.25"" x:Top=""0.75""/>
   </PageSetup>
   <Print>
    <Gridlines/>
   </Print>
  </WorksheetOptions></Worksheet>");
				}
				writer.Write("</Workbook>");

				writer.Flush();
				writer.Close();
			}
		}

		// 获取一行的高度
		private static int GetXmlRowHeight(string val, int width, int lineHeight)
		{
			// Each line holds width / 12 characters. Worked example: 10 characters at width 53
			// give 53 / 12 = 4 per line, then (9) / 4 + 1 = 3 lines, so 3 × 15 = 45. An empty
			// string gives (-1) / 4 + 1 = 1 line.
			int lineCount = (val.Length - 1) / (width / 12) + 1;
			if (lineCount > 1)
			{
				return lineCount * lineHeight;
			}
			else
			{
				return lineHeight;
			}
		}

		/// <summary>
		/// 将数据类型转换为EXCEL支持的数据类型
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		private static string GetXmlColumnType(Type type)
		{
			if (type == null)
			{
				return ("String");
			}
			// Same mapping as GetColumnType, but non-numeric types and a null type give "String"
			// for SpreadsheetML.
			if (type == typeof(Double) || type == typeof(Decimal) || type == typeof(int) || type == typeof(short) || type == typeof(long) || type == typeof(Byte))
			{
				return "Number";
			}
			else
			{
				return "String";
			}
		}
		#endregion

		#region Excel使用MyXls导出
		/// <summary>
		/// 使用一个开源的组件 MyXls，导出XLS，分多个SHEET（MyXls支持良好，而且没有限制）
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="saveFileName"></param>
		public static void ExportExcelWithMyXls(DataSet ds, string saveFileName)
		{
			XlsDocument doc = new XlsDocument();

			doc.ForceStandardOle2Stream = true;
			XF xf = doc.NewXF();
			xf.Font.Height = 220;

			foreach (DataTable dt in ds.Tables)
			{
				// One worksheet is created per DataTable, named after its TableName.
				Worksheet sheet = doc.Workbook.Worksheets.Add(dt.TableName);
				ColumnInfo columnInfo = new ColumnInfo(doc, sheet);
				columnInfo.ColumnIndexStart = 0;

				columnInfo.ColumnIndexEnd = (ushort)dt.Columns.Count;
				columnInfo.Width = 3072;
				sheet.AddColumnInfo(columnInfo);

				//添加列名
				for (int i = 0; i < dt.Columns.Count; i++)
				{
					// Headers go in row 1 and data starts in row 2. Columns start at 1, so table
					// column j lands in sheet column j + 1.
					sheet.Cells.Add(1, i + 1, dt.Columns[i].ColumnName, xf);
				}

				//添加内容
				for (int i = 0; i < dt.Rows.Count; i++)
				{
					for (int j = 0; j < dt.Columns.Count; j++)
					{
						// DBNull values add no cell, which leaves that sheet cell empty.
						if (dt.Rows[i][j] != DBNull.Value)
						{
							sheet.Cells.Add(i + 2, j + 1, dt.Rows[i][j], xf);
						}
					}
				}
			}
			FileInfo fi = new FileInfo(saveFileName);
			doc.FileName = fi.Name;
			// The document is saved into the folder of saveFileName under its file name.
			doc.Save(fi.Directory.FullName, true);
			doc = null;
		}
		#endregion
	}
}
