/*
 * Custom-paints one DataGrid text column. A read-only column always gets the configured read-only
 * background. A cell's text gets the alert brush when its row has a true boolean in a companion
 * column named "Alert" plus this column's mapping name. Everything else is drawn by the base
 * column style.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System;
using System.Data;

namespace PrilaNo.Gui
{
    public class ColouredColumnStyle : DataGridTextBoxColumn
    {
        /// <summary>
        /// Returns true only when the companion column exists and holds a boolean true. A missing
        /// column, DBNull or a non-boolean value counts as no alert. Any exception is traced and
        /// also treated as no alert, so painting never fails on this check.
        /// </summary>
        private bool IsAlertValue(DataRowView rowView, string columnName)
        {
            try
            {
                if (rowView.Row.Table.Columns.Contains(columnName))
                {
                    if (!(rowView[columnName] is bool))
                    {
                        return false;
                    }
                    if ((bool)rowView[columnName])
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
                return false;
            }
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            if (ReadOnly)
            {
                backBrush = ColorsConfig.Current.ReadOnlyBrush;
            }
            DataRowView rowView = (DataRowView) source.List[rowNum];
            // For a column mapped to "Price", the row is checked for a true value in "AlertPrice".
            if (IsAlertValue(rowView, "Alert" + MappingName))
            {
                foreBrush = ColorsConfig.Current.AlertBrush;
            }
            base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
        }
    }
}
