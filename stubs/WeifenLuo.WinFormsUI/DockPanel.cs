// Stand-in for DockPanel Suite 1.x (WeifenLuo.WinFormsUI), which cannot be had here: a panel that
// shows each of its contents as a page of a TabControl and saves and loads which ones it shows.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace WeifenLuo.WinFormsUI {
	public delegate DockContent DeserializeDockContent(string persistString);

	public class DockPanel : Panel {
		readonly TabControl tabs = new TabControl();
		readonly List<DockContent> contents = new List<DockContent>();

		public DockPanel() {
			tabs.Dock = DockStyle.Fill;
			Controls.Add(tabs);
		}

		public bool AllowRedocking { get; set; }

		internal bool Shows(DockContent content) {
			return contents.Contains(content);
		}

		internal void Add(DockContent content) {
			if (Shows(content)) return;
			contents.Add(content);
			TabPage page = new TabPage(content.Text);
			content.TopLevel = false;
			content.FormBorderStyle = FormBorderStyle.None;
			content.Dock = DockStyle.Fill;
			page.Controls.Add(content);
			tabs.TabPages.Add(page);
			content.Visible = true;
		}

		internal void Remove(DockContent content) {
			if (!contents.Remove(content)) return;
			TabPage page = (TabPage)content.Parent;
			page.Controls.Remove(content);
			tabs.TabPages.Remove(page);
			page.Dispose();
		}

		/// <summary>
		/// Writes the persist strings of the shown contents, in order.
		/// </summary>
		public void SaveAsXml(Stream stream, Encoding encoding) {
			XmlTextWriter writer = new XmlTextWriter(stream, encoding);
			writer.WriteStartDocument();
			writer.WriteStartElement("DockPanel");
			foreach (DockContent content in contents) {
				writer.WriteStartElement("Content");
				writer.WriteAttributeString("PersistString", content.PersistValue);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndDocument();
			writer.Flush();
		}

		/// <summary>
		/// Shows, in order, the content the callback gives for each saved persist string.
		/// </summary>
		public void LoadFromXml(Stream stream, DeserializeDockContent deserializeContent) {
			XmlDocument document = new XmlDocument();
			document.Load(stream);
			foreach (XmlElement element in document.DocumentElement.SelectNodes("Content")) {
				DockContent content = deserializeContent(element.GetAttribute("PersistString"));
				if (content != null) content.Show(this);
			}
		}
	}
}
