/*
 * A DataGrid column style that edits a cell with one hidden drop-down-list ComboBox bound to a
 * lookup table, and paints each cell as the display member whose value member equals the stored
 * value. Edit places the combo over the cell and records the row and currency manager. Commit,
 * ConcedeFocus and the combo's Leave event write the selected value back through ResetComboBox.
 * Abort hides the combo without writing. Whether an edit is open is derived from the combo's
 * visibility together with those two recorded fields.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

namespace PrilaNo.Gui
{
	public class DataGridComboBoxColumn : DataGridColumnStyle
	{
		/// <summary>
		/// Row and source of the open edit, set by ShowComboBox and cleared by ResetComboBox; -1
		/// means no row is being edited.
		/// </summary>
		CurrencyManager currencyManager;
		int editedRowNum = -1;
		/// <summary>
		/// One combo serves every cell of the column; SetDataGridInColumn hosts it among the grid's
		/// child controls.
		/// </summary>
		ComboBox myComboBoxPicker = new ComboBox();

		/// <summary>
		/// data is the lookup list, displayMember the text shown and valueMember the value stored
		/// in the cell.
		/// </summary>
		public DataGridComboBoxColumn(object data, string displayMember, string valueMember)
		{
			myComboBoxPicker.Visible = false;
			// DropDownList lets the user pick only listed entries, never type free text.
			myComboBoxPicker.DropDownStyle = ComboBoxStyle.DropDownList;

			myComboBoxPicker.DataSource = data;
			myComboBoxPicker.DisplayMember = displayMember;
			myComboBoxPicker.ValueMember = valueMember;

			// Leaving the combo commits too, so clicking elsewhere on the form keeps the choice.
			myComboBoxPicker.Leave += myComboBoxPicker_Leave;
		}

		protected override void Abort(int rowNum)
		{
			// Passing true skips the write, so the cell keeps its old value.
			ResetComboBox(true);
		}

		protected override bool Commit(CurrencyManager dataSource, int rowNum)
		{
			// The grid learns from the result whether storing worked; it is false when
			// SetColumnValueAtRow or EndCurrentEdit threw.
			return ResetComboBox();
		}

		protected override void ConcedeFocus()
		{
			ResetComboBox();
		}

		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
		{
			if (cellIsVisible && !readOnly) {
				ShowComboBox(source, rowNum, bounds);
			}
		}

		/// <summary>
		/// Linear search that expects DataSource to be a DataTable: it returns the display member
		/// of the first row whose value member equals value, else an empty string; object.Equals
		/// also matches null and boxed values.
		/// </summary>
		object GetDisplayValue(object value)
		{
			foreach(DataRow row in ((DataTable)myComboBoxPicker.DataSource).Rows) {
				if (object.Equals(row[myComboBoxPicker.ValueMember], value))
					return row[myComboBoxPicker.DisplayMember];
			}
			return "";
		}

		protected override int GetMinimumHeight()
		{
			// The 4 extra pixels match the 2-pixel inset on each side used in ShowComboBox.
			return myComboBoxPicker.PreferredHeight + 4;
		}

		protected override int GetPreferredHeight(Graphics g, object value)
		{
			return myComboBoxPicker.PreferredHeight + 4;
		}

		protected override Size GetPreferredSize(Graphics g, object value)
		{
			return new Size(100, myComboBoxPicker.PreferredHeight + 4);
		}

		void HideComboBox()
		{
			if (myComboBoxPicker.Focused) {
				DataGridTableStyle.DataGrid.Focus();
			}
			myComboBoxPicker.Visible = false;
		}

		void myComboBoxPicker_Leave(object sender, EventArgs e)
		{
			ResetComboBox();
		}

		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
		{
			Paint(g, bounds, source, rowNum, false);
		}

		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight)
		{
			Paint(g, bounds, source, rowNum, Brushes.Red, Brushes.Blue, alignToRight);
		}

		/// <summary>
		/// Text is drawn 2 px lower and 2 px shorter than the filled cell, e.g. bounds Y=40, height
		/// 20 give a text box at Y=42, height 18.
		/// </summary>
		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
		{
			Rectangle rc = bounds;
			g.FillRectangle(backBrush, rc);
			rc.Offset(0, 2);
			rc.Height -= 2;
			using (StringFormat format = new StringFormat(StringFormatFlags.LineLimit))
				g.DrawString(GetDisplayValue(GetColumnValueAtRow(source, rowNum)).ToString(), DataGridTableStyle.DataGrid.Font, foreBrush, rc, format);
		}

		bool ResetComboBox()
		{
			return ResetComboBox(false);
		}
		
		/// <summary>
		/// False when storing the selection failed.
		/// </summary>
		public bool ResetComboBox(bool isAbort)
		{
			// The write must come before HideComboBox, because isEditing depends on the combo
			// being visible; the state is cleared whether or not the write succeeded.
			bool stored = true;
			if (!isAbort) {
				if (isEditing) {
					try {
						SetColumnValueAtRow(currencyManager, editedRowNum, myComboBoxPicker.SelectedValue);
						currencyManager.EndCurrentEdit();
					}
					catch(Exception) {
						stored = false;
					}
				}
			}
			editedRowNum = -1;
			currencyManager = null;
			HideComboBox();
			return stored;
		}

		/// <summary>
		/// Moves the combo from the previous grid's controls to the new grid's; a null grid just
		/// detaches it.
		/// </summary>
		protected override void SetDataGridInColumn(DataGrid value)
		{
			base.SetDataGridInColumn(value);
			if (myComboBoxPicker.Parent != null) {
				myComboBoxPicker.Parent.Controls.Remove(myComboBoxPicker);
			}
			if (value != null) {
				value.Controls.Add(myComboBoxPicker);
			}
		}

		void ShowComboBox(CurrencyManager currencyManager, int rowNum, Rectangle bounds)
		{
			// An edit still open on another row is committed, not dropped, before the combo moves.
			if (isEditing) {
				ResetComboBox();
			}

			// Inset by 2 px per side: cell bounds (10, 20, 100, 24) give a combo at (12, 22, 96,
			// 20).
			myComboBoxPicker.Bounds = new Rectangle(bounds.X + 2, bounds.Y + 2, bounds.Width - 4, bounds.Height - 4);
			myComboBoxPicker.SelectedValue = GetColumnValueAtRow(currencyManager, rowNum);
			myComboBoxPicker.Visible = true;
			editedRowNum = rowNum;
			this.currencyManager = currencyManager;
		}

		/// <summary>
		/// True only while the combo is shown and both the row and the currency manager are set.
		/// </summary>
		bool isEditing
		{
			get
			{
				return myComboBoxPicker.Visible && editedRowNum != -1 && currencyManager != null;
			}
		}
	}
}
