/*
 * Two XmlStringHolder fields, serialized under the XML root element "Configs".
 */
using System.Xml.Serialization;
using static TorteBex.Library.XmlSerialization2;

namespace PrilaNo.Gui
{
	[XmlRoot ("Configs")]
	public class ConfigHolder
	{
		public XmlStringHolder LayoutConfig;
		public XmlStringHolder MainConfig;
	}
}
