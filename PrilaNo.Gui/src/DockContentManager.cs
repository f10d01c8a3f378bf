/*
 * Manages the windows of a WinForms DockPanel, each a registered control wrapped in a
 * DockControlAdapter keyed by that control, and saves and restores their layout together with the
 * main form's state and bounds. Layout goes out through DockPanel.SaveAsXml and comes back through
 * LoadFromXml, which matches saved entries to adapters by persist string via FindDocContent.
 * Loading prefers files on disk and falls back to the layout and main stream getters. Saving
 * compares against cached bytes and values so unchanged state is not rewritten. When the form is
 * shown, the layout loads and two timers start: one saves every 20 seconds, the other refreshes
 * the check marks of the menu from GenerateMenu every 2 seconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using TorteBex.Library;
using WeifenLuo.WinFormsUI;

namespace PrilaNo.Gui {
	/// <summary>
	/// Owns the control-to-adapter map and the two timers; Dispose releases only the timers and
	/// leaves the adapters and the panel alone.
	/// </summary>
	public class DockContentManager : IDisposable {
		/// <summary>
		/// Passes no stream getters. With no saved file, LoadConfiguration then gets null streams
		/// and just shows every window, and GenerateMenu adds no default-layout item.
		/// </summary>
		public DockContentManager(DockPanel dockPanel, Form mainForm, bool isAuto) : this(dockPanel, mainForm, isAuto, null, null) { }

		[Obsolete("Используйте конструктор с 4 параметрами")]
		public DockContentManager(DockPanel dockPanel, Form mainForm, bool isAuto, Getter<Stream> layout, Getter<Stream> main) {
			this.dockPanel = dockPanel;
			this.mainForm = mainForm;

			// With isAuto, the layout is loaded when the form is shown, saved on FormClosing, and
			// the timers are released when the form is disposed.
			if (isAuto) {
				mainForm.Shown += mainForm_Shown;
				mainForm.FormClosing += mainForm_FormClosing;
				mainForm.Disposed += mainForm_Disposed;
			}

			// The getters are called anew on each load, and every caller in this class disposes
			// the stream they return.
			mainGetter = main;
			layoutGetter = layout;
		}
		[Obsolete("Используйте метод задающий уникальное и display имена для добавляемого контрола: AddControl(Control c, string uniqueName, string displayName)")]
		public TControl AddControl<TControl>(TControl c) where TControl : Control { return AddControl(c, (string)null); }
		[Obsolete("Используйте метод задающий уникальное имя для добавляемого контрола: AddControl(Control c, string uniqueName, string displayName)")]
		public TControl AddControl<TControl>(TControl c, string displayName) where TControl : Control {
			AddControl(c, null, displayName);
			return c;
		}
		[Obsolete("Используйте метод задающий уникальное имя для добавляемого контрола: AddControl(Control c, Icon icon, string uniqueName, string displayName)")]
		public void AddControl(Control c, Icon icon, string displayName) {
			AddControl(c, icon, null, displayName);
		}
/// <summary>
/// Добавляет контрол как окно, расположение которого сохраняется и восстанавливается, имя должно быть уникальным в рамках проекта
/// </summary>
		public TControl AddControl<TControl>(TControl c, string uniqueName, string displayName) where TControl : Control {
			AddControl(c, null, uniqueName, displayName);
			return c;
		}
		public void AddControl(Control c, Icon icon, string uniqueName, string displayName) {
			// A null display name keeps the control's current Text, which GenerateMenu uses as the
			// menu caption.
			if (displayName != null) c.Text = displayName;

			DockControlAdapter dcc = new DockControlAdapter();
			dcc.InnerControl = c;
			string prefix = "";
			// The persist string is "uniqueName : " plus the full type name, for example "Props :
			// PrilaNo.Gui.X". Without a unique name, two controls of one type share a string and
			// FindDocContent always returns the first.
			if (!String.IsNullOrEmpty(uniqueName)) prefix = uniqueName + " : ";
			dcc.PersistString = prefix + c.GetType().ToString();
			if (icon != null) dcc.Icon = icon;

			// The indexer replaces any adapter already registered for this control instead of
			// throwing, so adding one control twice keeps only the latest adapter.
			ControlsAndAdapters[c] = dcc;
		}
		public void CloseAll() {
			// Setting DockPanel to null detaches each adapter from the panel; the windows stay
			// registered and can be shown again.
			foreach (DockControlAdapter dcc in Adapters) dcc.DockPanel = null;
		}
		public void Dispose() {
			if (timer != null) {
				timer.Dispose();
				timer = null;
			}
			if (menuItemsTimer != null) {
				menuItemsTimer.Dispose();
				menuItemsTimer = null;
			}
		}
		/// <summary>
		/// Callback for LoadFromXml: returns the first adapter whose persist string matches, or
		/// null for a saved window that is no longer registered.
		/// </summary>
		DockContent FindDocContent(string persistString) {
			foreach (DockControlAdapter dcc in Adapters)
				if (dcc.PersistString == persistString)
					return dcc;
			return null;
		}
		/// <summary>
		/// Builds the menu from the controls registered so far. Each control's item is checked
		/// while its window is visible and carries the control in Tag, so OnItemClick and the
		/// refresh timer can find it.
		/// </summary>
		public ToolStripMenuItem GenerateMenu() {
			ToolStripMenuItem item;
			ToolStripMenuItem root = new ToolStripMenuItem("Окна");
			foreach (Control c in ControlsAndAdapters.Keys) {
				item = new ToolStripMenuItem(c.Text, null, OnItemClick);
				item.Checked = !ControlsAndAdapters[c].IsHidden;
				item.CheckOnClick = true;
				item.Tag = c;
				menuItems.Add(item);
				root.DropDownItems.Add(item);
			}
			root.DropDownItems.Add(new ToolStripSeparator());

			item = new ToolStripMenuItem("Показать все", null, OnShowAll);
			item.CheckOnClick = false;
			root.DropDownItems.Add(item);

			item = new ToolStripMenuItem("Закрепить", null, OnFix);
			item.CheckOnClick = true;
			// Docking is locked when the menu is built; the fix item's mark follows
			// !AllowRedocking on the next refresh tick.
			AllowRedocking = false;
			fixItems.Add(item);
			root.DropDownItems.Add(item);

			// The default-layout item appears only when a getter can supply default streams.
			if (layoutGetter != null || mainGetter != null) {
				item = new ToolStripMenuItem("Расположить по умолчанию", null, OnStandart);
				item.CheckOnClick = false;
				root.DropDownItems.Add(item);
			}
			return root;
		}
		public void Hide(Control c) {
			if (ControlsAndAdapters.ContainsKey(c))
				ControlsAndAdapters[c].IsHidden = true;
		}
		/// <summary>
		/// Reads the layout from xmlFileName and the form state from the Main.-prefixed file beside
		/// it, e.g. bin\Layout.user.config and bin\Main.Layout.user.config. Each stream falls back
		/// to its getter when the file is missing or cannot be opened.
		/// </summary>
		public void LoadConfiguration(string xmlFileName) {
			string mainFile = MakeMainFileName(xmlFileName);
			Stream layoutStr = null;
			Stream mainStr = null;
			if (File.Exists(mainFile)) {
				try {
					mainStr = File.Open(mainFile, FileMode.Open);
				} catch (Exception err) {
					Trace.Write(err);
					mainStr = null;
				}
			}
			if (mainStr == null) {
				if (mainGetter != null)
					mainStr = mainGetter();
				else
					mainStr = null;
			}
			if (File.Exists(xmlFileName)) {
				try {
					layoutStr = File.Open(xmlFileName, FileMode.Open);
				} catch (Exception err) {
					Trace.Write(err);
					layoutStr = null;
				}
			}
			if (layoutStr == null) {
				if (layoutGetter != null)
					layoutStr = layoutGetter();
				else
					layoutStr = null;
			}
			// The stream overload only reads the streams, so they are disposed here.
			LoadConfiguration(layoutStr, mainStr);
			if (layoutStr != null)
				layoutStr.Dispose();
			if (mainStr != null)
				mainStr.Dispose();
		}
		/// <summary>
		/// Each part is optional: a null main leaves the form as it is, and a null layout shows
		/// every registered window instead. A bad main stream is traced and the layout is still
		/// applied.
		/// </summary>
		public void LoadConfiguration(Stream layout, Stream main) {
			try {
				if (main != null) {
					try {
						DockMainFormInfo mf = XmlSerialization2.Load<DockMainFormInfo>(main);
						mainForm.WindowState = mf.WindowState;
						mainForm.Left = mf.Left;
						mainForm.Top = mf.Top;
						mainForm.Width = mf.Width;
						mainForm.Height = mf.Height;
					} catch (Exception err) {
						Trace.Write(err);
					}
				}
				if (layout != null) {
					// Detaching every window first makes the loaded layout start from an empty
					// panel.
					CloseAll();
					dockPanel.LoadFromXml(layout, FindDocContent);
				} else {
					ShowAll();
				}
			} catch (Exception err) {
				Trace.Write(err);
			}
		}
		void mainForm_Disposed(object sender, EventArgs e) { Dispose(); }
		/// <summary>
		/// Saves on close in the format newVersion selects, to Layout.user.config in the startup
		/// folder.
		/// </summary>
		void mainForm_FormClosing(object sender, FormClosingEventArgs e) {
			if (newVersion) {
				NewSaveConfiguration(MapPath(DefaultLayoutFileName));
			} else {
				SaveConfiguration(MapPath(DefaultLayoutFileName));
			}
		}
		void mainForm_Shown(object sender, EventArgs e) {
			if (newVersion) {
				NewLoadConfiguration(MapPath(DefaultLayoutFileName));
			} else {
				LoadConfiguration(MapPath(DefaultLayoutFileName));
			}

			// The timers start only after the layout is loaded, so no save runs before the saved
			// state is restored. WinForms timers tick on the UI thread, so the saves touch the
			// panel and form from that thread.
			Timer newTimer = new Timer();
			newTimer.Tick += timer_Tick;
			newTimer.Interval = 20000;
			newTimer.Start();
			timer = newTimer;

			newTimer = new Timer();
			newTimer.Tick += MenuItemsTimer_Tick;
			// Menu check marks can lag window changes by up to 2 seconds.
			newTimer.Interval = 2000;
			newTimer.Start();
			menuItemsTimer = newTimer;
		}
		/// <summary>
		/// Example: bin\Layout.user.config gives bin\Main.Layout.user.config.
		/// </summary>
		string MakeMainFileName(string filename) { return Path.Combine(Path.GetDirectoryName(filename), "Main." + Path.GetFileName(filename)); }
		/// <summary>
		/// Resolved against the executable's folder, so the saved files do not depend on the
		/// working directory.
		/// </summary>
		static string MapPath(string filename) { return Path.Combine(Application.StartupPath, filename); }

		/// <summary>
		/// Resyncs the check marks with windows that were hidden or shown outside the menu; items
		/// whose control was removed are skipped.
		/// </summary>
		void MenuItemsTimer_Tick(object sender, EventArgs e) {
			foreach (ToolStripMenuItem item in menuItems) {
				if (item.Tag is Control) {
					Control c = item.Tag as Control;
					if (ControlsAndAdapters.ContainsKey(c))
						item.Checked = !ControlsAndAdapters[c].IsHidden;
				}
			}
			foreach (ToolStripMenuItem item in fixItems) item.Checked = !AllowRedocking;
		}
		/// <summary>
		/// Reads both parts from one XML file holding a ConfigHolder. Any failure while loading or
		/// reading it discards both streams, so each falls back to its getter.
		/// </summary>
		public void NewLoadConfiguration(string commonFileName) {
			Stream layoutStr = null;
			Stream mainStr = null;

			if (File.Exists(commonFileName)) {
				using (FileStream s = File.Open(commonFileName, FileMode.Open)) {
					try {
						ConfigHolder holder = XmlSerialization2.Load<ConfigHolder>(s);

						string layout = holder.LayoutConfig.Xml;
						string main = holder.MainConfig.Xml;

						// The stored strings are turned back into UTF-8 streams so the same stream
						// overload used by the two-file format can load them.
						layoutStr = new MemoryStream(Encoding.UTF8.GetBytes(StringHlp2.NotNull(layout)));
						mainStr = new MemoryStream(Encoding.UTF8.GetBytes(StringHlp2.NotNull(main)));
					} catch (Exception err) {
						Trace.Write(err);
						mainStr = null;
						layoutStr = null;
					}
				}
			}

			if (mainStr == null) {
				if (mainGetter != null)
					mainStr = mainGetter();
				else
					mainStr = null;
			}

			if (layoutStr == null) {
				if (layoutGetter != null)
					layoutStr = layoutGetter();
				else
					layoutStr = null;
			}
			LoadConfiguration(layoutStr, mainStr);

			if (layoutStr != null)
				layoutStr.Dispose();
			if (mainStr != null)
				mainStr.Dispose();
		}
		/// <summary>
		/// Writes layout and form state together into one ConfigHolder file, but only when either
		/// part differs from its cache; one change rewrites both parts.
		/// </summary>
		public void NewSaveConfiguration(string commonFileName) {
			ConfigHolder holder = new ConfigHolder();
			bool changed = false;

			try {
				if (commonFileName == null) throw new ArgumentNullException("commonFileName");
				using (MemoryStream s = new MemoryStream()) {
					dockPanel.SaveAsXml(s, Encoding.UTF8);
					byte[] result = s.ToArray();
					bool same = false;
					// Byte-by-byte compare with the cached layout; a length mismatch counts as
					// changed without scanning.
					if (cacheLayout != null && cacheLayout.Length == result.Length) {
						same = true;
						for (int i = 0; i < result.Length; i++)
							if (result[i] != cacheLayout[i]) {
								same = false;
								break;
							}
					}
					// As many leading bytes as the UTF-8 preamble has (3) are cut before decoding.
					// The root element's OuterXml is then kept, which leaves out the XML
					// declaration so the text can sit inside the holder.
					int preamble = Encoding.UTF8.GetPreamble().Length;
					string xml = new string(Encoding.UTF8.GetChars(ArrayHlp2.GetRange(result, preamble, result.Length - preamble)));
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(xml);
					xml = doc.DocumentElement.OuterXml;
					holder.LayoutConfig = new XmlSerialization2.XmlStringHolder(xml);
					if (!same) {
						cacheLayout = result;
						changed = true;
					}
				}

				// A minimized form's state is not stored: MainConfig stays unset and cacheMain
				// keeps its value.
				if (mainForm.WindowState != FormWindowState.Minimized) {
					DockMainFormInfo mf = new DockMainFormInfo();
					mf.WindowState = mainForm.WindowState;
					mf.Left = mainForm.Left;
					mf.Top = mainForm.Top;
					mf.Width = mainForm.Width;
					mf.Height = mainForm.Height;

					XmlSerializer xs = new XmlSerializer(mf.GetType());
					StringBuilder sb = new StringBuilder();
					using (XmlTextWriter sw = new XmlTextWriter(new StringWriter(sb))) {
						xs.Serialize(sw, mf);
					}
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(sb.ToString());
					string xml = doc.DocumentElement.OuterXml;
					holder.MainConfig = new XmlSerialization2.XmlStringHolder(xml);

					if (!mf.Equals(cacheMain)) {
						cacheMain = mf;
						changed = true;
					}
				}

				// Nothing is written when both parts match the cache, so a save tick with no
				// change only serializes.
				if (changed)
					XmlSerialization2.Save(holder, commonFileName);

			} catch (Exception err) {
				Trace.Write(err);
				// Forgetting what was cached makes the next tick write the file again.
				cacheLayout = null;
				cacheMain = null;
			}
		}

		/// <summary>
		/// Toggles the docking lock; CheckOnClick already flips the item's own mark, and the
		/// refresh timer keeps it in step with the panel.
		/// </summary>
		public void OnFix(object sender, EventArgs arg) {
			AllowRedocking = !AllowRedocking;
		}
		/// <summary>
		/// CheckOnClick has already flipped the item's mark. The window is toggled from its own
		/// IsHidden state, and the next refresh tick sets the mark from IsHidden again.
		/// </summary>
		public void OnItemClick(object sender, EventArgs arg) {
			if (sender != null) {
				try {
					ToolStripMenuItem mi = (ToolStripMenuItem)sender;
					if (mi.Tag != null) {
						Control c = (Control)mi.Tag;
						if (ControlsAndAdapters.ContainsKey(c)) {
							if (ControlsAndAdapters[c].IsHidden) {
								ControlsAndAdapters[c].Show(dockPanel);
							} else {
								ControlsAndAdapters[c].Hide();
							}
						}
					}
				} catch (Exception err) {
					Trace.Write(err);
				}
			}
		}
		/// <summary>
		/// Checks all items at once instead of waiting for the next refresh tick.
		/// </summary>
		public void OnShowAll(object sender, EventArgs arg) {
			ShowAll();
			foreach (ToolStripMenuItem item in menuItems) item.Checked = true;
		}
		/// <summary>
		/// Restores defaults from the getters only, ignoring saved files; with both getters null it
		/// shows every window.
		/// </summary>
		public void OnStandart(object sender, EventArgs arg) {
			Stream layout = null;
			Stream main = null;
			if (layoutGetter != null) layout = layoutGetter();
			if (mainGetter != null) main = mainGetter();
			LoadConfiguration(layout, main);
			if (layout != null)
				layout.Dispose();
			if (main != null)
				main.Dispose();
		}
		/// <summary>
		/// Only forgets the adapter: the window is left as it is, and its menu item stays, though
		/// refresh ticks skip it.
		/// </summary>
		public bool RemoveControl(Control c) { return ControlsAndAdapters.Remove(c); }
		/// <summary>
		/// Two-file format: layout bytes go to xmlFileName and form state to the Main.-prefixed
		/// file, each written only when it differs from its cache.
		/// </summary>
		public void SaveConfiguration(string xmlFileName) {
			try {
				if (xmlFileName == null) throw new ArgumentNullException("xmlFileName");
				using (MemoryStream s = new MemoryStream()) {
					dockPanel.SaveAsXml(s, Encoding.UTF8);
					byte[] result = s.ToArray();
					bool same = false;
					if (cacheLayout != null && cacheLayout.Length == result.Length) {
						same = true;
						for (int i = 0; i < result.Length; i++)
							if (result[i] != cacheLayout[i]) {
								same = false;
								break;
							}
					}
					if (!same) {
						// File.OpenWrite does not truncate, so the old file is deleted first;
						// otherwise a shorter layout would leave stale bytes at the end.
						if (File.Exists(xmlFileName)) File.Delete(xmlFileName);
						using (FileStream fs = File.OpenWrite(xmlFileName)) {
							fs.Write(result, 0, result.Length);
						}
						// The cache is updated only after the write succeeds, so a failed write is
						// tried again on the next save.
						cacheLayout = result;
					}
				}

				string mainFile = MakeMainFileName(xmlFileName);
				// As in NewSaveConfiguration, a minimized form's state is never stored.
				if (mainForm.WindowState != FormWindowState.Minimized) {
					DockMainFormInfo mf = new DockMainFormInfo();
					mf.WindowState = mainForm.WindowState;
					mf.Left = mainForm.Left;
					mf.Top = mainForm.Top;
					mf.Width = mainForm.Width;
					mf.Height = mainForm.Height;

					if (!mf.Equals(cacheMain)) {
						XmlSerializer xs = new XmlSerializer(mf.GetType());
						using (XmlTextWriter sw = new XmlTextWriter(mainFile, Encoding.UTF8)) {
							xs.Serialize(sw, mf);
						}
						cacheMain = mf;
					}
				}
			} catch (Exception err) {
				Trace.Write(err);
			}
		}
		/// <summary>
		/// Controls that are not registered are ignored, as in Hide.
		/// </summary>
		public void Show(Control c) {
			if (ControlsAndAdapters.ContainsKey(c))
				ControlsAndAdapters[c].Show(dockPanel);
		}
		public void ShowAll() {
			foreach (DockControlAdapter dcc in Adapters) dcc.Show(dockPanel);
		}
		/// <summary>
		/// Periodic save; thanks to the caches, unchanged state writes nothing.
		/// </summary>
		void timer_Tick(object sender, EventArgs e) {
			if (newVersion)
				NewSaveConfiguration(MapPath(DefaultLayoutFileName));
			else
				SaveConfiguration(MapPath(DefaultLayoutFileName));
		}

		/// <summary>
		/// Live view of the dictionary values, so additions and removals show up at once.
		/// </summary>
		ICollection<DockControlAdapter> Adapters { get { return ControlsAndAdapters.Values; } }
		/// <summary>
		/// Reads and writes the panel's setting directly; nothing is stored here.
		/// </summary>
		public bool AllowRedocking { get { return dockPanel.AllowRedocking; } set { dockPanel.AllowRedocking = value; } }

		#region Private attributes

		/// <summary>
		/// Layout bytes from the last save; null makes the next save write.
		/// </summary>
		byte[] cacheLayout;
		DockMainFormInfo cacheMain;
		Dictionary<Control, DockControlAdapter> ControlsAndAdapters = new Dictionary<Control, DockControlAdapter>();
		/// <summary>
		/// Resolved against the startup folder by MapPath.
		/// </summary>
		readonly string DefaultLayoutFileName = "Layout.user.config";
		DockPanel dockPanel;
		List<ToolStripMenuItem> fixItems = new List<ToolStripMenuItem>();
		Getter<Stream> layoutGetter;
		Form mainForm;
		Getter<Stream> mainGetter;
		List<ToolStripMenuItem> menuItems = new List<ToolStripMenuItem>();
		Timer menuItemsTimer;
		/// <summary>
		/// Picks the single ConfigHolder file (true) or the layout file plus the Main.-prefixed
		/// file (false) for the automatic load and saves.
		/// </summary>
		bool newVersion = false;
		Timer timer;

		#endregion Private attributes
	}
}
