/*
 * Edits a PropertyBox value in place with a borderless TextBox laid over the box's string region.
 * When the box's TypeEditor has an edit style other than None, a button over the button region
 * runs that editor instead. The class also acts as the IWindowsFormsEditorService that the editor
 * receives, so editors can open drop-downs in a ShamForm below the box, or dialogs. IsActive,
 * IsCanceled and Value report the outcome: Enter commits, Escape cancels, and a type-editor result
 * takes the place of the text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using PrilaNo.Gui.Internal;

namespace PrilaNo.Gui
{
	/// <summary>
	/// Сервис лигитимного IEditorService, который позволяет разместить
	/// произвольный Control
	/// </summary>
	public class EditorService : IEditorService, IWindowsFormsEditorService, IServiceProvider
	{
		bool isClosed;
		bool isClosedDropDown;
		/// <summary>
		/// The edit starts as canceled. Typing any text or pressing Enter clears this, so an
		/// untouched edit reports IsCanceled.
		/// </summary>
		bool isCanceled = true;
		bool isDialog = false;
		object value;
		object formValue;

		TextBox textBox = new TextBox ();
		Button button;
		PropertyBox box;
				
		public EditorService (PropertyBox box, object value)
		{
			this.box = box;
			this.value = value;
			// The text box is read-only when the box cannot turn a string back into a value. Value
			// then returns the original value.
			if (!box.CanConvertValueFromString)
				textBox.ReadOnly = true;

			if (box.TypeEditor != null && box.TypeEditor.GetEditStyle (box) != UITypeEditorEditStyle.None)
			{
				button = new Button ();
			}

		}

		/// <summary>
		/// Each number is followed by a single space, so {1, 2} gives "1 2 " and an empty array
		/// gives "".
		/// </summary>
		public static string ArrayToString (int [] array)
		{
			string result = "";
			foreach (int i in array)
			{
				result = result + i.ToString() + " ";
			}
			return result;
		}

		private void button_Click (object sender, EventArgs e)
		{
			isDialog = true;
			// EditValue runs the type editor synchronously and passes this object as the service
			// provider. The editor's result replaces the text, and isClosed makes IsActive false.
			this.formValue = box.TypeEditor.EditValue (box, this, this.value);
			isClosed = true;
		}


		#region IEditorService
 
        void button_Paint (object sender, PaintEventArgs e)
        {
            // The button width is split into 7 steps, and three squares are drawn at steps 1, 3
            // and 5. For a width of 22, step is 3, so 3-pixel squares sit at x = 4, 10 and 16,
            // with y = Height - 6.
            float step = (button.Width - 1) / 7F;

            for (int i = 0; i < 3; i++)
            {
                e.Graphics.FillRectangle(Brushes.Black, (int)(1F + step * (i * 2 + 1)), button.Height - (int)(2.2F * step), (int)step, (int)step);
            }
        }

		void button_Resize (object sender, EventArgs e)
		{
			// The dot positions depend on the width, so the button is repainted whenever it is
			// resized.
			button.Invalidate();
		}
		protected void Control_KeyDown (object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				isClosed = true;
				isCanceled = false;
			}
			if (e.KeyCode == Keys.Escape)
			{
				isClosed = true;
				isCanceled = true;
			}
		}

		/// <summary>
		/// Close the editor service
		/// </summary>
		public void Close()
		{
			if (textBox != null)
			{
				box.Controls.Remove(textBox);
				Control.KeyDown -= new KeyEventHandler(Control_KeyDown);
				box.KeyDown -= new KeyEventHandler(Control_KeyDown);
				textBox.Dispose();

			}
			if (button != null)
			{
				button.Click -= new EventHandler(button_Click);
				box.Controls.Remove(button);
				button.Dispose();
			}
			this.isClosed = true;
		}

		public void CloseDropDown()
		{
			this.isClosedDropDown = true;
		}

		public void DropDownControl(Control control)
		{
			ShamForm form = new ShamForm(control);

			form.Show();
			control.Focus();

			SetFormDimensions(form);
			// Messages are pumped by hand until the editor closes, CloseDropDown is called, focus
			// leaves the drop-down form, or that form is disposed. Sleep(1) keeps the loop from
			// spinning at full CPU.
			while (!this.isClosed && !this.isClosedDropDown && form.ContainsFocus && !form.IsDisposed)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(1);
			}
			form.RemoveControl(control);
			if (form != null && !form.IsDisposed)
			{
				form.Close();
			}
		}

		public object GetService(Type serviceType)
		{
			// Every service type resolves to this object, including the IWindowsFormsEditorService
			// that type editors ask for.
			return this;
		}

		private void SetControlDimensions(Control control, Rectangle bounds)
		{
			control.Bounds = bounds;

			// A control shorter than its region, such as a single-line TextBox, is centred
			// vertically. For example, a region 24 high with a control 18 high gives delta 3.
			if (control.Height < bounds.Height)
			{
				int delta = (bounds.Height - control.Height)/2;
				control.Location = new Point(control.Bounds.Left, control.Bounds.Y + delta);
				control.Width -= 1;
			}
		}
 
		private void SetFormDimensions(Form form)
		{
			Point location = box.PointToScreen(box.ClientRectangle.Location);
			// The drop-down or dialog is right-aligned with the box and placed just below it on
			// screen.
			form.Location = new Point(location.X + box.Width - form.Width, location.Y + box.Height);
		}

		public void Show()
		{
			UpdateApperance();

			if (textBox != null)
			{
				textBox.Text = PropertyBox.ConvertValueToString (box, value);
				textBox.BorderStyle = BorderStyle.None;
				textBox.TextChanged += new EventHandler(textBox_TextChanged);
                Control.KeyDown += new KeyEventHandler(Control_KeyDown);
                box.Controls.Add(textBox);
				textBox.Focus();
			}

			if (button != null)
			{
				button.BackColor = SystemColors.Control;
				button.TextAlign = ContentAlignment.BottomCenter;
				box.Controls.Add(button);
				button.BringToFront();
				button.Click += new EventHandler(button_Click);
				button.Paint += new PaintEventHandler(button_Paint);
				button.Resize += new EventHandler(button_Resize);
			}
		}

		public DialogResult ShowDialog(Form dialog)
		{
			SetFormDimensions(dialog);
			return dialog.ShowDialog();
		}

		private void textBox_TextChanged(object sender, EventArgs e)
		{
			isCanceled = false;
		}

		public void UpdateApperance()
		{
			if (textBox != null)
			{
				textBox.Font = box.Font;
				textBox.BackColor = box.BackColor;
				textBox.ForeColor = box.ForeColor;
				textBox.TextAlign = box.TextAlign;
				SetControlDimensions(textBox, box.PaintRegion.RegionForStringValue);
			}

			if (button != null)
			{
				button.Bounds = box.PaintRegion.RegionForButton;
			}
		}

		public Control Control
		{
			get { return this.textBox; }
		}

		public bool IsActive
		{
			get 
			{
				if (isClosed) return false;
				// While a type editor is running, the edit stays active even though the box has
				// lost focus.
				return isDialog || box.ContainsFocus; 
			}
		}

	public bool IsCanceled
	{
		get 
		{ 
			if (this.isDialog) return false;
			return this.isCanceled;
		}
	}
		/// <summary>
		/// Read the value from the different editor types
		/// </summary>
		public object Value
		{
			get 
			{
				if (isDialog) return this.formValue;
				// The text is converted through the property's TypeConverter only when the text
				// box is editable and a descriptor exists.
				if (!this.textBox.ReadOnly && box.PropertyDescriptor != null)
				{
					return box.PropertyDescriptor.Converter.ConvertFromString(textBox.Text);
				}
				return this.value;
			}
		}

		#endregion
	}
}
