/*
 * Exercises window-level helpers on real forms, driven by Ui.Pump or SpinWait. NamedPanel and
 * ListBoxSynchronizer poll getters on a timer, and ClickOnceIcon mirrors a ClickOnceHlp state in a
 * status label. ScreenShot draws into a captured bitmap, SplashShower and FormHlp.FormCreator work
 * across threads, and the layout helpers restore cursor, layout and splitter state. Forms made on
 * the test thread go into the forms list, so Dispose closes them. Forms opened on other threads
 * are closed through Invoke on their own thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using Timer = System.Windows.Forms.Timer;
using System.Windows.Forms;
using PrilaNo.Gui;
using TorteBex.Library;
using Xunit;

public class WindowTests : IDisposable
{
	readonly List<Form> forms = new List<Form>();

	public void Dispose() { foreach (Form form in forms) form.Dispose(); }

	Form Show(Control control) { Form form = Ui.Show(control); forms.Add(form); return form; }

	[Fact]
	public void J37_NamedPanel_follows_its_caption_body_and_icon()
	{
		string caption = "Журнал";
		Control body = new TextBox();
		Image icon = new Bitmap(16, 16);
		int iconReads = 0;
		// The getters read captured locals, so reassigning those locals later is what the panel
		// picks up on its next poll. iconReads counts polls.
		NamedPanel panel = new NamedPanel { GetCaption = () => caption, GetControl = () => body, GetIcon = () => { iconReads++; return icon; } };
		Show(panel);
		Ui.Pump(300);
		Control title = panel.Controls.Find("Caption_Label", true).Single();
		Control iconLabel = panel.Controls.Find("titleIcon", true).Single();
		// The title is shown with a leading space.
		Assert.Equal(" Журнал", title.Text);
		Assert.Same(panel.Controls[0], body.Parent);
		// With an icon the icon label is 20 wide, and once the getter answers null it shrinks to
		// 0.
		Assert.Equal(20, iconLabel.Width);

		caption = "Свойства";
		Control other = new Label();
		body = other;
		icon = null;
		Ui.Pump(300);
		Assert.Equal(" Свойства", title.Text);
		Assert.Same(panel.Controls[0], other.Parent);
		// The old TextBox body has been taken out of the panel.
		Assert.DoesNotContain(panel.Controls[0].Controls.Cast<Control>(), c => c is TextBox && c != title);
		Assert.Equal(0, iconLabel.Width);

		panel.Caption = "Задано";
		Ui.Pump(300);
		Assert.Equal(" Задано", title.Text);

		// A disposed panel polls no more.
		panel.Dispose();
		// If iconReads stays the same across the pump, no timer ran after Dispose.
		int reads = iconReads;
		Ui.Pump(300);
		Assert.Equal(reads, iconReads);
	}

	[Fact]
	public void J38_ClickOnceIcon_shows_the_update_state()
	{
		// The states are set directly on the helper, so no real deployment is needed.
		ClickOnceHlp helper = new ClickOnceHlp { IsNetworkDeployed = true, UpdateInstallationState = UpdateInstallationState.Failed };
		StatusStrip strip = new StatusStrip();
		ToolStripStatusLabel label = new ToolStripStatusLabel();
		strip.Items.Add(label);
		Show(strip);
		ClickOnceIcon icon = new ClickOnceIcon(helper, label);
		// The icon updates on a timer, so the loop is pumped long enough for at least one tick.
		Ui.Pump(1200);
		Assert.Equal("ClickOnce обновление загрузить не удалось.", label.ToolTipText);
		Assert.NotNull(label.Image);
		Assert.True(label.Available);

		// The context menu's first item checks for an update; with no deployment server the check fails.
		helper.UpdateInstallationState = UpdateInstallationState.None;
		// The menu is a private field, read through reflection.
		ContextMenuStrip menu = (ContextMenuStrip)typeof(ClickOnceIcon).GetField("contextMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(icon);
		menu.Items[0].PerformClick();
		Assert.Equal(UpdateCheckingState.Failed, helper.UpdateCheckingState);
		Ui.Pump(1200);
		Assert.Equal("Проверить наличие ClickOnce обновлений не удалось", label.ToolTipText);

		// With no network deployment the label is hidden.
		helper.IsNetworkDeployed = false;
		Ui.Pump(1200);
		Assert.False(label.Available);
	}

	[Fact]
	public void J39_ScreenShot_captures_and_annotates_a_control()
	{
		Panel root = new Panel { BackColor = Color.White };
		Panel red = new Panel { BackColor = Color.Red, Bounds = new Rectangle(20, 30, 40, 20) };
		root.Controls.Add(red);
		Form form = Show(root);
		ScreenShot shot = new ScreenShot(form);
		// Maps the control's position into bitmap coordinates, which every pixel check below is
		// relative to.
		Point at = shot.GetControlCoord(red);
		Assert.Equal(Color.Red.ToArgb(), shot.Bitmap.GetPixel(at.X + 5, at.Y + 5).ToArgb());

		shot.DrawFrame(red, Pens.Blue, 3, "", Brushes.Black, Brushes.White, SystemFonts.DefaultFont);
		// After framing with offset 3, the pixel three to the left of the control's left edge is
		// expected blue.
		Assert.Equal(Color.Blue.ToArgb(), shot.Bitmap.GetPixel(at.X - 3, at.Y + 10).ToArgb());
		shot.DrawCaptionWithArrow(red, new Point(20, 10), 0, "здесь", SystemFonts.DefaultFont, Brushes.Green);
		Assert.Equal(Color.Green.ToArgb(), shot.Bitmap.GetPixel(at.X + 20, at.Y + 2).ToArgb());
		Bitmap picture = new Bitmap(3, 3);
		using (Graphics g = Graphics.FromImage(picture)) g.Clear(Color.Magenta);
		shot.DrawPicture(picture, new Point(0, 0));
		Assert.Equal(Color.Magenta.ToArgb(), shot.Bitmap.GetPixel(1, 1).ToArgb());

		// The clone is compared with the bitmap after the cursor is drawn. Index i stands for the
		// pixel (i % 32, i / 32) of the 32×32 area, for example i = 33 is (1,1).
		Bitmap before = (Bitmap)shot.Bitmap.Clone();
		shot.DrawCursor(new Point(at.X, at.Y));
		Assert.Contains(Enumerable.Range(0, 32 * 32), i => before.GetPixel(at.X + i % 32, at.Y + i / 32) != shot.Bitmap.GetPixel(at.X + i % 32, at.Y + i / 32));

		// The save dialog is answered as a user would: a file name, then Save.
		string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
		// SaveScreenShot shows a modal dialog and returns only after it closes, so this timer is
		// started first. It finds the dialog by its title, types the path into the editable combo
		// box and presses Save.
		Timer answer = new Timer { Interval = 200 };
		answer.Tick += delegate {
			Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Save As");
			if (dialog == null) return;
			answer.Stop();
			All(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
			All(dialog).OfType<Button>().First(b => b.Text == "Save").PerformClick();
		};
		answer.Start();
		shot.SaveScreenShot();
		Assert.Equal(shot.Bitmap.Size, Image.FromFile(file).Size);
		System.IO.File.Delete(file);

		// Goes back to the clean capture, so the spot the green caption covered is red again.
		shot.ResetBitmap();
		Assert.Equal(Color.Red.ToArgb(), shot.Bitmap.GetPixel(at.X + 20, at.Y + 2).ToArgb());
	}

	static IEnumerable<Control> All(Control control)
	{
		foreach (Control child in control.Controls) {
			yield return child;
			foreach (Control grandchild in All(child)) yield return grandchild;
		}
	}

	public class Splash : Form { }

	[Fact]
	public void J40_SplashShower_shows_the_splash_until_the_main_form_loads()
	{
		Splash splash = new Splash();
		Form main = new Form();
		forms.Add(main);
		new SplashShower(main, splash).ShowSplash();
		// The splash has to become visible before the main form is shown, and be disposed once it
		// is.
		Assert.True(SpinWait.SpinUntil(() => splash.Visible, 5000));
		main.Show();
		Assert.True(SpinWait.SpinUntil(() => splash.IsDisposed, 5000));
	}

	public class Tool : Form
	{
		public static Tool Last;
		/// <summary>
		/// Set when the field is initialised, so it records the thread the form was created on,
		/// which is later joined.
		/// </summary>
		public readonly Thread Thread = Thread.CurrentThread;
		/// <summary>
		/// The constructor records the instance, so the test can reach the form that FormCreator
		/// built on its own thread.
		/// </summary>
		public Tool() { Last = this; Name = "tool"; }
	}

	[Fact]
	public void J41_FormCreator_opens_a_form_on_its_own_thread()
	{
		Tool.Last = null;
		FormHlp.FormCreator<Tool> creator = new FormHlp.FormCreator<Tool>();
		creator.RunInNewThread();
		Assert.True(SpinWait.SpinUntil(() => Tool.Last != null && Tool.Last.IsHandleCreated && Tool.Last.Visible, 5000));
		Tool tool = Tool.Last;
		Assert.Equal(ThreadPriority.Normal, creator.Priority);

		// A second call while the window lives opens no other one. (Under Xvfb, with no window manager, a minimised
		// window turns Normal again by itself within 50 ms, so bringing it back cannot be seen here.)
		creator.RunInNewThread();
		Assert.Same(tool, Tool.Last);
		// Close must run on the form's own thread, so it goes through Invoke. The Join then shows
		// that thread ends when the window closes.
		tool.Invoke(new Executter(tool.Close));
		Assert.True(tool.Thread.Join(5000));

		// Once the thread has ended, the next call opens a new window.
		creator.RunInNewThread();
		Assert.True(SpinWait.SpinUntil(() => Tool.Last != tool && Tool.Last.IsHandleCreated && Tool.Last.Visible, 5000));
		Tool second = Tool.Last;
		second.Invoke(new Executter(second.Close));
		Assert.True(second.Thread.Join(5000));
	}

	[Fact]
	public void J42_Layout_helpers()
	{
		Panel panel = new Panel { Cursor = Cursors.Hand };
		// Leaving the using block restores the Hand cursor.
		using (new WaitCursorShower(panel)) Assert.Same(Cursors.WaitCursor, panel.Cursor);
		Assert.Same(Cursors.Hand, panel.Cursor);

		SuspendLayouting suspended = new SuspendLayouting(panel);
		int layouts = 0;
		panel.Layout += delegate { layouts++; };
		panel.Controls.Add(new Label());
		Assert.Equal(0, layouts);
		// Layout runs once when layouting resumes, and the second Dispose must not trigger another
		// pass.
		suspended.Dispose();
		suspended.Dispose();
		Assert.Equal(1, layouts);

		Form form = new Form { Width = 800 };
		forms.Add(form);
		Panel left = new Panel { Width = 200 };
		SplitterRatioPositioning ratio = new SplitterRatioPositioning(form, left);
		// 200 / 800 = 0.25. After widening to 1001, the restored width is 0.25 * 1001 = 250.25,
		// which lands on 250.
		Assert.Equal(0.25, ratio.Ratio);
		form.Width = 1001;
		ratio.RestorySplitter();
		Assert.Equal(250, left.Width);

		LabelLayouter label = new LabelLayouter("одна строка и ещё много слов, которые не поместятся в узкую колонку");
		int narrow = label.CalculateHeigth(60);
		// A narrow column wraps the text onto more lines, so it needs more height.
		Assert.True(narrow > label.CalculateHeigth(1000));
		label.Layout(new Rectangle(10, 20, 60, narrow + 40));
		// The rectangle is 40 taller than the text needs. The label is centred with 20 above it,
		// so its top is 20 + 20 = 40.
		Assert.Equal(new Rectangle(10, 40, 60, narrow), label.Controls[0].Bounds);
	}

	[Fact]
	public void J43_ListBoxSynchronizer_polls_its_getter()
	{
		ListBox list = new ListBox();
		Show(list);
		string[] items = { "a", "b" };
		// Assigning both properties starts polling the getter, and the list follows whatever array
		// the getter returns.
		ListBoxSynchronizer sync = new ListBoxSynchronizer { ListBox = list, Getter = () => items };
		Ui.Pump(500);
		Assert.Equal(new object[] { "a", "b" }, list.Items.Cast<object>());
		items = new[] { "c" };
		Ui.Pump(500);
		Assert.Equal(new object[] { "c" }, list.Items.Cast<object>());
		// Dispose stops the polling.
		sync.Dispose();
	}
}
