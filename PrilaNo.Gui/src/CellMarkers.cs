/*
 * Adds per-cell back color, font color and tooltip to a DataGridView bound through a
 * DataGridViewSynchronizer. Each Support method subscribes an anonymous CellFormatting handler. On
 * every formatted cell, the handler looks up a named extension on the synchronizer's column and
 * calls it with the row object. It then writes the result into the cell's style or tooltip. The
 * single-argument overloads take the grid from sync.GridView and forward to the two-argument
 * forms.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using TorteBex.Library;

namespace PrilaNo.Gui
{
    public class CellMarkers
    {
        public static void SupportBackColor(DataGridViewSynchronizer sync)
        {
            SupportBackColor(sync, sync.GridView);        
        }
        
        [Obsolete("Используйте метод с одним параметром")]
        public static void SupportBackColor(DataGridViewSynchronizer sync, DataGridView gridView)
        {
            // Each call adds another handler, so calling this twice runs the lookup twice for
            // every cell.
            gridView.CellFormatting +=
                delegate(object sender, DataGridViewCellFormattingEventArgs e)
                {
                    IGridColumn column = sync.GetColumnAt(e.ColumnIndex);

                    // The "CellsBackColor" extension may hold a Color getter or a Color? getter; a
                    // plain Color getter is tried first and ends the handler.
                    Getter<Color, object> backGetter = column.GetExtended("CellsBackColor") as Getter<Color, object>;
                    if (backGetter != null)
                    {
                        e.CellStyle.BackColor = backGetter(sync.GetRowAt(e.RowIndex));
                        return;
                    }

                    Getter<Color?, object> nullableBackGetter = column.GetExtended("CellsBackColor") as Getter<Color?, object>;
                    if (nullableBackGetter != null)
                    {
                        Color? color = nullableBackGetter(sync.GetRowAt(e.RowIndex));

                        // A null result leaves the back color the grid would use anyway.
                        if (color.HasValue)
                            e.CellStyle.BackColor = color.Value;
                    }
                };
        }

        public static void SupportFontColor(DataGridViewSynchronizer sync)
        {
            SupportFontColor(sync, sync.GridView);
        }

        [Obsolete("Используйте метод с одним параметром")]
        public static void SupportFontColor(DataGridViewSynchronizer sync, DataGridView gridView)
        {
            gridView.CellFormatting +=
                delegate(object sender, DataGridViewCellFormattingEventArgs e)
                {
                    IGridColumn column = sync.GetColumnAt(e.ColumnIndex);

                    // Same two-step lookup as for back color, using the "CellsFontColor" extension
                    // and ForeColor.
                    Getter<Color, object> fontGetter = column.GetExtended("CellsFontColor") as Getter<Color, object>;
                    if (fontGetter != null)
                    {
                        e.CellStyle.ForeColor = fontGetter(sync.GetRowAt(e.RowIndex));
                        return;
                    }

                    Getter<Color?, object> nullableFontGetter = column.GetExtended("CellsFontColor") as Getter<Color?, object>;
                    if (nullableFontGetter != null)
                    {
                        Color? color = nullableFontGetter(sync.GetRowAt(e.RowIndex));

                        // A null result keeps the default fore color.
                        if (color.HasValue)
                            e.CellStyle.ForeColor = color.Value;
                    }
                };
        }

        public static void SupportToolTip(DataGridViewSynchronizer sync)
        {
            SupportToolTip(sync, sync.GridView);
        }

        [Obsolete("Используйте метод с одним параметром")]
        public static void SupportToolTip(DataGridViewSynchronizer sync, DataGridView gridView)
        {
            gridView.CellFormatting +=
                delegate(object sender, DataGridViewCellFormattingEventArgs e)
                {
                    // Unlike the color handlers, this uses a direct cast. An extension of another
                    // type throws InvalidCastException instead of being skipped, while a missing
                    // (null) extension does nothing.
                    Getter<string, object> toolTipGetter = (Getter<string, object>)sync.GetColumnAt(e.ColumnIndex).GetExtended("CellsToolTip");

                    // The tooltip is written to the cell itself, since the formatting style
                    // carries no tooltip text.
                    if (toolTipGetter != null)
                        gridView.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = toolTipGetter(sync.GetRowAt(e.RowIndex));

                };

        }
    }
}
