using System.Xml.Serialization;
using TorteBex.Library.XmlSerialization2;

namespace PrilaNo.Gui
{
	/// <summary>
	/// XML root of the saved layout and main configuration strings.
	/// </summary>
	[XmlRoot ("Configs")]
	public class ConfigHolder
	{
		public XmlStringHolder LayoutConfig;
		public XmlStringHolder MainConfig;
	}
}
