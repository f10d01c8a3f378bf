/*
 * A DataGrid column style that paints each cell's value as text. While a cell is being edited, it
 * lays one shared DateTimePicker over it. Edit loads the picker from the row value. Commit writes
 * back the picker value, or DBNull when it is unchecked. Abort restores the picker from the text
 * saved at Edit. The editing flag ties these together: Commit writes only after Edit and before
 * EndEdit or ConcedeFocus clears it. Non-null values pass through text, so they must turn into
 * strings that DateTime.Parse accepts in the current culture.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace PrilaNo.Gui.Temp
{
    public class DataGridDateTimePickerColumn : DataGridColumnStyle
    {
        /// <summary>
        /// When set, painted dates earlier than now are drawn with a red brush.
        /// </summary>
        private bool _redIfInPast;
        /// <summary>
        /// True from Edit until EndEdit or ConcedeFocus. While false, Commit only hides the picker
        /// and reports success.
        /// </summary>
        private bool editing;
        /// <summary>
        /// Text of the row value when editing began, which RollBack uses on Abort.
        /// </summary>
        private string originalText;
        /// <summary>
        /// One picker serves all rows. SetDataGridInColumn places it among the grid's controls, and
        /// it stays hidden outside editing.
        /// </summary>
        private DateTimePicker picker;

        public DataGridDateTimePickerColumn()
            : this(false, false)
        {
        }

        public DataGridDateTimePickerColumn(bool checkBox)
            : this(checkBox, false)
        {
        }

        public DataGridDateTimePickerColumn(bool checkBox, bool redIfInPast)
        {
            this.picker = new DateTimePicker();
            this.picker.Visible = false;
            this.picker.ShowCheckBox = checkBox;
            // Short format shows only the date part. When the checkbox is shown, unchecking it is
            // how a user stores DBNull.
            this.picker.Format = DateTimePickerFormat.Short;
            this.RedIfInPast = redIfInPast;
        }

        protected override void Abort(int row)
        {
            // Abort runs in this order: restore the picker's value, hide it, then clear editing
            // and repaint.
            this.RollBack();
            this.HideDatePicker();
            this.EndEdit();
        }

        protected override bool Commit(CurrencyManager cm, int row)
        {
            // The picker is hidden before anything is written, even when no edit is active.
            this.HideDatePicker();
            if (this.editing)
            {
                try
                {
                    if (this.picker.Checked)
                    {
                        this.SetColumnValueAtRow(cm, row, this.picker.Value);
                    }
                    else
                    {
                        // An unchecked picker stores DBNull, which GetText later paints as
                        // NullText.
                        this.SetColumnValueAtRow(cm, row, DBNull.Value);
                    }
                }
                catch
                {
                    // A rejected write returns false and skips EndEdit, so editing stays set.
                    return false;
                }
                this.EndEdit();
            }
            return true;
        }

        protected override void ConcedeFocus()
        {
            // Dropping focus ends the edit without writing the picker value.
            this.editing = false;
            this.HideDatePicker();
        }

        protected override void Edit(CurrencyManager cm, int row, Rectangle rect, bool readOnly, string text, bool visible)
        {
            // The same row value is read again as input below; this copy is kept only for
            // RollBack.
            this.originalText = this.GetText(this.GetColumnValueAtRow(cm, row));
            Rectangle bounds = rect;
            this.picker.Bounds = rect;
            this.picker.Visible = visible;
            string input = this.GetText(this.GetColumnValueAtRow(cm, row));
            // Empty text comes from a null value and leaves the picker holding whatever it had
            // before.
            if (input.Length != 0)
            {
                // Only NullText unchecks the picker. Any other text must parse as a date in the
                // current culture.
                if (input == this.NullText)
                {
                    this.picker.Checked = false;
                }
                else
                {
                    this.picker.Checked = true;
                    this.picker.Value = DateTime.Parse(input);
                }
            }
            if (this.picker.Visible)
            {
                // Repaints the cell area the picker now covers.
                this.DataGridTableStyle.DataGrid.Invalidate(bounds);
            }
            // A read-only column shows the picker but disabled; an editable one enables it again.
            this.picker.Enabled = !this.ReadOnly;
            this.editing = true;
        }

        public void EndEdit()
        {
            this.editing = false;
            // Public, so outside code can also end an edit; it repaints the column as well.
            this.Invalidate();
        }

        protected override int GetMinimumHeight()
        {
            return 0;
        }

        protected override int GetPreferredHeight(Graphics g, object o)
        {
            return 0;
        }

        protected override Size GetPreferredSize(Graphics g, object o)
        {
            return new Size(0, 0);
        }

        /// <summary>
        /// DBNull maps to NullText, null to the empty string, and anything else to ToString. Every
        /// Parse call in this class reads text produced here.
        /// </summary>
        private string GetText(object o)
        {
            if (o == DBNull.Value)
            {
                return this.NullText;
            }
            if (o != null)
            {
                return o.ToString();
            }
            return string.Empty;
        }

        private void HideDatePicker()
        {
            // Focus moves to the grid first when the picker has it, so focus is not left on a
            // hidden control.
            if (this.picker.Focused)
            {
                this.DataGridTableStyle.DataGrid.Focus();
            }
            this.picker.Visible = false;
        }

        protected override void Paint(Graphics g, Rectangle rect, CurrencyManager cm, int row)
        {
            // The shorter Paint overloads supply left-to-right alignment and then the table
            // style's colours.
            this.Paint(g, rect, cm, row, false);
        }

        protected override void Paint(Graphics g, Rectangle rect, CurrencyManager cm, int row, bool alignToRight)
        {
            string text = this.GetText(this.GetColumnValueAtRow(cm, row));
            this.PaintText(g, rect, text, alignToRight);
        }

        protected override void Paint(Graphics g, Rectangle rect, CurrencyManager cm, int row, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            string text = this.GetText(this.GetColumnValueAtRow(cm, row));
            this.PaintText(g, rect, text, backBrush, foreBrush, alignToRight);
        }

        protected virtual void PaintText(Graphics g, Rectangle rect, string text, bool alignToRight)
        {
            // These brushes come from the table style's colours and are disposed once the text is
            // drawn.
            using (Brush backBrush = new SolidBrush(this.DataGridTableStyle.BackColor))
            using (Brush foreBrush = new SolidBrush(this.DataGridTableStyle.ForeColor))
                this.PaintText(g, rect, text, backBrush, foreBrush, alignToRight);
        }

        protected virtual void PaintText(Graphics g, Rectangle rect, string text, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            StringFormat format = new StringFormat();
            if (alignToRight)
            {
                format.FormatFlags = StringFormatFlags.DirectionRightToLeft;
            }
            // The column's Alignment maps onto the StringFormat alignment; right-to-left only adds
            // a direction flag.
            switch (this.Alignment)
            {
                case HorizontalAlignment.Left:
                    format.Alignment = StringAlignment.Near;
                    break;

                case HorizontalAlignment.Right:
                    format.Alignment = StringAlignment.Far;
                    break;

                case HorizontalAlignment.Center:
                    format.Alignment = StringAlignment.Center;
                    break;
            }
            // NoWrap keeps the text on one line inside the cell.
            format.FormatFlags |= StringFormatFlags.NoWrap;
            // Cells showing NullText or nothing are never red. Other text is parsed back to a date
            // and compared with DateTime.Now. A date-only value for today is midnight, which is
            // earlier than Now, so today's dates paint red too.
            if (this.RedIfInPast && (text != this.NullText) && (text.Length != 0) && (DateTime.Parse(text) < DateTime.Now))
            {
                // Only the local brush is swapped. The shared Brushes.Red is not disposed here.
                foreBrush = Brushes.Red;
            }
            g.FillRectangle(backBrush, rect);
            g.DrawString(text, this.DataGridTableStyle.DataGrid.Font, foreBrush, rect, format);
            format.Dispose();
        }

        /// <summary>
        /// Puts the picker back to the value it showed when editing began; an empty text (null
        /// value) left it unchanged.
        /// </summary>
        private void RollBack()
        {
            if (this.originalText == this.NullText)
            {
                this.picker.Checked = false;
            }
            else if (this.originalText.Length != 0)
            {
                this.picker.Value = DateTime.Parse(this.originalText);
            }
        }

        protected override void SetDataGridInColumn(DataGrid dg)
        {
            base.SetDataGridInColumn(dg);
            // The picker follows the column: it is removed from any other parent and added to the
            // new grid's controls. A null grid only removes it.
            if ((this.picker.Parent != dg) && (this.picker.Parent != null))
            {
                this.picker.Parent.Controls.Remove(this.picker);
            }
            if (dg != null)
            {
                dg.Controls.Add(this.picker);
            }
        }

        protected override void UpdateUI(CurrencyManager cm, int row, string text)
        {
            // The picker takes the row's stored value, as Edit gives it: NullText unchecks it and
            // an empty text leaves it. The text argument only decides whether to update.
            string s = this.GetText(this.GetColumnValueAtRow(cm, row));
            // A null text skips the update entirely.
            if (text != null)
            {
                if (s == this.NullText)
                {
                    this.picker.Checked = false;
                }
                else if (s.Length != 0)
                {
                    DateTime dateTime = DateTime.Parse(s);
                    this.picker.Value = dateTime;
                }
            }
        }

        private int DataGridTableGridLineWidth
        {
            get
            {
                // 1 for solid grid lines, 0 for any other style.
                if (this.DataGridTableStyle.GridLineStyle != DataGridLineStyle.Solid)
                {
                    return 0;
                }
                return 1;
            }
        }

        /// <summary>
        /// Setting this changes only later painting; it does not trigger a repaint.
        /// </summary>
        public bool RedIfInPast
        {
            get { return this._redIfInPast; }
            set { this._redIfInPast = value; }
        }

        /// <summary>
        /// Passes straight through to the shared picker, so it applies to editing in every row.
        /// </summary>
        public bool ShowCheckBox
        {
            get
            {
                return this.picker.ShowCheckBox;
            }
            set
            {
                this.picker.ShowCheckBox = value;
            }
        }
    }
}
