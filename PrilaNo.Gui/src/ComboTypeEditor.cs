using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace PrilaNo.Gui {
	/// <summary>
	/// Drop-down property editor that lists the converter's standard values. A mouse pick closes
	/// the list, while arrow keys only move the selection.
	/// </summary>
	public class ComboTypeEditor : UITypeEditor {
		System.ComponentModel.ITypeDescriptorContext context;
		IWindowsFormsEditorService edSvc;
		bool keyChanged = false;
		#region UITypeEditor Members

		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value) {
			// Получение объекта управляющего режимом редактирования
			IWindowsFormsEditorService tempEditorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (tempEditorService == null) { return null; }
			// Сохраняем
			edSvc = tempEditorService;
			this.context = context;

			// заполняем ListBox и увеличиваем его размер в соответствии с числом элементов,
			// грубо, конечно, но, думаю, приемлемо
			ListBox listBox = new ListBox();
			listBox.BorderStyle = BorderStyle.None;
			// The context must be a PropertyBox; any other context throws InvalidCastException
			// here.
			listBox.Width = ((PropertyBox)context).Width;
			// Число элементов в списке
			int count = 0;
			foreach (object tempValue in context.PropertyDescriptor.Converter.GetStandardValues(context)) {
				listBox.Items.Add(PropertyBox.ConvertValueToString(context,tempValue));
				count++;
			}

			// The list is capped at about 1.5 times its width in rows. For example, width 150 with
			// a 15 px font allows 15 rows.
			int maxCount = (int)(listBox.Width * 1.5f / listBox.Font.GetHeight());
			if (count > maxCount && maxCount >= 1) {
				count = maxCount;
			}


			// Собственно, увеличение размера ListBox
			float maxHeight = listBox.Font.GetHeight() * (count + 0.5f);
			// Half an extra row is added so the last item is not clipped.
			listBox.Height = (int)maxHeight;

			// Определение активного в данных момент элемента списка
			listBox.SelectedItem = PropertyBox.ConvertValueToString(context);
			listBox.KeyDown += new KeyEventHandler(listBox_KeyDown);
			listBox.SelectedIndexChanged += new EventHandler(listBox_SelectedIndexChanged);
			tempEditorService.DropDownControl(listBox);
			listBox.SelectedIndexChanged -= new EventHandler(listBox_SelectedIndexChanged);
			// Closed with nothing selected (the value is not among the standard ones): the value stays.
			if (listBox.SelectedItem == null) { return value; }
			return context.PropertyDescriptor.Converter.ConvertFromString(context,listBox.SelectedItem.ToString());
		}

		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.DropDown;
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context) {
			return false;
		}

		private void listBox_KeyDown(object sender, KeyEventArgs e) {
			ListBox listBox = (ListBox)sender;
			// An arrow key that really moves the selection sets this flag, so the next
			// SelectedIndexChanged keeps the list open. At the first or last item nothing moves,
			// so no flag is set.
			if ((e.KeyCode == Keys.Up && listBox.SelectedIndex != 0) || (e.KeyCode == Keys.Down && listBox.SelectedIndex != listBox.Items.Count - 1)) {
				keyChanged = true;
			}
            if (e.KeyCode == Keys.Return) {
				listBox_SelectedIndexChanged(sender, null);
			}

			// Escape restores the original value and then closes the list.
			if (e.KeyCode == Keys.Escape) {
				listBox.SelectedItem = PropertyBox.ConvertValueToString(context);
				listBox_SelectedIndexChanged(sender, null);
			}
		}
		private void listBox_SelectedIndexChanged(object sender, System.EventArgs e) {
			// Если пользователь использовал клавиши, то
			// не закрываем выпадающий список
			if (keyChanged) {
				keyChanged = false;
				return;
			}

			// Если пользователь использовал мышь, то можно закрывать список
			if (edSvc != null) {
				edSvc.CloseDropDown();
			}
		}
		#endregion
	}
}
