/*
 * Wraps an IControlInitializing, exposes its Control as the cell's control, and passes disposal on
 * when the wrapped object implements IDisposable.
 */
using System;
using System.Windows.Forms;
using PrilaNo.Diagnostics;

namespace PrilaNo.Gui.PropertyBoxDataGrid
{
	class GridCell : IDisposable
	{
		public readonly IControlInitializing ControlInitializing;

		public GridCell(IControlInitializing initializing)
		{
			ControlInitializing = initializing;
		}

		public void Dispose()
		{
			if (ControlInitializing is IDisposable) {
				((IDisposable)ControlInitializing).Dispose();
			}
		}

		public Control CellControl
		{
			get
			{
				return ControlInitializing.Control;
			}
		}
	}
}
