/*
 * One column of the property-box grid. It owns a left-docked header label that shows the
 * property's display name and uses its description as a tooltip, plus a borderless splitter. Width
 * and HeaderHeight are public fields copied from the constructor arguments for the owning grid's
 * layout. Dispose releases both controls, so the column must be disposed even after they are
 * removed from their parent.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace PrilaNo.Gui.PropertyBoxDataGrid
{
    internal class GridColumn : IDisposable
    {
        private Label header = new Label ();
        private string headerText;
        public int HeaderHeight;
        public int Width;
        private Splitter split = new Splitter();

        public GridColumn (PropertyDescriptor descriptor, int width, int headerHeight, ToolTip tip)
        {
            // Set the header properties
			header.Width = width;
            // Label height matches the header height given by the grid, so all headers line up.
            header.Height = headerHeight;
            headerText = descriptor.DisplayName;
            header.Text = headerText;
            header.TextAlign = ContentAlignment.MiddleCenter;

            // Left docking lets consecutive headers and splitters stack from left to right in
            // their parent.
            header.Dock = System.Windows.Forms.DockStyle.Left;
            header.BorderStyle = BorderStyle.None;
            this.Width = width;
            this.HeaderHeight = headerHeight;

            split.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // The ToolTip is shared and owned by the caller; this column only registers its header
            // with it.
            tip.SetToolTip (header, descriptor.Description);
        }

        public void Dispose ()
        {
            split.Dispose ();
            header.Dispose ();
        }

        public Label Header
        {
            get
            {
                return header;
            }
        }

        public Splitter SplitCtl
        {
            get
            {
                return split;
            }
        }
    }
}
