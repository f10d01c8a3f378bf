/*
 * Exercises the property-editing controls against a Settings object that xUnit builds anew for
 * each test, starting at Count 5, Ratio 3.14159 and Mode Manual. A PropertyBox opens its text
 * editor through a timer once focused, and its drop-down and modal editor buttons write back
 * through the property descriptor. PropertyBoxDataGrid lays rows out under column headers, and
 * RoundLabel shows values rounded by FixRound. SmartCheckBox binds to bools, and the collection
 * and extended converters expand objects. Controls poll on timers that only tick while Ui.Pump
 * runs the message loop, so each polled change is followed by a pump before it is checked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PrilaNo.Gui;
using Xunit;

public class PropertyTests : IDisposable
{
	public enum Mode { Off, Manual, Auto }

	/// <summary>A modal editor that answers with its own value.</summary>
	public class NameEditor : UITypeEditor
	{
		/// <summary>
		/// The modal style is what makes the box give this property a button.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) { return UITypeEditorEditStyle.Modal; }
		/// <summary>
		/// Ignores the incoming value and answers a fixed string, which the Name check below
		/// compares against.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) { return "из диалога"; }
	}

	/// <summary>Suggests two units; any other text is allowed too.</summary>
	public class Units : StringConverter
	{
		/// <summary>
		/// GetStandardValuesExclusive is left at the TypeConverter default of false, so a value
		/// outside the list is still accepted.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) { return new StandardValuesCollection(new[] { "кг", "т" }); }
	}

	public class Settings
	{
		[TypeConverter(typeof(Units))]
		public string Unit { get; set; }
		public int Count { get; set; }
		public Mode Mode { get; set; }
		[Editor(typeof(NameEditor), typeof(UITypeEditor))]
		public string Name { get; set; }
		public double Ratio { get; set; }
		/// <summary>
		/// Read-only and derived, for example 3.14159 * 5 = 15.70795. The converter check expects
		/// it to be the one property left when filtering on ReadOnlyAttribute.Yes.
		/// </summary>
		[ReadOnly(true)]
		public double Total { get { return Ratio * Count; } }
		public bool Enabled { get; set; }
		/// <summary>
		/// Being nullable is what makes the bound SmartCheckBox three-state, with null shown as
		/// Indeterminate.
		/// </summary>
		public bool? Checked { get; set; }
	}

	readonly Settings settings = new Settings { Count = 5, Ratio = 3.14159, Mode = Mode.Manual };
	readonly List<Form> forms = new List<Form>();

	/// <summary>
	/// Closes every form that Show opened during the test.
	/// </summary>
	public void Dispose() { foreach (Form form in forms) form.Dispose(); }

	Form Show(Control control) { Form form = Ui.Show(control); forms.Add(form); return form; }

	/// <summary>
	/// PropertyDescriptorCollection's name indexer gives null for an unknown name.
	/// </summary>
	static PropertyDescriptor Property(string name) { return TypeDescriptor.GetProperties(typeof(Settings))[name]; }

	static void Press(Control control, Keys key)
	{
		// Calls the protected OnKeyDown through reflection, so the control's key handling runs
		// without a real keystroke reaching the window.
		typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new KeyEventArgs(key) });
	}

	/// <summary>Focuses the box and waits for its timer to open the editor.</summary>
	static TextBox Edit(PropertyBox box)
	{
		// Focus starts the box's timer. The 600 ms pump lets it fire and open the editor, and the
		// cast expects that editor control to be a TextBox.
		box.Focus();
		Ui.Pump(600);
		Assert.NotNull(box.EditorService);
		return (TextBox)box.EditorService.Control;
	}

	[Fact]
	public void J31_PropertyBox_edits_a_property_in_place()
	{
		PropertyBox box = new PropertyBox(() => Property("Count"), settings);
		Show(box);
		// No editor exists until the box gets focus.
		Assert.Null(box.EditorService);

		TextBox text = Edit(box);
		Assert.Equal("5", text.Text);
		text.Text = "12";
		// Return commits the text, so Count becomes 12. The Escape below discards "99", so Count
		// stays 12.
		Press(text, Keys.Return);
		Ui.Pump(600);
		Assert.Equal(12, settings.Count);

		text = Edit(box);
		text.Text = "99";
		Press(text, Keys.Escape);
		Ui.Pump(600);
		Assert.Equal(12, settings.Count);
	}

	/// <summary>Once the drop-down list shows, does with it what a user would.</summary>
	static void OnDropDown(Action<ListBox> act)
	{
		// Polls every 100 ms for a ListBox on any open form. It stops on the first hit, so act
		// runs once. It is started before the button click so that it is already waiting when the
		// list appears.
		Timer pick = new Timer { Interval = 100 };
		pick.Tick += delegate {
			ListBox list = Application.OpenForms.Cast<Form>().SelectMany(f => f.Controls.OfType<ListBox>()).FirstOrDefault();
			if (list == null) return;
			pick.Stop();
			act(list);
		};
		pick.Start();
	}

	[Fact]
	public void J31_Standard_values_drop_down_and_type_editors_get_a_button()
	{
		PropertyBox box = new PropertyBox(() => Property("Mode"), settings);
		Show(box);
		// An enum has standard values, so the box picks ComboTypeEditor for Mode.
		Assert.IsType<ComboTypeEditor>(box.TypeEditor);
		Edit(box);

		// Choosing an item in the drop-down list writes it.
		OnDropDown(list => list.SelectedItem = "Auto");
		box.Controls.OfType<Button>().Single().PerformClick();
		Ui.Pump(600);
		Assert.Equal(Mode.Auto, settings.Mode);

		// A value that is none of the standard ones stays when the list is closed with Escape.
		settings.Unit = "г";
		PropertyBox unit = new PropertyBox(() => Property("Unit"), settings);
		Show(unit);
		Edit(unit);
		OnDropDown(list => Press(list, Keys.Escape));
		unit.Controls.OfType<Button>().Single().PerformClick();
		Ui.Pump(600);
		Assert.Equal("г", settings.Unit);

		PropertyBox named = new PropertyBox(() => Property("Name"), settings);
		Show(named);
		// The Editor attribute on Name yields NameEditor rather than the combo editor.
		Assert.IsType<NameEditor>(named.TypeEditor);
		Edit(named);
		named.Controls.OfType<Button>().Single().PerformClick();
		Ui.Pump(600);
		Assert.Equal("из диалога", settings.Name);
	}

	/// <summary>
	/// Count is writable and Total is not. The grid is expected to show Count as a PropertyBox and
	/// Total as a RoundLabel.
	/// </summary>
	public class Row
	{
		public int Count { get; set; }
		public double Total { get { return Count * 1.23456; } }
	}

	/// <summary>
	/// Depth-first walk in which each child comes before its own descendants.
	/// </summary>
	static IEnumerable<Control> All(Control control)
	{
		foreach (Control child in control.Controls) {
			yield return child;
			foreach (Control grandchild in All(child)) yield return grandchild;
		}
	}

	[Fact]
	public void J32_PropertyBoxDataGrid_shows_objects_as_rows_of_cells()
	{
		List<Row> rows = new List<Row> { new Row { Count = 1 }, new Row { Count = 2 } };
		PrilaNo.Gui.PropertyBoxDataGrid.PropertyBoxDataGrid grid = new PrilaNo.Gui.PropertyBoxDataGrid.PropertyBoxDataGrid { AllowDelete = true, CellWidth = 80 };
		grid.DataSource = rows;
		Show(grid);

		// Sorted by Left, so headers[0] is the Count column and headers[1] the Total column.
		Label[] headers = All(grid).OfType<Label>().Where(l => l.Text == "Count" || l.Text == "Total").OrderBy(l => l.Left).ToArray();
		Assert.Equal(new[] { "Count", "Total" }, headers.Select(h => h.Text));
		PropertyBox[] boxes = All(grid).OfType<PropertyBox>().OrderBy(b => b.Top).ToArray();
		RoundLabel[] labels = All(grid).OfType<RoundLabel>().OrderBy(b => b.Top).ToArray();
		Assert.Equal(2, boxes.Length);
		Assert.Equal(2, labels.Length);
		Assert.All(boxes, b => Assert.Equal(headers[0].Left, b.Left));
		Assert.All(labels, l => Assert.Equal(headers[1].Left, l.Left));
		Assert.Same(rows[1], boxes[1].Instance);
		// The second row's Total is 2 * 1.23456 = 2.46912, shown to three significant digits as
		// "2.47".
		Assert.Equal("2.47", labels[1].Controls[0].Text);

		// The topmost button belongs to the first row.
		Button delete = All(grid).OfType<Button>().OrderBy(b => b.Top).First();
		delete.PerformClick();
		// Deleting removes the row from the bound list itself and disposes its box.
		Assert.Equal(new[] { 2 }, rows.Select(r => r.Count));
		Assert.Single(All(grid).OfType<PropertyBox>());
		Assert.True(boxes[0].IsDisposed);

		// The grid follows the list when its count changes.
		rows.Add(new Row { Count = 7 });
		// Nothing is raised by List.Add. The grid notices the new count only by polling while the
		// loop is pumped.
		Ui.Pump(700);
		Assert.Equal(2, All(grid).OfType<PropertyBox>().Count());
	}

	[Fact]
	public void J33_RoundLabel_shows_the_rounded_value_and_follows_it()
	{
		RoundLabel label = new RoundLabel(Property("Ratio"), settings, 50, 3);
		Show(label);
		// Three significant digits turn 3.14159 into "3.14".
		Assert.Equal("3.14", label.Controls[0].Text);
		settings.Ratio = 123456;
		Ui.Pump(200);
		// 123456 to three significant digits is 123000. The label picks it up on a timer tick.
		Assert.Equal("123000", label.Controls[0].Text);
	}

	[Fact]
	public void FixRound_keeps_significant_digits_of_negative_and_tiny_values()
	{
		// The sign is kept and the digits are counted from the first non-zero one, for example
		// -123456 to -123000 and 0.0012345 to 0.00123.
		Assert.Equal(-3.14, RoundHlp.FixRound(-3.14159, 3));
		Assert.Equal(-123000, RoundHlp.FixRound(-123456, 3));
		Assert.Equal(0.00123, RoundHlp.FixRound(0.0012345, 3));
		Assert.Equal(0, RoundHlp.FixRound(0, 3));
		Assert.Equal(0, RoundHlp.FixRound(5e-9, 3));
	}

	public class Box : SmartCheckBox
	{
		/// <summary>
		/// OnClick is protected, so this subclass exposes it to simulate a user click.
		/// </summary>
		public void ClickIt() { OnClick(EventArgs.Empty); }
	}

	[Fact]
	public void J34_SmartCheckBox_binds_a_bool_both_ways()
	{
		Box box = new Box();
		Show(box);
		box.SetPropertyDescriptorAndObject(Property("Enabled"), settings);
		// Enabled starts false, so the box starts Unchecked.
		Assert.Equal(CheckState.Unchecked, box.CheckState);
		box.ClickIt();
		Assert.True(settings.Enabled);
		settings.Enabled = false;
		Ui.Pump(300);
		Assert.Equal(CheckState.Unchecked, box.CheckState);

		Box three = new Box();
		Show(three);
		three.SetPropertyDescriptorAndObject(Property("Checked"), settings);
		Assert.True(three.ThreeState);
		Assert.Equal(CheckState.Indeterminate, three.CheckState);
		settings.Checked = true;
		Ui.Pump(300);
		Assert.Equal(CheckState.Checked, three.CheckState);
		// Count is an int, not a bool or bool?, so binding it is refused.
		Assert.Throws<ArgumentException>(() => three.SetPropertyDescriptorAndObject(Property("Count"), settings));
	}

	[Fact]
	public void J35_Converters_expand_lists_and_objects()
	{
		CollectionTypeConverter converter = new CollectionTypeConverter();
		ArrayList list = new ArrayList { "a", null, 3 };
		// The text gives the item count, here 3.
		Assert.Equal("List [3]", converter.ConvertTo(null, null, list, typeof(string)));
		PropertyDescriptorCollection items = converter.GetProperties(null, list, null);
		// One descriptor per index. Item 1 holds null, so its PropertyType falls back to object.
		Assert.Equal(new[] { "[0]", "[1]", "[2]" }, items.Cast<PropertyDescriptor>().Select(p => p.Name));
		Assert.Equal(typeof(object), items[1].PropertyType);
		Assert.Equal(3, items[2].GetValue(list));
		items[0].SetValue(list, "b");
		Assert.Equal("b", list[0]);
		// Anything that is not a list expands to no properties.
		Assert.Empty(converter.GetProperties(null, "not a list", null));

		PropertyDescriptorCollection expanded = new ExtendedConverter().GetProperties(null, settings, new Attribute[] { ReadOnlyAttribute.Yes });
		Assert.Equal("Total", expanded.Cast<PropertyDescriptor>().Single().Name);
		Assert.True(new ExtendedConverter().GetPropertiesSupported(null));

		// Reset is offered only while the value differs from its default.
		Defaulted defaulted = new Defaulted();
		// The stored 5 equals the DefaultValue of 5, so there is nothing to reset.
		Assert.False(defaulted.CanResetValue(null));
		defaulted.SetValue(null, 6);
		Assert.True(defaulted.CanResetValue(null));
		defaulted.ResetValue(null);
		Assert.Equal(5, defaulted.GetValue(null));
	}

	/// <summary>
	/// Keeps the value in its own field and ignores the component, which is why null can be passed
	/// as the component above.
	/// </summary>
	public class Defaulted : SimplePropertyDescriptor
	{
		object value = 5;
		public Defaulted() : base(typeof(object), "Value", typeof(int), new Attribute[] { new DefaultValueAttribute(5) }) { }
		public override object GetValue(object component) { return value; }
		public override void SetValue(object component, object value) { this.value = value; }
	}
}
