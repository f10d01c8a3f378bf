using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TorteBex.Library {
	public static class XmlSerialization2 {
		public static T Load<T>(Stream stream) {
			return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
		}

		public static void Save(object value, string fileName) {
			using (FileStream stream = File.Create(fileName)) {
				new XmlSerializer(value.GetType()).Serialize(stream, value);
			}
		}

		/// <summary>
		/// Keeps a piece of XML as it is: written raw inside its element and read back from it.
		/// </summary>
		public class XmlStringHolder : IXmlSerializable {
			public XmlStringHolder() { }
			public XmlStringHolder(string xml) { Xml = xml; }

			public string Xml { get; set; }

			public XmlSchema GetSchema() { return null; }
			public void ReadXml(XmlReader reader) { Xml = reader.ReadInnerXml(); }
			public void WriteXml(XmlWriter writer) { writer.WriteRaw(Xml); }
		}
	}
}
