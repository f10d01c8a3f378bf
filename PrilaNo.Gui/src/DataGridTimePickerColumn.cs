using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace PrilaNo.Gui
{
    /// <summary>
    /// A column for the legacy DataGrid that shows dates as text and edits them with one shared
    /// DateTimePicker moved from cell to cell.
    /// </summary>
    public class DataGridTimePickerColumn : DataGridColumnStyle
    {   
        // The control to host in the grid.
        private DateTimePicker myDateTimePicker = new DateTimePicker();
        private CurrencyManager currencyManager;
        private int editedRowNum = -1;

        /// <summary>
        /// Флаг показывает, что в этот момент отображается DateTimePicker
        /// </summary>
        private bool isEditing
        {
            get
            {
                // Editing needs all three together: the picker visible, a row recorded and a
                // currency manager held.
                return myDateTimePicker.Visible && editedRowNum != -1 && currencyManager != null;
            }
        }

        public DataGridTimePickerColumn()
            : base()
        {            
            // Hide the control.
            myDateTimePicker.Visible = false;
            // Add a handler for the Leave event.
            myDateTimePicker.Leave += new EventHandler(myDatePicker_Leave);            
        }
        /// <summary>
        /// Abort drops the picker value without writing it to the row.
        /// </summary>
        protected override void Abort(int rowNum)
        {
            ResetDatePicker(true);
        }

        /// <summary>
        /// Commit writes the picker value through ResetDatePicker and reports whether the write
        /// succeeded.
        /// </summary>
        protected override bool Commit(CurrencyManager dataSource, int rowNum)
        {
            return ResetDatePicker();
        }

        protected override void ConcedeFocus()
        {
            ResetDatePicker();
        }

        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
        {
            // Only show the control if it is visible.
            if (cellIsVisible && !readOnly)
                ShowDatePicker(source, rowNum, bounds);
        }

        protected override int GetMinimumHeight()
        {
            // Specify a minimum height.            
            return myDateTimePicker.PreferredHeight + 4;
        }

        protected override int GetPreferredHeight(Graphics g, object value)
        {
            // Just use the standard height.
            return myDateTimePicker.PreferredHeight + 4;
        }

        protected override Size GetPreferredSize(Graphics g, object value)
        {
            return new Size(100, myDateTimePicker.PreferredHeight + 4);
        }

        private void HideDatePicker()
        {
            // Focus goes back to the grid before hiding, so that focus is not left on a hidden
            // control.
            if (myDateTimePicker.Focused)
                this.DataGridTableStyle.DataGrid.Focus();

            myDateTimePicker.Visible = false;            
        }

        private void myDatePicker_Leave(object sender, EventArgs e)
        {
            ResetDatePicker();// Commit the text in the control to the column.
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
        {
            Paint(g, bounds, source, rowNum, false);
        }
        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight)
        {
            // With no brushes given, cells are painted with a red background and blue text.
            Paint(g, bounds, source, rowNum, Brushes.Red, Brushes.Blue, alignToRight);
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {            
            Rectangle dateTimeBounds = bounds;

            // Fill the background.
            g.FillRectangle(backBrush, dateTimeBounds);

            // Adjust the bounds for the text.
            dateTimeBounds.Offset(0, 2);
            // The text area is moved down 2 pixels and shortened by the same amount, so it stays
            // inside the cell.
            dateTimeBounds.Height -= 2;

            // Draw the text.
            object value = GetColumnValueAtRow(source, rowNum);
            // Values that are not DateTime, such as DBNull, leave the cell with only its
            // background.
            if (value is DateTime)
                g.DrawString(((DateTime)value).ToString("d"), DataGridTableStyle.DataGrid.Font, foreBrush, dateTimeBounds);            
        }

        private bool ResetDatePicker()
        {
            return ResetDatePicker(false);
        }

        /// <summary>
        /// False when storing the picked value failed.
        /// </summary>
        public bool ResetDatePicker(bool isAbort)
        {
            bool stored = true;
            // Store the selected value in the column.
            if (!isAbort && isEditing)
            {
                try
                {
                    // An error from storing or ending the edit makes the result false.
                    SetColumnValueAtRow(currencyManager, editedRowNum, myDateTimePicker.Value);
                    currencyManager.EndCurrentEdit();
                }
                catch (Exception)
                {
                    stored = false;
                }
            }

            // State is cleared even on abort or failure, so isEditing is false afterwards.
            editedRowNum = -1;

            currencyManager = null;

            HideDatePicker();
            return stored;
        }
        protected override void SetDataGridInColumn(DataGrid value)
        {
            base.SetDataGridInColumn(value);
            // Add the DateTimePicker to the DataGrid control.
            // Ensure that it is parented only once. (If it already has a parent, it won't be added).
            if (myDateTimePicker.Parent != null)
            {
                // The picker is moved off any earlier grid so that only one grid ever owns it.
                myDateTimePicker.Parent.Controls.Remove(myDateTimePicker);
            }

            // задаем формат
            myDateTimePicker.Format = DateTimePickerFormat.Custom;
            // The editor always shows day.month.year, while painting uses the current culture's
            // short date.
            myDateTimePicker.CustomFormat = "dd.MM.yyyy";

            if (value != null)
            {                
                value.Controls.Add(myDateTimePicker);
            }
        }
      
        private void ShowDatePicker(CurrencyManager currencyManager, int rowNum, Rectangle bounds)
        {
            // Reset UI.
            if (isEditing)
                // Call ResetDatePicker to save any pending data before moving the control
                // to a new cell.
                ResetDatePicker();
              
            // Place the control.      
            myDateTimePicker.Bounds = new Rectangle(bounds.X + 2, bounds.Y + 2, bounds.Width - 4, bounds.Height - 4);
            // устанавливаем текущую дату
            DateTime startDate = DateTime.Today;
            // Empty or non-date cells open on today's date.
            object value = GetColumnValueAtRow(currencyManager, rowNum);
            if (value is DateTime)
                startDate = (DateTime)value;

            // The value is clamped to the picker's range, because setting a Value outside it
            // throws.
            if (startDate < DateTimePicker.MinDateTime)
                startDate = DateTimePicker.MinDateTime;

            if (startDate > DateTimePicker.MaxDateTime)
                startDate = DateTimePicker.MaxDateTime;

            myDateTimePicker.Value = startDate;
            // Display the control.
            myDateTimePicker.Visible = true;
            // Row and manager are stored last, so isEditing turns true only once the picker is
            // placed.
            editedRowNum = rowNum;
            this.currencyManager = currencyManager;
        }        
    }
}
