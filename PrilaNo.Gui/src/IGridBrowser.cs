/*
 * Gives the list of columns and the list of rows for a data collection.
 */
using System.Collections.Generic;
using System.Collections;

namespace PrilaNo.Gui {
	public interface IGridBrowser {
		IList<IGridColumn> GetColumns(object collection);
		IList GetRows(object collection);
	}
}
