// Stand-in for the Infragistics.WebUI type Serializer (third-party, not available).
namespace Infragistics.WebUI.Util.Serialization
{
	using System.IO;
	using System.Xml;

	/// <summary>Reads preset documents for a target object.</summary>
	public class Serializer
	{
		/// <summary>A serializer of the settings of <paramref name="target"/>; documents are read whole.</summary>
		public Serializer(object target)
		{
		}

		/// <summary>Loads the XML document from a Stream or TextReader; null when it cannot be read.</summary>
		public XmlDocument GetDocumentFromStream(object reader)
		{
			XmlDocument document = new XmlDocument();
			try
			{
				if (reader is Stream)
					document.Load((Stream)reader);
				else if (reader is TextReader)
					document.Load((TextReader)reader);
				else
					return null;
			}
			catch (XmlException)
			{
				return null;
			}
			return document;
		}
	}
}
