/*
 * Builds one row of a PropertyBoxDataGrid: one cell per property descriptor, each holding a
 * control made by the grid, plus an optional red delete button with a tooltip. Setting Instance
 * pushes the new object into every cell's initializer in descriptor order. The cell list therefore
 * has to match the descriptor collection in length and order. Dispose releases the cells and the
 * button.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrilaNo.Diagnostics;

namespace PrilaNo.Gui.PropertyBoxDataGrid
{
	internal class GridRow:IDisposable
	{
		int cellWidth;
		Button delete;
		PropertyBoxDataGrid grid;
		object instance;
		PropertyDescriptorCollection properties;
		int valuableDigits;

		ArrayList cells = new ArrayList();
		public GridRow(PropertyBoxDataGrid grid, PropertyDescriptorCollection props, ArrayList columns, int cellWidth
			, int valuableDigits, bool allowDelete, int delButtonWidth)
		{
			this.grid = grid;
			properties = props;
			this.cellWidth = cellWidth;
			this.valuableDigits = valuableDigits;
			// Without allowDelete, the button stays null, which Dispose checks for.
			if (allowDelete)
			{
				delete = new Button();
				delete.Width = delButtonWidth;
				delete.Text = "X";
				delete.TextAlign = ContentAlignment.MiddleCenter;
				delete.ForeColor = Color.Red;
				grid.tip.SetToolTip(delete, "Удалить запись");
			}
			// The cells are created in descriptor order; the Instance setter depends on this when
			// it pairs them by index.
			foreach (PropertyDescriptor descriptor in properties)
			{
				GridCell cell = new GridCell(grid.CreateControl(descriptor));
				cells.Add(cell);
			}
		}
		public void Dispose()
		{
			foreach(IDisposable disp in cells)
				disp.Dispose();
			if (DeleteButton != null)
				DeleteButton.Dispose();
		}
		public ICollection Cells
		{
			get
			{
				return cells;
			}
		}
		public int CellWidth
		{
			get
			{
				return this.cellWidth;
			}
		}
		public Button DeleteButton
		{
			get
			{
				return delete;
			}
		}
		
		public object Instance
		{
			get
			{
				return this.instance;
			}
			set
			{
				instance = value;
				int i = 0;
				// Cell i receives descriptor i together with the new object, so each control shows
				// its own property of that object.
				foreach (PropertyDescriptor descriptor in properties)
				{
					GridCell cell = (GridCell)cells[i]; 
					cell.ControlInitializing.Init(descriptor, value);
					i++;
				}
			}
		}

		public GridCell this[int i]
		{
			get
			{
				return (GridCell)cells[i];
			}
		}
	}
}
