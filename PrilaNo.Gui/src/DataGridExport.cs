/*
 * Writes the columns and rows of a grid to a file as tab-separated text, as HTML, or as HTML with
 * Excel workbook markup. Each overload that takes a DataGridViewSynchronizer calls its DataLink
 * once and asks its Browser for that link's columns and rows. It then hands them to the overload
 * that takes columns and rows. All HTML output, the Excel variant included, ends in one private
 * method that turns the font size into a style string and writes an h5 title and a table. Every
 * format skips null columns and numbers SimpleNumberColumn cells from 1 by row position.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using TorteBex.Library;

namespace PrilaNo.Gui {
	public class DataGridExport {
		#region CSV
		// экспорт в файл
		static public void ExportToCSV(string fileName, DataGridViewSynchronizer sync) {
			// DataLink is read once, so the columns and the rows come from the same object.
			object dataLink = sync.DataLink();

			IGridBrowser browser = sync.Browser;
			IList<IGridColumn> columns = browser.GetColumns(dataLink);
			IList rows = browser.GetRows(dataLink);
			// Only this CSV path turns slashes in the name into dots, e.g. "out/a.csv" becomes
			// "out.a.csv".
			ExportToCSV(fileName.Replace('/', '.'), columns, rows);
		}

		static public void ExportToCSV(string fileName, IEnumerable<IGridColumn> columns, IEnumerable rows) {
			// Overwrites any existing file and writes UTF-16 text.
			using (StreamWriter textWriter = new StreamWriter(fileName, false, System.Text.Encoding.Unicode)) {
				StringBuilder line = new StringBuilder();
				foreach (IGridColumn column in columns) {
					// A null column takes no place, as in the grid.
					if (column == null) continue;
					// The header uses the raw Name, not DisplayName, and every field, the last one
					// included, ends with a tab.
					line.Append(String.Format("{0}\t", column.Name));
				}
				textWriter.WriteLine(line.ToString());
				// Row numbers start at 1 and grow by one per row, whatever the row holds.
				int index = 1;
				foreach (object row in rows) {
					// line
					line = new StringBuilder();
					foreach (IGridColumn column in columns) {
						if (column == null) continue;
						object value;
						if (column is SimpleNumberColumn) {
							value = index;
						}
						else {
							value = column.GetValue(row);
						}
						// Null becomes an empty field; other values go out through ToString as
						// they are.
						line.Append(String.Format("{0}\t", value == null ? "" : value.ToString()));
					}
					index++;
					textWriter.WriteLine(line.ToString());
				}
			}
		}

		#endregion
		#region ExcelML
		static public void ExportToExcelML(string fileName, DataGridViewSynchronizer sync) {
			// Excel output without a title still writes an empty h5 heading.
			ExportToExcelML(fileName, "", sync);
		}

		static public void ExportToExcelML(string fileName, IEnumerable<IGridColumn> columns, IEnumerable rows) {
			ExportToExcelML(fileName, "", columns, rows);
		}

		static public void ExportToExcelML(string fileName, string title, DataGridViewSynchronizer sync) {
			object dataLink = sync.DataLink();

			IGridBrowser browser = sync.Browser;
			IList<IGridColumn> columns = browser.GetColumns(dataLink);
			IList rows = browser.GetRows(dataLink);
			ExportToExcelML(fileName, title, columns, rows);
		}

		static public void ExportToExcelML(string fileName, string title, IEnumerable<IGridColumn> columns, IEnumerable rows) {
			using (XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.Unicode)) {
				writer.Formatting = Formatting.Indented;
				// The root html element takes the HTML 4 namespace as its default and declares the
				// x prefix used by the Excel elements below.
				writer.WriteStartElement("html", "http://www.w3.org/TR/REC-html40");

				writer.WriteAttributeString("xmlns", "x", null, "urn:schemas-microsoft-com:office:excel");
				#region head
				writer.WriteStartElement("head");

				// These three meta tags give the content type and name Excel as the program and
				// generator of the page.
				writer.WriteStartElement("meta");
				writer.WriteAttributeString("http-equiv", "Content-Type");
				writer.WriteAttributeString("content", "text/html; charset=unicode");
				writer.WriteEndElement();

				writer.WriteStartElement("meta");
				writer.WriteAttributeString("name", "ProgId");
				writer.WriteAttributeString("content", "Excel.Sheet");
				writer.WriteEndElement();

				writer.WriteStartElement("meta");
				writer.WriteAttributeString("name", "Generator");
				writer.WriteAttributeString("content", "Microsoft Excel 10");
				writer.WriteEndElement();

				// The conditional-comment markers around the xml block are written as they are.
				writer.WriteRaw("<!--[if gte mso 9]>");

				writer.WriteStartElement("xml");
				writer.WriteStartElement("x:ExcelWorkbook");
				writer.WriteStartElement("x:ExcelWorksheets");
				writer.WriteStartElement("x:ExcelWorksheet");
				// The sheet is named after the file without folder and extension, e.g.
				// "out/report.xls" gives "report".
				writer.WriteElementString("x:Name", Path.GetFileNameWithoutExtension(fileName));
				writer.WriteStartElement("x:WorksheetOptions");
				writer.WriteElementString("x:ProtectScenarios", "False");
				// These five closes end WorksheetOptions, ExcelWorksheet, ExcelWorksheets,
				// ExcelWorkbook and xml, in that order, before the end marker.
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();

				writer.WriteRaw("<![endif]-->");

				// Closes head; the h5 and table then follow directly under html, with no body
				// element.
				writer.WriteEndElement();
				#endregion
				// The numeric font size 14 takes the int overload, which writes "font-size:14pt".
				ExportToHTML(writer, 14, title, columns, rows);
				writer.WriteEndElement();
			}
		}
		#endregion
		#region HTML
		static public void ExportToHTML(string fileName, DataGridViewSynchronizer sync) {
			// These are the defaults used by the shorter HTML overloads: an xx-small font and an
			// empty title.
			ExportToHTML(fileName, HtmlFontSize.xx_small, "", sync);
		}
		static public void ExportToHTML(string fileName, IEnumerable<IGridColumn> columns, IEnumerable rows) {
			ExportToHTML(fileName, HtmlFontSize.xx_small, "", columns, rows);
		}
		static public void ExportToHTML(string fileName, string title, DataGridViewSynchronizer sync) {
			ExportToHTML(fileName, HtmlFontSize.xx_small, title, sync);
		}
	/// <summary>
	/// Writes into an already open writer with a 10pt font and no title.
	/// </summary>
	static private void ExportToHTML(XmlTextWriter writer, IEnumerable<IGridColumn> columns, IEnumerable rows) {
			ExportToHTML(writer, 10, "", columns, rows);
		}
	static public void ExportToHTML(string fileName, HtmlFontSize fontSize, string title, DataGridViewSynchronizer sync) {
			object dataLink = sync.DataLink();

			IGridBrowser browser = sync.Browser;
			IList<IGridColumn> columns = browser.GetColumns(dataLink);
			IList rows = browser.GetRows(dataLink);
			ExportToHTML(fileName, fontSize, title, columns, rows);

    }
		static public void ExportToHTML(string fileName, int fontSize, string title, DataGridViewSynchronizer sync) {
			object dataLink = sync.DataLink();

			IGridBrowser browser = sync.Browser;
			IList<IGridColumn> columns = browser.GetColumns(dataLink);
			IList rows = browser.GetRows(dataLink);
			ExportToHTML(fileName, fontSize, title, columns, rows);

    }

		static public void ExportToHTML(string fileName, string title, IEnumerable<IGridColumn> columns, IEnumerable rows) {
			ExportToHTML(fileName, HtmlFontSize.xx_small, title, columns, rows);
		}
		/// <summary>
		/// Indexed by the HtmlFontSize value, so its order must match the enum: medium is 4 and
		/// gives "medium".
		/// </summary>
		static string[] htmlFontSize = { "xx-small", "x-small", "small", "smaller", "medium", "large", "larger", "x-large", "xx-large" };
		static public void ExportToHTML(string fileName, HtmlFontSize fontSize, string title, IEnumerable<IGridColumn> columns, IEnumerable rows) {
			using (XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.Unicode)) {
				writer.WriteStartElement("html");
				writer.WriteStartElement("body");
				// A head with a title is written only for a non-empty title, and it is opened
				// inside body, after body's start tag.
				if (title != null && title != "") {
					writer.WriteStartElement("head");
					writer.WriteElementString("title", title);
					writer.WriteEndElement();
				}
				// The title is also passed on, where it becomes the h5 heading.
				ExportToHTML(writer, fontSize, title, columns, rows);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}
		static public void ExportToHTML(string fileName, int fontSize, string title, IEnumerable<IGridColumn> columns, IEnumerable rows) {
			using (XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.Unicode)) {
				writer.WriteStartElement("html");
				writer.WriteStartElement("body");
				if (title != null && title != "") {
					writer.WriteStartElement("head");
					writer.WriteElementString("title", title);
					writer.WriteEndElement();
				}
				ExportToHTML(writer, fontSize, title, columns, rows);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}
	static private void ExportToHTML(XmlTextWriter writer, HtmlFontSize fontSize, string title, IEnumerable<IGridColumn> columns, IEnumerable rows) {
			// E.g. HtmlFontSize.large gives "font-size:large".
			string fontSizeAttributeValue = String.Format("font-size:{0}", htmlFontSize[(int)fontSize]);
			ExportToHTML(writer, fontSizeAttributeValue, title, columns, rows);
		}
		static private void ExportToHTML(XmlTextWriter writer, int fontSize, string title, IEnumerable<IGridColumn> columns, IEnumerable rows) {
			// E.g. 14 gives "font-size:14pt", the size the Excel export uses.
			string fontSizeAttributeValue = String.Format("font-size:{0}pt",fontSize);
			ExportToHTML(writer, fontSizeAttributeValue, title, columns, rows);
		}
		static private void ExportToHTML(XmlTextWriter writer, string fontSizeAttributeValue, string title, IEnumerable<IGridColumn> columns, IEnumerable rows) {
			// Set here as well, so every path into this method gets indented output.
			writer.Formatting = Formatting.Indented;
			writer.WriteElementString("h5", title);

			writer.WriteStartElement("table");
			// E.g. xx_small gives the style "font-size:xx-small;border-collapse:collapse".
			writer.WriteAttributeString("style", fontSizeAttributeValue + ";border-collapse:collapse");
			writer.WriteAttributeString("bordercolor", "#aaaaaa");
			writer.WriteAttributeString("border", "true");

			// The header row has one centred cell per non-null column.
			writer.WriteStartElement("tr");
			writer.WriteAttributeString("align", "center");
			writer.WriteAttributeString("valign", "middle");

			foreach (IGridColumn column in columns) {
				// A null column takes no place, as in the grid.
				if (column == null) continue;
				// 1. имя колоноки получаем из колонки
				string columnName = column.Name;
				// 2. применяем его настройку, если они есть
				object ext = column.GetExtended("DisplayName");
				// Only a string DisplayName is used; a value of any other type leaves the column's
				// Name.
				if (ext != null && ext is string) {
					columnName = (string)ext;
				}
				writer.WriteElementString("td", columnName);
			}
			writer.WriteEndElement();

			int index = 1;
			foreach (object row in rows) {
				#region line
				writer.WriteStartElement("tr");
				writer.WriteAttributeString("align", "left");
				writer.WriteAttributeString("valign", "middle");

				// Declared once per row and overwritten for each cell.
				object value;
				object vBackColor, vFontColor;
				foreach (IGridColumn column in columns) {
					if (column == null) continue;
					if (column is SimpleNumberColumn) {
						value = index;
					}
					else {
						value = column.GetValue(row);
					}
					writer.WriteStartElement("td");
					// Each non-null column must give an Alignment of this enum, because the cast
					// unboxes it. NotSet leaves the row's left and middle alignment.
					DataGridViewContentAlignment alignment = (DataGridViewContentAlignment)column.GetExtended("Alignment");
					if (alignment != DataGridViewContentAlignment.NotSet) {
						string vHorizontal = "";
						string vVertical = "";
						// Maps each of the nine positions to valign and align, e.g. BottomRight
						// gives valign bottom and align right.
						switch (alignment) {
							case System.Windows.Forms.DataGridViewContentAlignment.TopLeft:
								vHorizontal = "left";
								vVertical = "top";
								break;
							case System.Windows.Forms.DataGridViewContentAlignment.TopCenter:
								vHorizontal = "center";
								vVertical = "top";
								break;
							case System.Windows.Forms.DataGridViewContentAlignment.TopRight:
								vHorizontal = "right";
								vVertical = "top";
								break;
							case System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft:
								vHorizontal = "left";
								vVertical = "middle";
								break;
							case System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter:
								vHorizontal = "center";
								vVertical = "middle";
								break;
							case System.Windows.Forms.DataGridViewContentAlignment.MiddleRight:
								vHorizontal = "right";
								vVertical = "middle";
								break;
							case System.Windows.Forms.DataGridViewContentAlignment.BottomLeft:
								vHorizontal = "left";
								vVertical = "bottom";
								break;
							case System.Windows.Forms.DataGridViewContentAlignment.BottomCenter:
								vHorizontal = "center";
								vVertical = "bottom";
								break;
							case System.Windows.Forms.DataGridViewContentAlignment.BottomRight:
								vHorizontal = "right";
								vVertical = "bottom";
								break;
						}
						writer.WriteAttributeString("valign", vVertical);
						writer.WriteAttributeString("align", vHorizontal);
					}
					List<string> styles = new List<string>();
					vBackColor = column.GetExtended("CellsBackColor");
					// A colour setting is a per-row delegate, either Getter<Color, object> or
					// Getter<Color?, object>, and is called with the row. Other types and a null
					// result add no style.
					if (vBackColor != null) {
						Color? color = null;
						if (vBackColor is Getter<Color, object>) {
							color = ((Getter<Color, object>)vBackColor)(row);
						}
						if (vBackColor is Getter<Color?, object>) {
							color = ((Getter<Color?, object>)vBackColor)(row);
						}
						if (color.HasValue) {
							// A known name such as "Red", or otherwise "#RRGGBB".
							styles.Add(String.Format("background-color:{0}", ColorTranslator.ToHtml(color.Value)));
						}
					}
					vFontColor = column.GetExtended("CellsFontColor");
					if (vFontColor != null) {
						Color? color = null;
						if (vFontColor is Getter<Color, object>) {
							color = ((Getter<Color, object>)vFontColor)(row);
						}
						if (vFontColor is Getter<Color?, object>) {
							color = ((Getter<Color?, object>)vFontColor)(row);
						}
						if (color.HasValue) {
							styles.Add(String.Format("color:{0}", ColorTranslator.ToHtml(color.Value)));
						}
					}
					// Both colours go into the cell's one style attribute.
					if (styles.Count > 0) {
						// E.g. with both colours set this writes
						// "background-color:Red;color:White".
						writer.WriteAttributeString("style", String.Join(";", styles.ToArray()));
					}
					// A Format setting is wrapped into a composite format, e.g. "N2" gives
					// "{0:N2}", which turns 3.14159 into 3.14.
					string format = (string)column.GetExtended("Format");
					string stringFormat = "{0}";
					if (format != null) {
						stringFormat = "{0:" + format + "}";
					}
					//
					// Формируем текст в ячейке
					//
					if (value == null || value is DBNull) {
						// Null, DBNull and empty strings give a non-breaking space, so the cell is
						// not empty.
						writer.WriteRaw("&nbsp;");
					}
					else if (value is Image) {
						// These attributes come before any content, because attributes can only be
						// written while the start tag is still open.
						writer.WriteAttributeString("valign", "middle");
						writer.WriteAttributeString("align", "center");
						// The image is saved as PNG in memory and embedded as a base64 data URI in
						// an object element.
						MemoryStream stream = new MemoryStream();
						(value as Image).Save(stream, ImageFormat.Png);
						value = Convert.ToBase64String(stream.ToArray());
						writer.WriteRaw(String.Format("<object data=\"data:image/png;base64,{0}\" type=\"image/png\"></object>", value));
					}
					else if (value is string) {
						string s = value as string;
						if (s == String.Empty) {
							writer.WriteRaw("&nbsp;");
						}
						else {
							// A string is not IFormattable, so String.Format ignores a format such
							// as "N2" for it.
							writer.WriteValue(String.Format(stringFormat, s));
						}
					}
					else {
						// WriteValue escapes markup characters, unlike the WriteRaw calls above.
						writer.WriteValue(String.Format(stringFormat, value));
					}
					writer.WriteEndElement();
				}
				index++;
				writer.WriteEndElement();
				#endregion
			}
			// Closes the table; the caller closes the html or body elements around it.
			writer.WriteEndElement();
		}
		#endregion
	}
}
