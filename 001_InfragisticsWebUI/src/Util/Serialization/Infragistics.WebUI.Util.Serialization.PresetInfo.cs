namespace Infragistics.WebUI.Util.Serialization
{
	using System;
	using System.IO;
	using System.Xml;
	using System.ComponentModel;

	/// <summary>
	///	A structure which can be used to store preset information.
	/// </summary>
	public class PresetInfo
	{
		#region Instance Member Variables

		private System.IO.FileInfo	fileInfo;

		// defaults
		private string name = String.Empty;
		private string description = String.Empty;
		private PresetType presetType = PresetType.All;
		private string link = String.Empty;
		private string cssImageDir = String.Empty;

		#endregion //Instance Member Variables

		#region Instance Properties

		/// <summary>
		/// Returns the FileInfo object associated with the presetinfo
		/// </summary>
		public System.IO.FileInfo FileInfo
		{
			get
			{
				return this.fileInfo;
			}
		}

		/// <summary>
		/// Gets the preset description
		/// </summary>
		public string Description
		{
			get
			{
				return this.description;
			}
		}

		/// <summary>
		/// Gets the preset name
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
		}

		/// <summary>
		/// Gets the preset type
		/// </summary>
		public PresetType PresetType
		{
			get
			{
				return this.presetType;
			}
		}
		
		/// <summary>
		/// Gets the CssLink value
		/// </summary>
		public string CssLink
		{
			get
			{
				return this.link;
			}
		}

		/// <summary>
		/// Gets the CssImageDirectory
		/// </summary>
		public string CssImageDirectory
		{
			get
			{
				return this.cssImageDir;
			}
		}

		#endregion //Instance Properties
	
		#region Methods

		#region Constructor

		/// <summary>
		/// Initializes a new <see cref="PresetInfo"/>
		/// </summary>
		/// <param name="fileInfo">The <see cref="FileInfo"/> from which the preset info will be obtained.</param>
		/// <param name="name">The name of the preset</param>
		/// <param name="description">The description of the preset</param>
		/// <param name="presetType">The current preset type</param>
		/// <param name="cssLink">The Css link</param>
		/// <param name="cssImageDir">The css image directory</param>
		public PresetInfo(System.IO.FileInfo fileInfo, string name, string description, PresetType presetType,
							string cssLink, string cssImageDir)
		{
			this.fileInfo = fileInfo;
			this.name = name;
			this.description = description;
			this.presetType = presetType;
			this.link = cssLink;
			this.cssImageDir = cssImageDir;
		}

		#endregion //Constructor

		#region LoadFromFile

		/// <summary>
		/// Loads a preset data from a <see cref="Stream"/>.
		/// </summary>
		/// <param name="stream">The stream to read to.</param>
		/// <param name="target">The target.</param>
		/// <returns>a new <see cref="PresetInfo"/> instance or null (Nothing) if the preset data cannot be obtained from the stream</returns>
		public static PresetInfo LoadFromXml(System.IO.Stream stream, object target)
		{
			return PresetInfo.LoadFromXmlStreamOrReader(stream, target);
		}
		
		// called internally
		private static PresetInfo LoadFromXmlStreamOrReader(object/*Stream or TextReader*/ reader, object target)
		{
			PresetInfo presetInfo = null;

			try
			{
				// The instance starts with empty strings and PresetType.All, so any attribute that
				// is missing or empty keeps these defaults rather than leaving null.
				presetInfo = new PresetInfo(null, String.Empty, String.Empty, PresetType.All,String.Empty,String.Empty);

				Serializer serializer = new Serializer(target);

				// A null document means the serializer could not read the input, and the caller
				// gets null instead of a default-filled instance.
				System.Xml.XmlDocument document = serializer.GetDocumentFromStream(reader);
				if (document == null)
					return null;

				// The stream is rewound so a caller can read it again from the start; a TextReader
				// cannot be rewound and is left where parsing stopped.
				if (reader is Stream)
					((Stream)reader).Seek(0, SeekOrigin.Begin);

				// find the comment (this is the easiest way I could come up with.. a better
				// way would be to use an XPath but that requires a specific namespace
				System.Xml.XmlNode commentNode = document.FirstChild;
				// Walks the top-level siblings and stops on the first comment node, or on the last
				// sibling when there is no comment at all.
				while (commentNode != null && commentNode.NodeType != System.Xml.XmlNodeType.Comment && commentNode.NextSibling != null)
					commentNode = commentNode.NextSibling;
				
				// The preset details live as an XML fragment inside the comment text, so the
				// comment is parsed again as an element of its own.
				if (commentNode != null && commentNode.NodeType == System.Xml.XmlNodeType.Comment)
				{
					// trim off any leading or tailing whitespace from the comment before trying to parse it with the xml reader
					System.Xml.XmlTextReader xmlTextReader = new System.Xml.XmlTextReader(commentNode.InnerText.Trim(), System.Xml.XmlNodeType.Element, null);
					// With no resolver, the text in the comment cannot pull in external entities
					// or DTDs while it is parsed.
					xmlTextReader.XmlResolver = null;

					System.Xml.XmlDocument commentDocument = new System.Xml.XmlDocument();

					commentDocument.Load(xmlTextReader);

					System.Xml.XmlNode presetInfoNode = commentDocument.DocumentElement;

					// The element name is matched without regard to case, so "presetinfo" is
					// accepted as well.
					if (presetInfoNode != null && String.Compare(presetInfoNode.Name, "PresetInfo", true)==0 )
					{
						System.Xml.XmlAttribute attribute;

						// get the PresetType
						attribute = presetInfoNode.Attributes["PresetType"];
						// Enum.Parse ignores case here, but an unknown name throws
						// ArgumentException, which the XmlException handler below does not catch.
						if (attribute != null && attribute.Value!=null && attribute.Value.Length>0)
							presetInfo.presetType = (PresetType)(Enum.Parse(typeof(PresetType), attribute.Value, true));

						// get the PresetDescription
						attribute = presetInfoNode.Attributes["PresetDescription"];
						if (attribute != null && attribute.Value!=null && attribute.Value.Length>0)
							presetInfo.description = attribute.Value;
						
						// get the PresetName
						attribute = presetInfoNode.Attributes["PresetName"];
						if (attribute != null && attribute.Value!=null && attribute.Value.Length>0)
							presetInfo.name = attribute.Value;

						// get the PresetImageDirectory
						attribute = presetInfoNode.Attributes["PresetImageDirectory"];
						if (attribute != null && attribute.Value!=null && attribute.Value.Length>0)
							presetInfo.cssImageDir = attribute.Value;

						// get the PresetLink
						attribute = presetInfoNode.Attributes["PresetLink"];
						if (attribute != null && attribute.Value!=null && attribute.Value.Length>0)
							presetInfo.link = attribute.Value;
					}
				}
			}
			catch ( System.Xml.XmlException )	{  }
			
			// After an XmlException this returns the partly filled instance, not null; only fields
			// read before the failure hold file values.
			return presetInfo;
		}

		/// <summary>
		/// Loads a preset from a <see cref="TextReader"/>
		/// </summary>
		/// <param name="stream">The stream to read from</param>
		/// <param name="target">The target.</param>
		/// <returns>a new <see cref="PresetInfo"/> instance or null (Nothing) if the preset data cannot be obtained from the stream</returns>
		public static PresetInfo LoadFromXml(System.IO.TextReader stream, object target)
		{
			return PresetInfo.LoadFromXmlStreamOrReader(stream, target);
		}

		/// <summary>
		/// Loads a preset from a <see cref="FileInfo"/>
		/// </summary>
		/// <param name="fileInfo">The obtain preset data from</param>
		/// <param name="target">The target.</param>
		/// <returns>a new <see cref="PresetInfo"/> instance or null (Nothing) if the preset data cannot be obtained from the fileinfo object</returns>
		public static PresetInfo LoadFromXml(System.IO.FileInfo fileInfo, object target)
		{
			if ( fileInfo == null || !fileInfo.Exists )
				return null;

			PresetInfo presetInfo = null;
			Stream stream = null;

			try
			{
				// When access is denied the stream stays null and the method returns null rather
				// than throwing.
				try	{	stream = fileInfo.OpenRead(); }
				catch (System.UnauthorizedAccessException)	{	/* ignore */ }

				if ( stream != null )
				{
					presetInfo = PresetInfo.LoadFromXmlStreamOrReader(stream, target);
					
					if (presetInfo != null)
					{
						// The stream and reader overloads leave FileInfo null, so only this
						// overload sets it.
						presetInfo.fileInfo = fileInfo;

						// When the comment gives no name, the file name including its extension is
						// used, for example "Blue.xml".
						if (presetInfo.name == null || presetInfo.name.Length == 0)
							presetInfo.name = fileInfo.Name;
					}
				}
			}
			catch (System.IO.FileLoadException)
			{
				return null;
			}
			finally
			{
				// close the file stream
				if (stream != null)
					stream.Close();

				// clean up
				stream = null;
			}

			return presetInfo;
		}
		
		#endregion //LoadFromFile
		
		#region ToString
		/// <summary>
		/// Returns a string representation of the preset name.
		/// </summary>
		/// <returns>The string for this instance.</returns>
		public override string ToString()
		{
			return this.name;
		}
		#endregion //ToString
		
		#endregion //Methods
	}	
}
