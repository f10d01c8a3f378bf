/*
 * A user control that shows and edits one property value of an object; the descriptor and instance
 * are fetched anew through delegates or a fixed instance on each access, and the control passes
 * itself as ITypeDescriptorContext to converters and type editors. A timer, running only while the
 * control has a parent, checks the descriptor and value against stored copies every 443 ms. A
 * changed descriptor cancels an open editor and a changed value triggers a repaint. The editor
 * service is opened when the control is focused and closed once it is no longer active. Brushes
 * and the string format are built lazily and dropped when colours or alignment change.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using TorteBex.Library;
using PrilaNo.Gui.Internal;

namespace PrilaNo.Gui
{
	public class PropertyBox : UserControl, ITypeDescriptorContext, IServiceProvider
	{
		Brush backBrush;
		IContainer components;
		IEditorService editor;
		Brush foreBrush;
		StringFormat format;
		Pen framePen = Pens.Transparent;
		object instance;
		/// <summary>
		/// When set, Instance calls this delegate on every read; assigning Instance clears it.
		/// </summary>
		public GetInstanceHandler InstanceHandler;
		/// <summary>
		/// Set when the value changes while the editor is shown; FramePen then returns an orange
		/// pen until EndEdit clears the flag.
		/// </summary>
		bool isValueChangedOutside;
		PaintRegion paintRegion;
		public GetPropertyDescriptorHandler PropertyDescriptorHandler;
		/// <summary>
		/// Storage for the Caching checks in updateTimer_Tick, one table for the descriptor and one
		/// for the value.
		/// </summary>
		Hashtable storageDescriptor = new Hashtable();
		Hashtable storageValue = new Hashtable();
		HorizontalAlignment textAlign = HorizontalAlignment.Left;
		Timer updateTimer = new Timer();

		public PropertyBox()
		{
			InitializeComponent();
			updateTimer.Interval = 443;
			paintRegion = new PaintRegion(this);
			// With double buffering and all painting done in WM_PAINT, OnPaint redraws the whole
			// control in one pass.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
		}

		public PropertyBox(GetPropertyDescriptorHandler propertyDescriptorHandler, GetInstanceHandler instanceHandler) : this()
		{
			PropertyDescriptorHandler = propertyDescriptorHandler;
			InstanceHandler = instanceHandler;
		}

		public PropertyBox(GetPropertyDescriptorHandler propertyDescriptorHandler, object instance) : this()
		{
			PropertyDescriptorHandler = propertyDescriptorHandler;
			Instance = instance;
		}

		/// <summary>
		/// Creates the editor service with the current value, shows it and repaints; without a
		/// descriptor nothing happens.
		/// </summary>
		void BeginEdit()
		{
			if (PropertyDescriptor != null) {
				editor = new EditorService(this, PropertyDescriptor.GetValue(Instance));
				EditorService.Show();
				Invalidate();
			}
		}

		public static string ConvertValueToString(ITypeDescriptorContext context)
		{
			if (context.PropertyDescriptor != null) {
				return ConvertValueToString(context, context.PropertyDescriptor.GetValue(context.Instance));
			}
			return null;
		}

		/// <summary>
		/// The converter's string form is used when it exists; otherwise ToString is used, and a
		/// null value gives null.
		/// </summary>
		public static string ConvertValueToString(ITypeDescriptorContext context, object value)
		{
			PropertyDescriptor descriptor = context.PropertyDescriptor;
			if (descriptor != null) {
				if (descriptor.Converter != null && descriptor.Converter.CanConvertTo(typeof(string))) {
					return descriptor.Converter.ConvertToString(value);
				}
				if (value != null) {
					return value.ToString();
				}
			}
			return null;
		}

		protected override void Dispose(bool disposing)
		{
			if ((disposing && (components != null))) {
				components.Dispose();
			}
			// The timer is unhooked here as well, because ParentChanged does so only when the
			// parent is removed.
			updateTimer.Tick -= updateTimer_Tick;
			updateTimer.Stop();
			if (backBrush != null) backBrush.Dispose();
			if (foreBrush != null) foreBrush.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Unless cancelled, writes the editor's value to the property, then closes the editor.
		/// Errors are traced and shown only after closing, so the message box does not sit over an
		/// open editor.
		/// </summary>
		void EndEdit(bool isCancel)
		{
			if (EditorService != null) {
				Exception error = null;
				try {
					object result = EditorService.Value;
					if (PropertyDescriptor != null && !isCancel) {
						PropertyDescriptor.SetValue(Instance, result);
					}
				}
				catch (Exception e) {
					System.Diagnostics.Trace.WriteLine(e);
					error = e;
				}

				// Read before Close so that focus can return to the control if it was inside the
				// editor.
				bool isFocused = ContainsFocus;
				EditorService.Close();
				editor = null;
				isValueChangedOutside = false;
				if (isFocused) {
					this.Focus();
				}
				Invalidate();
				// The value that could not be written is reported once the editor is closed.
				if (error != null && !isCancel) {
					MessageBox.Show(error.Message);
				}
			}
		}

		void InitializeComponent()
		{
			this.BackColor = SystemColors.Window;
			this.ForeColor = SystemColors.WindowText;
			this.Name = "PropertyBox";
			this.Size = new Size(150, 20);
			this.ForeColorChanged += PropertyBox_ForeColorChanged;
			this.Resize += PropertyBox_Resize;
			this.FontChanged += PropertyBox_Resize;
			this.BackColorChanged += PropertyBox_BackColorChanged;
			this.ParentChanged += PropertyBox_ParentChanged;
		}

		/// <summary>
		/// ITypeDescriptorContext member that notifies no one.
		/// </summary>
		public void OnComponentChanged()
		{
		}

		/// <summary>
		/// ITypeDescriptorContext member that always answers false.
		/// </summary>
		public bool OnComponentChanging()
		{
			return false;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (PropertyDescriptor != null) {
				PaintValue(this, PropertyDescriptor.GetValue(Instance), e.Graphics);
			}
		}

		/// <summary>
		/// When the paint region asks for it, the type editor's preview is drawn in its own box.
		/// The text goes into the string region widened 2 px to the left, e.g. X=20, width 100
		/// becomes X=18, width 102. The frame comes last.
		/// </summary>
		void PaintValue(ITypeDescriptorContext context, object value, Graphics graphics)
		{
			if (paintRegion.IsPaintValue) {
				TypeEditor.PaintValue(new PaintValueEventArgs(context, value, graphics, paintRegion.RegionForPaintValue));
				graphics.DrawRectangle(Pens.Black, paintRegion.RegionForPaintValue);
			}

			Rectangle rc = paintRegion.RegionForStringValue;
			Point p = rc.Location;
			rc.Location = new Point(p.X - 2, rc.Location.Y);
			rc.Width += 2;

			DrawingHlp.PaintStringValue(new PaintValueEventArgs(context, value, graphics, rc), Format, this.Font, ForeBrush, BackBrush);
			graphics.DrawRectangle(FramePen, 0, 0, this.Width - 1, this.Height - 1);
		}

		void panel_Click(object sender, EventArgs e)
		{
			this.Focus();
		}

		void PropertyBox_BackColorChanged(object sender, EventArgs e)
		{
			// Brushes are cached; disposing and dropping the cached one makes the getter build a
			// new one in the new colour.
			if (backBrush != null) backBrush.Dispose();
			backBrush = null;
		}

		void PropertyBox_ForeColorChanged(object sender, EventArgs e)
		{
			if (foreBrush != null) foreBrush.Dispose();
			foreBrush = null;
		}

		/// <summary>
		/// The polling timer runs only while the control is hosted.
		/// </summary>
		void PropertyBox_ParentChanged(object sender, EventArgs e)
		{
			if (this.Parent != null) {
				updateTimer.Tick += updateTimer_Tick;
				updateTimer.Start();
			}
			else {
				updateTimer.Tick -= updateTimer_Tick;
				updateTimer.Stop();
			}
		}

		void PropertyBox_Resize(object sender, EventArgs e)
		{
			// The width never drops below the button's, so the button region always fits.
			if (Width < PaintRegion.RegionForButton.Width) {
				Width = PaintRegion.RegionForButton.Width;
			}
			Invalidate();
			if (EditorService != null) {
				EditorService.UpdateApperance();
			}
		}

		IContainer ITypeDescriptorContext.Container
		{
			get
			{
				return Container;
			}
		}

		/// <summary>
		/// No services are offered to type editors.
		/// </summary>
		object IServiceProvider.GetService(Type serviceType)
		{
			return null;
		}

		void updateTimer_Tick(object sender, EventArgs e)
		{
			// A new descriptor means the editor holds another property's value, so the edit is
			// cancelled and nothing is written.
			using (Caching caching = new Caching(storageDescriptor, PropertyDescriptor, "Descriptor")) {
				if (caching.IsChanged && EditorService != null) {
					EndEdit(true);
				}
			}

			// A change under a shown editor is flagged for the orange frame; with no editor and no
			// focus the control just repaints.
			using (Caching caching = new Caching(storageValue, Value, "Value")) {
				if (caching.IsChanged) {
					if (EditorService != null && IsMustShowEditor == true) {
						isValueChangedOutside = true;
						this.Invalidate();
					}
					if (EditorService == null && IsMustShowEditor == false) {
						this.Invalidate();
					}
				}
			}

			// Opens or closes the editor to match IsMustShowEditor; closing cancels when the
			// editor reports IsCanceled.
			if (PropertyDescriptor != null) {
				if (EditorService == null && IsMustShowEditor == true) {
					BeginEdit();
				}
				if (EditorService != null && IsMustShowEditor == false) {
					EndEdit(EditorService.IsCanceled);
				}
			}
		}

		Brush BackBrush
		{
			get
			{
				if (backBrush == null) {
					backBrush = new SolidBrush(BackColor);
				}
				return backBrush;
			}
		}

		public bool CanConvertValueFromString
		{
			get
			{
				return (PropertyDescriptor != null)
					&& (PropertyDescriptor.Converter != null)
					&& PropertyDescriptor.Converter.CanConvertFrom(typeof(string));
			}
		}

		public IEditorService EditorService
		{
			get
			{
				return editor;
			}
		}

		Brush ForeBrush
		{
			get
			{
				if (foreBrush == null) {
					foreBrush = new SolidBrush(ForeColor);
				}
				return foreBrush;
			}
		}

		StringFormat Format
		{
			get
			{
				if (format == null) {
					format = DrawingHlp.CreateStringFormat(DrawingHlp.ConvertToStringAlignment(textAlign),
															StringAlignment.Center,
															StringFormatFlags.NoWrap);
				}
				return format;
			}
		}

		public Pen FramePen
		{
			get
			{
				if (isValueChangedOutside && IsMustShowEditor) {
					return Pens.DarkOrange;
				}
				return framePen;
			}
			set
			{
				framePen = value;
			}
		}

		public object Instance
		{
			get
			{
				if (InstanceHandler != null) {
					return InstanceHandler();
				}
				return instance;
			}
			set
			{
				InstanceHandler = null;
				instance = value;
			}
		}

		/// <summary>
		/// With an editor open this follows the editor's IsActive; otherwise it follows the
		/// control's own focus.
		/// </summary>
		public bool IsMustShowEditor
		{
			get
			{
				if (EditorService != null) {
					return EditorService.IsActive;
				}
				return Focused;
			}
		}

		public PaintRegion PaintRegion
		{
			get
			{
				return paintRegion;
			}
		}

		public PropertyDescriptor PropertyDescriptor
		{
			get
			{
				if (PropertyDescriptorHandler != null) {
					return PropertyDescriptorHandler();					
				}
				return null;
			}
		}
		
		public HorizontalAlignment TextAlign
		{
			get
			{
				return textAlign;
			}
			set
			{
				// Clearing the cached format makes the Format getter rebuild it with the new
				// alignment.
				format = null;
				textAlign = value;
			}
		}

		/// <summary>
		/// An editor attribute on the property wins. Failing that, a ComboTypeEditor is used when
		/// the converter offers standard values and can parse strings. Otherwise there is no
		/// editor.
		/// </summary>
		public UITypeEditor TypeEditor
		{
			get
			{
				if (PropertyDescriptor != null) {
					object editor = PropertyDescriptor.GetEditor(typeof(UITypeEditor));
					if (editor is UITypeEditor) {
						return (UITypeEditor)editor;
					}
					if (PropertyDescriptor.Converter.GetStandardValuesSupported(this) && CanConvertValueFromString) {
						return new ComboTypeEditor();
					}
				}
				return null;
			}
		}

		object Value
		{
			get
			{
				if (PropertyDescriptor != null) {
					return PropertyDescriptor.GetValue(Instance);
				}
				return null;
			}
		}
	}
}
