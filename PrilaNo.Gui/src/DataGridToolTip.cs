/*
 * Shows a DataGrid column's header text as a tooltip while the mouse is over that header. Every
 * hover and mouse move hit-tests the current cursor position and resets the tooltip text on the
 * whole grid. Anywhere other than a header the text is empty, which hides the tooltip.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace PrilaNo.Gui
{
	public class DataGridToolTip
	{
		private System.Windows.Forms.ToolTip toolTip = new ToolTip();
        private DataGrid dataGrid;

        public DataGridToolTip(DataGrid dataGrid)
        {
            this.dataGrid = dataGrid;
            this.dataGrid.MouseHover += new EventHandler(dataGrid_MouseHover);
            this.dataGrid.MouseMove += new MouseEventHandler(dataGrid_MouseMove);

            // Delays are in milliseconds: the tooltip appears almost at once and stays for five
            // seconds. ShowAlways lets it show even when the form is not active.
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 10;
            toolTip.ReshowDelay = 10;
            toolTip.ShowAlways = true;
        }

        private void UpdateToolTip()
        {
            toolTip.SetToolTip(dataGrid, GetTooltipText());
        }

        private void dataGrid_MouseHover(object sender, System.EventArgs e)
        {
            UpdateToolTip();
        }

        private void dataGrid_MouseMove(object sender, MouseEventArgs e)
        {
            UpdateToolTip();
        }

		string GetTooltipText()
		{
            // Uses Control.MousePosition converted to grid client coordinates rather than event
            // arguments, so both handlers share this method.
            DataGrid.HitTestInfo hit = dataGrid.HitTest(dataGrid.PointToClient(Control.MousePosition));
            if (hit.Type != DataGrid.HitTestType.ColumnHeader)
            {
                return "";
            }
		    try
            {
                // Resolves the style the grid is currently showing, then indexes its column styles
                // by the hit column. Any failure, such as an index out of range, is traced and
                // yields no tooltip.
                return DataGridStyles.GetGridStyle(dataGrid).GridColumnStyles[hit.Column].HeaderText;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
                return "";
            }
		}
    }
}
