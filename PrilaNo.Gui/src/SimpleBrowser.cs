/*
 * A grid browser whose column list is held on the browser, not taken from the collection. GetRows
 * returns the collection itself when it is an IList, otherwise Array<object>.Empty.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using TorteBex.Library;

namespace PrilaNo.Gui {
	public class SimpleBrowser : IGridBrowser {
		public SimpleBrowser() { }
		public SimpleBrowser(IEnumerable<IGridColumn> columns) { Columns.AddRange(columns); }
		public SimpleBrowser(params IGridColumn[] columns) { Columns.AddRange(columns); }

		public virtual IList<IGridColumn> GetColumns(object collection) { return Columns; }
		public virtual IList GetRows(object collection) { if (collection is IList) { return (IList)collection; } return Array<object>.Empty; }

		List<IGridColumn> _columns;
		public List<IGridColumn> Columns {
			get {
				// Created on first read, and again after the setter assigns null.
				if (_columns == null) { _columns = new List<IGridColumn>(); }
				return _columns;
			}
			set { _columns = value; }
		}
	}
}
